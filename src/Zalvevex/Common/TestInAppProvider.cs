/*
 * Simulates purchases without a real store by keeping each bought product id in an in-memory set,
 * which answers ownership checks. Buying shows a message and then confirms through the in-app
 * manager. Prices come from the manager's config. Initialize should run before buying so the
 * message texts are set. Restore, configuration and transaction calls do nothing.
 */
#region Namespaces

using System.Collections.Generic;
using UnityEngine;

#endregion


namespace Zalvevex.Common
{
    /// <summary>
    /// Used for simulating payment process.
    /// </summary>
    public class TestInAppProvider : MonoBehaviour, IInAppProvider
    {
        #region Private Fields

        /// <summary>
        /// Duplicates are ignored, so buying a product twice keeps one entry.
        /// </summary>
        private HashSet<string> _boughtInApps = new HashSet<string>();
        private string _errHeader;
        private string _errMsg;

        #endregion

        public void Initialize()
        {
            // Outside debug builds both texts stay null.
            if (Debug.isDebugBuild)
            {
                _errHeader = LocalizationManager.GetLocalizedText("Ios_Iap_Err_Header");
                _errMsg = Zalvevex.Common.LocalizationManager.GetLocalizedText("Ios_Iap_Err_Msg");
            }
        }

        public void BuyInApp(string productId)
        {
            _boughtInApps.Add(productId);
            Manager<InAppManager>.Instance.DisplayMessage(_errHeader, _errMsg);
            // Runs on every call, even when the id was already in the set.
            Manager<InAppManager>.Instance.ConfirmPurchase(productId);
        }

        public bool IsBought(string inAppId)
        {
            if (_boughtInApps.Contains(inAppId))
            {
                return true;
            }
            
            return false;
        }

        public bool IsConfigurationLoaded()
        {
            return false;
        }

        public void RestorePurchases()
        {
        }

        public string GetPriceString(string productId)
        {
            // A suggested price of 5 gives "5$".
            return Manager<InAppManager>.Instance.Config.GetById(productId).suggestedPrice + "$";
        }

        public void ConfirmPurchase(string inAppId)
        {

        }

        public void LoadConfiguration()
        {

        }

        public void InitTransactions()
        {
        }
    }
}
