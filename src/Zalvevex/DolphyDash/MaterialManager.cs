/*
 * Orders two groups of materials by camera side. The group on the camera's side gets render queue
 * 3001 and the other group gets 2999, so the camera's side draws later. Start subscribes to the
 * camera's water crossings and to game end, then applies the below-water order. The queues are set
 * on the Material assets themselves, so every renderer that shares them is affected.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class MaterialManager : MonoBehaviour
    {
        [SerializeField]
        protected Material[] _materialsOverWater;

        [SerializeField]
        protected Material[] _materialsBelowWater;

        void Start()
        {
            CameraPositionAdjuster.CameraMovedBelowWater.Add(OnCameraMovedBelowWater);
            CameraPositionAdjuster.CameraMovedOverWater.Add(OnCameraMovedOverWater);
            GameMaster.GameEnded.Add(OnCameraMovedBelowWater);

            OnCameraMovedBelowWater();
        }

        void OnCameraMovedOverWater()
        {
            for(int i = 0; i < _materialsBelowWater.Length; ++i)
            {
                _materialsBelowWater[i].renderQueue = 2999;
            }

            for(int i = 0; i < _materialsOverWater.Length; ++i)
            {
                _materialsOverWater[i].renderQueue = 3001;
            }
        }

        void OnCameraMovedBelowWater()
        {
            for(int i = 0; i < _materialsBelowWater.Length; ++i)
            {
                _materialsBelowWater[i].renderQueue = 3001;
            }

            for(int i = 0; i < _materialsOverWater.Length; ++i)
            {
                _materialsOverWater[i].renderQueue = 2999;
            }
        }
    }
}
