/*
 * A store list row that sells a gem pack for real money. SetData looks up the pack's in-app
 * product through DolphyInAppHandler, shows its store price and stores its product id, and a click
 * asks InAppManager to buy that id. Every row receives InAppManager's purchase and popup-closed
 * events, so each row responds only to its own product id and plays its currency animation after
 * the purchase popup closes.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    [RequireComponent(typeof(Button))]
    public class PurchaseFishGemsButton : ScrolledListElement<FishGemsInappDef>
    {

        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected TextMeshProUGUI PriceLabel;
        [SerializeField]
        protected TextMeshProUGUI GemsCountLabel;
        [SerializeField]
        protected TextMeshProUGUI BonusLabel;
        [SerializeField]
        protected FeaturedLabel FeaturedLabel;

        private string _inAppProductId;
        private const string BonusLocCode = "bonus_text";
        /// <summary>
        /// Set when a purchase of this row's product is reported and cleared after the animation,
        /// linking OnPurchase to PopupClosed.
        /// </summary>
        private bool _bought;

        protected override void Awake()
        {
            base.Awake();
            LocalizationManager.OnLanguageChange += OnLanguageChanged;
            Button button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);

            Manager<InAppManager>.Instance.OnPurchase += OnPurchase;
            Manager<InAppManager>.Instance.PopupClosed += PopupClosed;
        }

        protected override void Refresh()
        {
        }

        private void OnLanguageChanged()
        {
            BonusLabel.SetText("{0}% " + LocalizationManager.GetLocalizedText(BonusLocCode), DataCache.BonusPercentage);
        }

        public override void SetData(ScrolledList<FishGemsInappDef> list, FishGemsInappDef data, Transform parentTransform)
        {
            base.SetData(list, data, parentTransform);

            GemsCountLabel.SetText("{0}", DataCache.Count);

            var b = DataCache.BonusPercentage;
            if (b > 0)
            {
                BonusLabel.SetText("{0}% " + LocalizationManager.GetLocalizedText(BonusLocCode), b);
            }
            BonusLabel.gameObject.SetActive(b > 0);

            Icon.sprite = SpriteDictionary.GetById(System.Enum.GetName(typeof(InAppName), DataCache.Name));

            FeaturedLabel.Set(DataCache.IsMostPopular, DataCache.IsBestValue);

            InAppDefinition product = Manager<DolphyInAppHandler>.Instance.GetByName(DataCache.Name);
            // Uses the store's price string when InAppManager returns one; a null result falls
            // back to the definition's suggested price.
            PriceLabel.SetText(Manager<InAppManager>.Instance.GetPriceString(product.productId) ?? product.suggestedPrice.ToString());
            _inAppProductId = product.productId;
        }

        private void OnClick()
        {
            Manager<InAppManager>.Instance.BuyInApp(_inAppProductId);
        }

        private void OnPurchase(string id)
        {
            // Purchases of other rows' products are ignored here.
            if (id == _inAppProductId)
            {
                _bought = true;
            }
        }

        private void PopupClosed()
        {
            if (_bought)
            {
                // The animated amount comes from DolphyInAppHandler for this product id, starting
                // at the gems count label.
                CurrencyAnimation.Instance.CurrencyAdded(Manager<DolphyInAppHandler>.Instance.GetFishcoinsPackCount(_inAppProductId), GemsCountLabel.transform.position, AnalyticsManager.CurrencyType.Premium);
                _bought = false;
            }
        }
    }
}
