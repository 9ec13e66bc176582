/*
 * Writes live run values into three TextMeshPro labels and can pulse the jump label with a DOTween
 * scale animation; callers push each value when it changes.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace Zalvevex.DolphyDash
{
    public class PanelIngame : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _scoreValue;
        [SerializeField] protected TextMeshProUGUI _jumpValue;
        [SerializeField] protected TextMeshProUGUI _energyValue;

        public void SetActive(bool aNewActive)
            => gameObject.SetActive(aNewActive);

        public void SetHighJump(float value, bool doTween = true)
        {
            // The format keeps one decimal place, so 12.34 is shown as "12.3M".
            _jumpValue.SetText("{0:0.0}M", value);

            // Two yoyo loops grow the label to 1.25 over 0.5s, then shrink it back, so one pulse
            // takes 1s.
            if (doTween)
                _jumpValue
                    .DOScale(1.25f, 0.5f)
                    .SetEase(Ease.InOutSine)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetAutoKill(true);
        }

        public void SetScore(int value)
            => _scoreValue.SetText(value.ToString() + "M");

        /// <summary>
        /// The value is a fraction scaled by 100, and the int cast truncates, so 0.756 is shown as
        /// "75%".
        /// </summary>
        public void SetEnergy(float value)
            => _energyValue.SetText(((int)(100f * value)).ToString() + "%");
    }
}
