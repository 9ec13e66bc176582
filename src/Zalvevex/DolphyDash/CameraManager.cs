/*
 * Gives lazy access to the camera on the scene object named "UICamera". It is found by name on
 * first use and reused afterwards.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class CameraManager : Manager<CameraManager>
    {
        public Camera UICamera
        {
            get
            {
                // Unity's overloaded null check also finds the camera again if the cached one was
                // destroyed.
                if (_UICamera == null)
                {
                    _UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
                }
                return _UICamera;
            }
        }

        private Camera _UICamera;
    }
}
