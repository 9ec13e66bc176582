/*
 * Shows a "most popular" or "best value" badge on a store item, and localizes both label texts at
 * wake-up and again after each language change.
 */
using Zalvevex.Common;
using TMPro;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class FeaturedLabel : Base
    {
        private const string BestValueLocCode = "best_value";
        private const string MostPopularLocCode = "most_popular";

        [SerializeField]
        protected GameObject BestValueLabel;
        [SerializeField]
        protected GameObject MostPopularLabel;

        protected override void Awake()
        {
            base.Awake();
            RefreshText();
            LocalizationManager.OnLanguageChange += RefreshText;
        }

        /// <summary>
        /// Unsubscribes from the static language event so it stops calling into a destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            LocalizationManager.OnLanguageChange -= RefreshText;
        }

        private void RefreshText()
        {
            BestValueLabel.GetComponent<TextMeshProUGUI>().SetText(LocalizationManager.GetLocalizedText(BestValueLocCode));
            MostPopularLabel.GetComponent<TextMeshProUGUI>().SetText(LocalizationManager.GetLocalizedText(MostPopularLocCode));
        }

        /// <summary>
        /// The container shows when either flag is set, and most popular takes priority over best
        /// value: Set(true, true) shows only MostPopularLabel, and Set(false, false) hides
        /// everything.
        /// </summary>
        public void Set(bool isMostPopular, bool isBestValue)
        {
            gameObjectCached.SetActive(isMostPopular || isBestValue);
            BestValueLabel.SetActive(isBestValue && !isMostPopular);
            MostPopularLabel.SetActive(isMostPopular);
        }
    }
}
