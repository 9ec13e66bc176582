using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zalvevex.GUI
{
    /// <summary>
    /// Show progress bar when loading. Must be attached to the filled image.
    /// </summary>
    public class LoadingProgressBar : MonoBehaviour
    {
        /// <summary>
        /// Easing of the loading progress increasing
        /// </summary>
        [SerializeField] protected Ease _ease;
        protected Image _fill;
        protected BootStrapper _bootStrapper;

        private void Start()
        {
            _fill = GetComponent<Image>();
            _bootStrapper = transform.root.GetComponent<BootStrapper>();
            _bootStrapper.OnProgressChanged += HandleProgressChanged;
        }

        /// <summary>
        /// Change progress
        /// </summary>
        /// <param name="newProgress">New progress.</param>
        private void HandleProgressChanged(float newProgress)
        {
            // update bar
            DOTween.To(() => _fill.fillAmount, x => _fill.fillAmount = x, newProgress, .15f).SetEase(_ease);
        }
    }
}
