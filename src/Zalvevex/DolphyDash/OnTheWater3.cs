/*
 * Each frame, lifts the object to the height of a sum of four sine waves that run across its x/z
 * position over time. It can also tilt the object to follow the slope of the first wave.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash {
    class OnTheWater3 : Zalvevex.Common.Base {
        public float height;
        [SerializeField]
        protected Material _oceanMaterial;
        protected Vector4 _wavesSpeed = new Vector4(50, 10, 20, 30);
        protected Vector4 _wavesStrength = new Vector4(2, 4, 0.5f, 0.5f);
        protected Vector4 _wavesLength = new Vector4(0.25f, 0.1f, 0.3f, 0.2f);
            
        public bool rotation = true;

        public void Update() {
            Vector4 x4 = new Vector4(1, 0, 2, 1);
            Vector4 z4 = new Vector4(0, 1, 1, 2);
            Vector3 nowPosition = transformCached.position;

            // Each component is one wave's phase. With x4 and z4 as given, the z phase is (2x + z)
            // * 0.3 + Time.time / 20 * 20.
            Vector4 tempAddVector = Vector4.Scale(nowPosition.x * x4 + nowPosition.z * z4, _wavesLength) + Time.time / 20f * _wavesSpeed;
            // The weighted sum of sines is scaled by 0.25, so y stays within height ± 1.75 for the
            // default strengths (2 + 4 + 0.5 + 0.5 = 7, times 0.25).
            nowPosition.y = Vector4.Dot(new Vector4(Mathf.Sin(tempAddVector.x), Mathf.Sin(tempAddVector.y), Mathf.Sin(tempAddVector.z), Mathf.Sin(tempAddVector.w)), _wavesStrength) * 0.25f + height;
            transformCached.position = nowPosition;

            if (rotation) {
                // This is the x slope of the first wave term only. Crossing it with z gives the
                // normal (-xder, 1, 0), so the tilt is about z alone.
                float xder = 0.25f * _wavesStrength.x * Mathf.Cos(tempAddVector.x) * x4.x * _wavesLength.x;

                Vector3 v = Vector3.Cross(new Vector3(0, 0, 1), new Vector3(1, xder, 0));
                transform.rotation = Quaternion.FromToRotation(Vector3.up, v);
            }
        }
    }
}
