/*
 * Adapts the Appodeal SDK to the AdProvider interface for interstitials and rewarded videos,
 * serving skippable videos as Appodeal interstitials. It initializes itself in Awake.
 * Interstitials are cached only on request, while a rewarded video is cached at startup.
 * Interstitial callbacks notify AdController directly, whereas rewarded-video callbacks only set
 * flags that Update forwards on the next frame.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace Zalvevex.Common
{
    public class AppodealProvider : AdProvider, IInterstitialAdListener, IRewardedVideoAdListener
    {
        public string android_api_key;
        public string ios_api_key;

        protected string _appId;

        /// <summary>
        /// Set by rewarded-video callbacks, then consumed and cleared by Update.
        /// </summary>
        private bool _closed = false;
        private bool _skipped = false;
        private bool _shown;

        public static BetterEvent RewardedVideoLoaded = new BetterEvent(10);

        #region MonoBehaviour

        void Awake()
        {
            Initialize();
        }

        private void Update()
        {
            if (_closed)
            {
                // A closed video counts as rewarded unless it closed before finishing.
                Manager<AdController>.Instance.NotifyRewardedVideoDone(this, rewarded: !_skipped);
                _skipped = false;
                _closed = false;
            }
            if (_shown)
            {
                Manager<AdController>.Instance.AbortTimeoutCoroutine();
                _shown = false;
            }
        }
        #endregion

        #region AdProvider
        public override void Initialize()
        {
            base.Initialize();

            _appId = Application.platform == RuntimePlatform.IPhonePlayer ? ios_api_key : android_api_key;

            Appodeal.setInterstitialCallbacks(this);

			Appodeal.setRewardedVideoCallbacks(this);
			// With autocache off, interstitials load only after CacheInterstitial is called, so
			// IsReady for Interstitial and VideoSkipable stays false until then.
			Appodeal.setAutoCache(Appodeal.INTERSTITIAL, autoCache: false);

			Appodeal.initialize(_appId, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);

            Appodeal.cache(Appodeal.REWARDED_VIDEO);
        }

        /// <summary>
        /// Shows nothing when no interstitial is loaded.
        /// </summary>
        public override void ProvideInterstitial(bool cacheNext = true)
        {
            if (IsReady(AdType.Interstitial))
            {
                Appodeal.show(Appodeal.INTERSTITIAL);
            }
        }

        /// <summary>
        /// VideoSkipable checks the interstitial slot, matching ProvideSkipable, which shows an
        /// interstitial; any other type returns false.
        /// </summary>
        public override bool IsReady(AdType type)
        {
            bool isLoaded = false;
            switch (type)
            {
                case AdType.Interstitial:
                    isLoaded = Appodeal.isLoaded(Appodeal.INTERSTITIAL);
                    break;

                case AdType.VideoNonSkipable:
                    isLoaded = Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
                    break;

                case AdType.VideoSkipable:
                    isLoaded = Appodeal.isLoaded(Appodeal.INTERSTITIAL);
                    break;
            }
            return isLoaded;
        }

        public override void ProvideSkipable(bool cacheNext = true)
        {
            if (IsReady(AdType.Interstitial))
            {
                Appodeal.show(Appodeal.INTERSTITIAL);
            }
        }

        public override void ProvideNonSkipable(bool cacheNext = true)
        {
            if (IsReady(AdType.VideoNonSkipable))
            {
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
        }

        public void CacheInterstitial()
        {
            Appodeal.cache(Appodeal.INTERSTITIAL);
        }

        /// <summary>
        /// Pauses game logic and all audio together.
        /// </summary>
        void Pause(bool isPaused)
        {
            PauseManager.SetPause(isPaused);
            UnityEngine.AudioListener.pause = isPaused;
        }
        #endregion

        public override bool IsSupported(AdType type)
        {
            // seems we can work with both ad types
            return true;
        }

        #region IInterstitialAdListener

        public void onInterstitialLoaded(bool isLoaded)
        {
        }

        /// <summary>
        /// Reports the failure for the interstitial type only.
        /// </summary>
        public void onInterstitialFailedToLoad()
        {
            CallNoMoreAds(AdType.Interstitial);
        }

        /// <summary>
        /// A shown interstitial cancels AdController's timeout wait at once, as Update does a frame
        /// later for rewarded videos.
        /// </summary>
        public void onInterstitialShown()
        {
            Manager<AdController>.Instance.AbortTimeoutCoroutine();
        }

        /// <summary>
        /// Reports through the rewarded-video path with rewarded always true, so a closed
        /// interstitial or skippable video counts as completed.
        /// </summary>
        public void onInterstitialClosed()
        {
            Manager<AdController>.Instance.NotifyRewardedVideoDone(this, rewarded: true);
        }

        public void onInterstitialClicked()
        {
        }
        #endregion

        #region IRewardedVideoAdListener

        public void onRewardedVideoLoaded()
        {
            RewardedVideoLoaded.Invoke();
        }

        public void onRewardedVideoFailedToLoad()
        {
            CallNoMoreAds(AdType.VideoNonSkipable);
        }

        public void onRewardedVideoShown()
        {
            _shown = true;
        }

        /// <summary>
        /// A close without finishing marks the video as skipped, so Update reports no reward.
        /// </summary>
        public void onRewardedVideoClosed(bool isFinished)
        {
            _skipped = !isFinished;
            _closed = true;
        }

        /// <summary>
        /// The reward is reported once, when the video closes (onRewardedVideoClosed).
        /// </summary>
        public void onRewardedVideoFinished(int amount, string name)
        {
        }

        #endregion
    }
}
