/*
 * Wires the required Button so that a click opens the in-app shop chosen in ShopToOpen.
 */
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    [RequireComponent(typeof(Button))]
    public class OpenInappPanelButton : Base
    {
        public ShopType ShopToOpen;

        protected override void Awake()
        {
            base.Awake();
            Button button = GetComponent<Button>();
            // RemoveAllListeners clears listeners added from script and keeps the ones set in the
            // inspector.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            InAppPanel.Instance.OpenShop(ShopToOpen);
        }
    }
}
