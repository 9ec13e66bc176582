/*
 * Decides whether an ad follows a game over, and which kind. A non-rewarded ad needs three things:
 * no remove-ads purchase, the interval timer having fired since the last ad or config update, and
 * at least NonIncentivizedAdIntervalGames qualifying games counted by RecordGameOver. Each shown
 * ad raises a counter that escalates the format from interstitial to skippable to non-skippable
 * video, and a rewarded ad resets both counters. ConfigParams must be set before these methods
 * run; the downloader assigns it, and its Updated event restarts the timer.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class AdvertisingFlowController : Manager<AdvertisingFlowController>
    {
        private AdController _adController;
        public AdvertisingParameters ConfigParams;
        private IncentivizedAdTimer _timer;
        private int _nonIncentivizedAdsShown;
        private int _gamesSinceLastNonIncentivizedAd;
        /// <summary>
        /// Starts false and turns true only in the timer callback, so no non-rewarded ad shows
        /// until the first timer run completes.
        /// </summary>
        private bool _isNonIncentivizedAdReady;

        protected override void Initialize()
        {
            base.Initialize();

            _adController = Manager<AdController>.Instance;
            _timer = new IncentivizedAdTimer(IncentivizedAdTimerCallback);
            AdvertisingParametersDownloader.Updated.Add(ConfigUpdated);
        }

        private void ConfigUpdated()
        {
            if (Manager<FirstRunManager>.Instance.IsFirstRun)
            {
                BlockAdsFor(ConfigParams.FirstRunBlockTimeSec);
                return;
            }
            RunIntervalTimer();
        }

        /// <summary>
        /// Resets both counters, so after a rewarded ad the escalation starts over at interstitials
        /// and a full game interval is needed again.
        /// </summary>
        public void ShowIncentivizedAd(AdController.RewardedVideoCallback callback = null)
        {
            ResetGamesCounter();
            _adController.ShowVideo(AdProvider.AdType.VideoNonSkipable, callback, true, 
                "RewardedAward", false
            );
        }

        public bool ShowNonIncentivizedAd(AdController.RewardedVideoCallback callback = null)
        {
            if(Manager<RemoveAdsManager>.Instance.MicropaymentPurchased) 
                return false;
            
            if (!_isNonIncentivizedAdReady)
                return false;

            if (!ShouldDisplayNonIncentivized())
                return false;

            // Checked before the skippable threshold: with the defaults 3 and 7, counts 0-2 give
            // an interstitial, 3-6 a skippable video and 7 or more a non-skippable one.
            if (ShouldDisplayNonSkipable())
            {
                _adController.ShowVideo(AdProvider.AdType.VideoNonSkipable, callback, true, 
                    "GameOver", false);
            }
            else if (ShouldDisplaySkipable())
            {
                _adController.ShowVideo(AdProvider.AdType.VideoSkipable, callback, true,
                    "GameOver", false);
            }
            else
            {
                _adController.ShowInterstitial("GameOver", false);
            }

            // Closes the readiness gate until NonIncentivizedAdIntervalSec passes again.
            RunIntervalTimer();

            _nonIncentivizedAdsShown++;
            _gamesSinceLastNonIncentivizedAd = 0;
            return true;
        }
        
        public void CacheInterstitial()
        {
            // Caches one game early: with an interval of 3 it caches once two games are counted,
            // so the ad can be loaded by the third game over.
            if(_isNonIncentivizedAdReady &&
               _gamesSinceLastNonIncentivizedAd + 1 >= ConfigParams.NonIncentivizedAdIntervalGames)
            {
                _adController.CacheInterstitial();
            }
        }

        private bool ShouldDisplayNonIncentivized()
        {
            if (!_isNonIncentivizedAdReady)
                return false;

            if (_gamesSinceLastNonIncentivizedAd < ConfigParams.NonIncentivizedAdIntervalGames)
                return false;

            return true;
        }

        /// <summary>
        /// A game counts toward the interval only if its progress reaches MinGameProgress; a game
        /// where the continue ad was seen resets both counters instead.
        /// </summary>
        public void RecordGameOver(int gameProgress, bool continueAdSeen)
        {
            if (continueAdSeen)
            {
                ResetGamesCounter();
            }
            else if (gameProgress >= ConfigParams.MinGameProgress)
            {
                GamesSinceLastAdIncrement();
            }
        }

        /// <summary>
        /// Same gate as the interval timer, but with a duration the caller gives; the next timer
        /// callback reopens it.
        /// </summary>
        public void BlockAdsFor(float sec)
        {
            _isNonIncentivizedAdReady = false;
            _timer.RunTimer(sec);
        }

        protected virtual bool ShouldDisplayNonSkipable()
        {
            return _nonIncentivizedAdsShown >= ConfigParams.ForNonSkipable;
        }

        protected virtual bool ShouldDisplaySkipable()
        {
            return _nonIncentivizedAdsShown >= ConfigParams.ForSkipable;
        }

        private void ResetGamesCounter()
        {
            _gamesSinceLastNonIncentivizedAd = 0;
            _nonIncentivizedAdsShown = 0;
        }

        private void GamesSinceLastAdIncrement()
        {
            _gamesSinceLastNonIncentivizedAd++;
        }

        private void IncentivizedAdTimerCallback()
        {
            _isNonIncentivizedAdReady = true;
        }

        private void RunIntervalTimer()
        {
            _isNonIncentivizedAdReady = false;
            _timer.RunTimer(ConfigParams.NonIncentivizedAdIntervalSec);
        }
    }
}
