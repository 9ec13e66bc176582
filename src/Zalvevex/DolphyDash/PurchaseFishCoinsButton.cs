/*
 * A store list row that buys a fish-coin pack with in-game gems. SetData fills the labels, icon
 * and badge from the pack definition. A click calls FishCoinsStore.Buy: on success it plays a
 * soft-currency animation, and when Buy returns false it opens the gems shop tab.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    [RequireComponent(typeof(Button))]
    public class PurchaseFishCoinsButton : ScrolledListElement<FishCoinsPackDef>
    {
        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected TextMeshProUGUI GemsPriceLabel;
        [SerializeField]
        protected TextMeshProUGUI CoinsCountLabel;
        [SerializeField]
        protected TextMeshProUGUI BonusLabel;
        [SerializeField]
        protected FeaturedLabel FeaturedLabel;

        private const string BonusLocCode = "bonus_text";

        protected override void Awake()
        {
            base.Awake();
            LocalizationManager.OnLanguageChange += OnLanguageChanged;

            Button button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            LocalizationManager.OnLanguageChange -= OnLanguageChanged;
        }

        protected override void Refresh()
        {

        }

        private void OnLanguageChanged()
        {
            // Rebuilds the bonus text in the new language; the {0} placeholder takes the bonus
            // percentage, so 20 gives "20% " followed by the localized bonus text.
            BonusLabel.SetText("{0}% " + LocalizationManager.GetLocalizedText(BonusLocCode), DataCache.BonusPercentage);
        }

        public override void SetData(ScrolledList<FishCoinsPackDef> list, FishCoinsPackDef data, Transform parentTransform)
        {
            base.SetData(list, data, parentTransform);

            CoinsCountLabel.SetText("{0}", DataCache.Count);

            var b = DataCache.BonusPercentage;
            // A bonus of zero or less hides the label and leaves its text unchanged.
            if (b > 0)
            {
                BonusLabel.SetText("{0}% " + LocalizationManager.GetLocalizedText(BonusLocCode), b);
            }
            BonusLabel.gameObject.SetActive(b > 0);

            // The sprite id is the FishCoinsPack enum member name that matches the pack's Name.
            Icon.sprite = SpriteDictionary.GetById(System.Enum.GetName(typeof(FishCoinsPack), DataCache.Name));

            FeaturedLabel.Set(DataCache.IsMostPopular, DataCache.IsBestValue);
            GemsPriceLabel.SetText("{0}", DataCache.GemsPrice);
        }

        private void OnClick()
        {
            if (!Manager<FishCoinsStore>.Instance.Buy(DataCache))
            {
                // When Buy returns false, the row sends the player to the gems tab of the in-app
                // panel.
                InAppPanel.Instance.OpenShop(ShopType.FishGemsShop);
            }
            else
            {
                CurrencyAnimation.Instance.CurrencyAdded(DataCache.Count, CoinsCountLabel.transform.position, AnalyticsManager.CurrencyType.Soft);
            }
        }

    }
}
