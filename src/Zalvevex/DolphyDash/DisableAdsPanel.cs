/*
 * Hides this object once the remove-ads micropayment is recorded as purchased, checking again on
 * every enable and whenever RemoveAdsManager raises its purchase event.
 */
using DG.Tweening;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class DisableAdsPanel : Base
    {
        protected override void Awake()
        {
            base.Awake();
            Manager<RemoveAdsManager>.Instance.RemoveAdsMicropaymentPurchased += SetVisibility;
        }

        private void OnEnable()
        {
            SetVisibility();
        }

        private void SetVisibility()
        {
            gameObjectCached.SetActive(!Manager<RemoveAdsManager>.Instance.MicropaymentPurchased);
        }
    }
}
