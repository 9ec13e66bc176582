/*
 * On Awake, replaces the mesh's bounds height with boundsSizeY and keeps the centre and x/z size.
 * Reading MeshFilter.mesh gives this filter its own mesh instance.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash {
    [RequireComponent(typeof(MeshFilter))]
    class WaterBoundsBox : MonoBehaviour {
        public float boundsSizeY = 1f;

        protected void Awake() {
            Mesh meshObj = GetComponent<MeshFilter>().mesh;
            Bounds b = meshObj.bounds;
            meshObj.bounds = new Bounds(b.center, new Vector3(b.size.x, boundsSizeY, b.size.z));
        }
    }
}
