/*
 * Raises JumpedOver once for each scene object that leaves this trigger. Repeat exits by the same
 * object are ignored until a delay of 3 passes.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class JumpOver : MonoBehaviour
    {
        public static BetterEvent<SceneObject> JumpedOver = new BetterEvent<SceneObject>(10); 

        private List<SceneObject> _used = new List<SceneObject>();

        private void OnTriggerExit(Collider aOther)
        {
            SceneObject sceneObj = Manager<DelfinekComponentCache>.Instance.GetSceneObject(aOther);
            if (!_used.Contains(sceneObj))
            {
                _used.Add(sceneObj);
                Timer.InvokeDelayed(3, Flush);
                JumpedOver.Invoke(sceneObj);
            }
        }

        private void Flush()
        {
            // Each add schedules exactly one flush with the same delay, so removing the oldest
            // entry removes the one whose delay has run out.
            _used.RemoveAt(0);
        }
    }
}
