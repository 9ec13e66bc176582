/*
 * Hides the badge on load; Show resets it to half scale, reveals it, then tweens it to full size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class NewHighscoreIndicator : MonoBehaviour
    {
        [SerializeField]
        private Image _labelBackground;

        private void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            // Resetting before every reveal makes repeated calls replay the whole growth.
            transform.localScale = new Vector3(0.5f, 0.5f);
            gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            // InCubic starts slowly and accelerates over 0.7 seconds.
            seq.Append(transform.DOScale(1.0f, 0.7f).SetEase(Ease.InCubic)).Play();
        }
    }
}
