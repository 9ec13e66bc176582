/*
 * Records a remove-ads purchase. On Start it subscribes to InAppManager purchases, and when the
 * purchased id matches RemoveAdsProductId it stores a persistent flag and raises
 * RemoveAdsMicropaymentPurchased.
 */
using UnityEngine;
using System;

namespace Zalvevex.Common
{
    public class RemoveAdsManager : Manager<RemoveAdsManager>
    {
        #region constants
        private const string REMOVE_ADS_MICROPAYMENT_MANAGER = "tbs.micropayments.removeads";
        #endregion

        /// <summary>
        /// Starting with an empty handler lets Invoke run even when nothing has subscribed.
        /// </summary>
        public event Action RemoveAdsMicropaymentPurchased = () => {};

        public bool MicropaymentPurchased
        {
            // The stored value defaults to false, so the flag reads false until a matching
            // purchase has been saved.
            get { return PersistentStorage.GetBool(REMOVE_ADS_MICROPAYMENT_MANAGER, false); }
            private set { PersistentStorage.SetBool(REMOVE_ADS_MICROPAYMENT_MANAGER, value); }
        }

        public string RemoveAdsProductId = "com.velrinix.DisableAds";

        #region private methods
        private void Start()
        {
            Manager<InAppManager>.Instance.OnPurchase += HandlePurchase;   
        }

        private void HandlePurchase(string inAppId)
        {
            // string.Equals is ordinal and case-sensitive, and every other product id is ignored.
            if(inAppId.Equals(RemoveAdsProductId))
            {
                // The flag is saved before the event fires, so handlers that read
                // MicropaymentPurchased already see true.
                MicropaymentPurchased = true;
                RemoveAdsMicropaymentPurchased.Invoke();
            }
        }
        #endregion
    }
}
