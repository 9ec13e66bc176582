/*
 * Creates one icon under this transform for each free-spin stack slot. SetupIcons needs Awake to
 * have run and the WheelOfFortuneManager instance to exist.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash {
    public class FreeSpinsCountPanel : MonoBehaviour {
        [SerializeField]
        protected GameObject _spinIconPrefab;

        private GameObject[] _spinIcons;

        void Awake() {
            _spinIcons = new GameObject[Common.Manager<WheelOfFortuneManager>.Instance.freeSpinStackSize];

            for (int i = 0; i < Common.Manager<WheelOfFortuneManager>.Instance.freeSpinStackSize; i++) {
                _spinIcons[i] = Instantiate(_spinIconPrefab, transform);
            }
        }

        public void SetupIcons(int count) {
            for (int i = 0; i < Common.Manager<WheelOfFortuneManager>.Instance.freeSpinStackSize; i++) {
                // Activates the last count icons. For stack size 5 and count 2, indices 3 and 4
                // show. Count 0 or less shows none, and more than the stack shows all.
                _spinIcons[i].SetActive(i >= Common.Manager<WheelOfFortuneManager>.Instance.freeSpinStackSize - count);
            }
        }
    }
}
