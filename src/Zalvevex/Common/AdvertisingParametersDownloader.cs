/*
 * Copies remote settings into a fresh AdvertisingParameters on the flow controller, both at
 * startup and on each remote update, then raises Updated. Each field is read under a key equal to
 * its field name, with the class default as the fallback. A key that goes missing remotely
 * therefore reverts to the default rather than keeping an earlier remote value.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class AdvertisingParametersDownloader : Manager<AdvertisingParametersDownloader>
    {
        /// <summary>
        /// Listeners run after every transfer; the flow controller subscribes so that its interval
        /// timer restarts with the new values.
        /// </summary>
        public static BetterEvent Updated = new BetterEvent(10);

        protected override void Initialize()
        {
            base.Initialize();
            RemoteSettings.Updated += HandleRemoteSettingsUpdated;
            TransportValues();
        }

        private void HandleRemoteSettingsUpdated()
        {
            TransportValues();
        }

        private void TransportValues()
        {
            Manager<AdvertisingFlowController>.Instance.ConfigParams = new AdvertisingParameters();
            
            SetFloat(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.FirstRunBlockTimeSec,
                nameof(AdvertisingParameters.FirstRunBlockTimeSec)
            );
            SetInt(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.ForNonSkipable,
                nameof(AdvertisingParameters.ForNonSkipable)
            );
            SetInt(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.ForSkipable,
                nameof(AdvertisingParameters.ForSkipable)
            );
            SetInt(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.MinGameProgress,
                nameof(AdvertisingParameters.MinGameProgress)
            );
            SetInt(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.NonIncentivizedAdIntervalGames,
                nameof(AdvertisingParameters.NonIncentivizedAdIntervalGames)
            );
            SetFloat(ref Manager<AdvertisingFlowController>.Instance.ConfigParams.NonIncentivizedAdIntervalSec,
                nameof(AdvertisingParameters.NonIncentivizedAdIntervalSec)
            );

            Updated.Invoke();
        }

        /// <summary>
        /// The field's current value, the class default here, is the fallback that RemoteSettings
        /// returns when the key is absent; SetFloat works the same way.
        /// </summary>
        private void SetInt(ref int value, string key)
        {
            value = RemoteSettings.GetInt(key, value);
            
        }
        
        private void SetFloat(ref float value, string key)
        {
            value = RemoteSettings.GetFloat(key, value);
        }
    }
}
