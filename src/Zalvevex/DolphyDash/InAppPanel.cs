/*
 * Premium-currency store panel, reached through a static Instance that is set on Initialize and is
 * null before then. OpenShop picks a tab and pushes the panel; OnOpen rebinds the back button and
 * announces the opening; the back button announces the closing and pops the panel.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class InAppPanel : Panel
    {
        [SerializeField]
        protected Button BackButton;
        [SerializeField]
        protected TabManager Tabs;

        public static InAppPanel Instance;

        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);
            Instance = this;
        }

        public static BetterEvent InAppPanelClosed = new BetterEvent(10);
        public static BetterEvent InAppPanelOpened = new BetterEvent(10);

        public override void OnOpen()
        {
            SetBackButton();
            InAppPanelOpened.Invoke();
            Manager<AnalyticsManager>.Instance.StoreOpened(AnalyticsManager.CurrencyType.Premium);
            base.OnOpen();
        }

        private void SetBackButton()
        {
            // Clearing first keeps one ClosePanel listener however often the panel opens, so each
            // click fires InAppPanelClosed once.
            BackButton.onClick.RemoveAllListeners();
            BackButton.onClick.AddListener(ClosePanel);
        }

        private void ClosePanel()
        {
            InAppPanelClosed.Invoke();
            Pop();
        }

        public void OpenShop(ShopType shopType)
        {
            // Tabs are keyed by the ShopType member's name, e.g. ShopType.FishGemsShop opens the
            // tab named "FishGemsShop".
            Tabs.Open(shopType.ToString());
            Push();
        }
    }
}
