/*
 * Keeps two small pools of ad providers, one for interstitials and one for rewarded videos, each
 * fed from a bucket of enabled candidates. Pool members are initialized and have started caching.
 * SetProviders fills both buckets and calls UpdatePool. Each refill first evicts pool members
 * whose caching ran past its timeout without becoming ready. It then pulls the candidate with the
 * lowest bucket value from the bucket until the pool reaches its size. ProvideAd picks a ready
 * pool member the same way, shows it and sends it back to the bucket so another candidate takes
 * its place; a provider that fails to initialize, throws while caching or raises NoMoreAds stays
 * out of both lists until SetProviders runs again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Zalvevex.Common
{
    public class AdProvidersPool
    {
        /// <summary>
        /// Target number of providers per pool; UpdatePool tries to fill each type's pool up to
        /// this many.
        /// </summary>
        protected int _poolSize;
        /// <summary>
        /// Seconds a pool member may stay unready after its caching started before
        /// RemoveTimeoutedProviders evicts it.
        /// </summary>
        public float cachingInterstitialTimeout = 5;			// sec
        /// <summary>
        /// Rewarded videos get a longer window than interstitials before the same eviction.
        /// </summary>
        public float cachingRewardedTimeout = 90;				// sec
        
        /// <summary>
        /// Providers that are initialized and have had CacheAds called for the type; ProvideAd
        /// picks only from these lists.
        /// </summary>
        protected List<AdProvider> _poolInterstitial = new List<AdProvider>();
        protected List<AdProvider> _poolRewarded = new List<AdProvider>();

        /// <summary>
        /// Enabled, supported candidates waiting to enter a pool; MoveOneToPool takes a provider
        /// out of the bucket before adding it to the pool, so per type a provider sits in at most
        /// one of the two lists.
        /// </summary>
        protected List<AdProvider> _bucketInterstitial = new List<AdProvider>();
        protected List<AdProvider> _bucketRewarded = new List<AdProvider>();

        // constructor
        public AdProvidersPool(int poolSize)
        {
            _poolSize = poolSize;
        }

        /// <summary>
        /// Timeouts arrive as whole seconds and are stored into the float fields.
        /// </summary>
        public AdProvidersPool(int poolSize, int cachingInterstitialTimeout, int cachingRewardedTimeout) : this(poolSize)
        {
            this.cachingInterstitialTimeout = cachingInterstitialTimeout;
            this.cachingRewardedTimeout = cachingRewardedTimeout;
        }


        // for logging
        public AdProvider currentProvider { get; private set; }


        /// <summary>
        /// Replaces all state: both pools and buckets are emptied before the new set is sorted into
        /// buckets, then UpdatePool initializes and caches up to the pool size for each type.
        /// </summary>
        public void SetProviders(ICollection<AdProvider> providers)
        {
            _poolInterstitial.Clear();
            _poolRewarded.Clear();

            _bucketInterstitial.Clear();
            _bucketRewarded.Clear();


            foreach (AdProvider provider in providers)
            {
                // Each provider is offered to both types; AddProvider drops it for a type it does
                // not support or when it is disabled.
                AddProvider(AdProvider.AdType.Interstitial, provider);
                AddProvider(AdProvider.AdType.VideoNonSkipable, provider);
            }

            UpdatePool();
        }

        /// <summary>
        /// Only adds to the bucket; initialization and caching wait until MoveOneToPool selects the
        /// provider.
        /// </summary>
        protected void AddProvider(AdProvider.AdType type, AdProvider provider)
        {
            AdProviderParameters providerParameters = provider.GetParameters(type);

            if (!provider.IsSupported(type) || !providerParameters.enabled)
                return;

            GetBucket(type).Add(provider);
        }

        /// <summary>
        /// Any type other than Interstitial, including VideoSkipable, maps to the rewarded bucket.
        /// </summary>
        protected List<AdProvider> GetBucket(AdProvider.AdType type)
        {
            switch (type)
            {
                case AdProvider.AdType.Interstitial:
                    return _bucketInterstitial;
                default:
                    return _bucketRewarded;
            }
        }


        public void UpdatePool()
        {
            UpdatePool(AdProvider.AdType.Interstitial);
            UpdatePool(AdProvider.AdType.VideoNonSkipable);
        }
        /// <summary>
        /// Eviction runs first so slots it frees are refilled in the same call.
        /// </summary>
        public void UpdatePool(AdProvider.AdType type)
        {
            RemoveTimeoutedProviders(type);

            int counter = GetProvidersPool(type).Count;
            // The counter grows on every attempt, even when MoveOneToPool fails, so the loop makes
            // at most poolSize minus the current count attempts and ends even with an empty
            // bucket; e.g. size 2, one member, empty bucket: one failed attempt, then exit.
            while (counter < _poolSize)
            {
                MoveOneToPool(type);
                {
                    counter++;
                }
            }
        }

        /// <summary>
        /// Returns true for an already initialized provider without subscribing again, so
        /// RemoveFromPool is attached to NoMoreAds only by the call that initializes it; an
        /// Initialize that throws is logged to analytics and yields false.
        /// </summary>
        protected bool InitializeProvider(AdProvider provider)
        {
            if (!provider.IsInitialized)
            {
                try
                {
                    provider.Initialize();
                    provider.NoMoreAds += RemoveFromPool;
                    return true;
                }
                catch (Exception e)
                {
                    var message = string.Format("[Ad]{0} while initializing AdProvider {1}: {2}",
                                                "ERROR", provider.providerId, e.ToString());

                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", provider.providerId);
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Uses two passes: the first finds the lowest bucket value among providers passing the
        /// filter and how many share it, the second walks to a random one of those ties. E.g.
        /// values [2,1,1,3] give BestValue 1 and countOfBest 2, and Random.Range(0,2) yields 0 or
        /// 1, selecting index 1 or 2 with equal chance. A provider whose filter or parameters throw
        /// is logged and skipped in that pass.
        /// </summary>
        protected AdProvider PickProvider(List<AdProvider> list, AdProvider.AdType type, Func<AdProvider, bool> filter, bool removeFromList = false)
        {
            int countOfBest = 0;
            int BestValue = Int32.MaxValue;

            // count numbers of some best-filtered providers
            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    AdProvider provider = list[i];

                    if (filter != null && !filter(provider))
                        continue;

                    int value = provider.GetParameters(type).bucket;

                    if (value < BestValue)
                    {
                        countOfBest = 1;
                        BestValue = value;
                    }
                    else if (value == BestValue)
                    {
                        countOfBest++;
                    }

                }
                catch (Exception e)
                {
                    var message = string.Format("[Ad]{0} while filtering providers. Provider: {1}, error: {2}",
                                                "ERROR", list[i].providerId, e.ToString());

                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", list[i].providerId);
                }
            }

            // Also the result for an empty list.
            if (countOfBest == 0)
            {
                // there are no requested value
                return null;
            }

            // random position of provider
            int providerNumber = UnityEngine.Random.Range(0, countOfBest);

            // The integer Random.Range excludes its upper bound, so providerNumber indexes one of
            // the countOfBest ties; each match of BestValue counts it down until it reaches zero.
            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    AdProvider provider = list[i];

                    if (filter != null && !filter(provider))
                        continue;

                    int value = provider.GetParameters(type).bucket;
                    if (value != BestValue)
                        continue;

                    if (providerNumber == 0)
                    {
                        AdProvider Best = list[i];
                        if (removeFromList)
                        {
                            // Removing inside the loop is harmless because the method returns
                            // right after.
                            list.RemoveAt(i);
                        }

                        return Best;
                    }

                    providerNumber--;
                }
                catch (Exception e)
                {
                    var message = string.Format("[Ad]{0} while filtering providers. Provider: {1}, error: {2}",
                                                "ERROR", list[i].providerId, e.ToString());

                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", list[i].providerId);
                }
            }

            return null;
        }

        protected AdProvider PickProviderFromBucket(AdProvider.AdType type, Func<AdProvider, bool> filter, bool removeFromBucket = false)
        {
            return PickProvider(GetBucket(type), type, filter, removeFromBucket);
        }

        /// <summary>
        /// Returns false when the bucket is empty or the chosen provider cannot be initialized or
        /// cached; the provider has already left the bucket by then, so a failed one ends up in
        /// neither list.
        /// </summary>
        protected bool MoveOneToPool(AdProvider.AdType type)
        {

            // take best provider from bucket
            AdProvider provider = PickProviderFromBucket(type, null, true);

            // if there are no anymore providers in bucket, just exit from function
            if (provider == null)
                return false;

            List<AdProvider> pool = GetProvidersPool(type);

            try
            {
                // if provider was not initialized, do it here.
                // if it is impossible, leave it out of this pool
                if (!provider.IsInitialized)
                {
                    // Initialize ...
                    if (!InitializeProvider(provider))
                        return false;
                }

                // move from bucket to pool
                pool.Add(provider);

                // run caching for new provider
                provider.CacheAds(type);

                return true;

            }
            catch (Exception e)
            {
                var message = string.Format("[Ad]{0} while moving AdProvider {1} from bucket to pool: {2}",
                                            "ERROR", provider.providerId, e.ToString());

                Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", provider.providerId);

                // Undoes the Add when CacheAds throws, so the pool holds only providers whose
                // caching was started.
                pool.Remove(provider);
                return false;
            }
        }

        // no exceptions, simply returns correct list
        protected List<AdProvider> GetProvidersPool(AdProvider.AdType type)
        {
            switch (type)
            {
                case AdProvider.AdType.Interstitial:
                    return _poolInterstitial;
                default:
                    return _poolRewarded;
            }
        }

        /// <summary>
        /// Handler for the provider's NoMoreAds event and for timeout eviction; the provider does
        /// not return to the bucket, and a replacement is pulled only when it actually was a pool
        /// member.
        /// </summary>
        protected void RemoveFromPool(AdProvider.AdType type, AdProvider provider)
        {
            var pool = GetProvidersPool(type);

            if (pool.Remove(provider)) //provider has been found and removed from pool
            {
                MoveOneToPool(type);
            }

        }

        /// <summary>
        /// Used after a provider shows an ad: it rejoins the bucket before the refill, so the
        /// replacement may be the same provider if it still has the lowest bucket value or wins the
        /// random tie.
        /// </summary>
        protected void MoveBackToBucket(AdProvider.AdType type, AdProvider provider)
        {
            var pool = GetProvidersPool(type);
            if (pool.Remove(provider)) //provider has been found and removed from pool
            {
                GetBucket(type).Add(provider);

                MoveOneToPool(type);
            }

        }

        protected void RemoveTimeoutedProviders()
        {
            RemoveTimeoutedProviders(AdProvider.AdType.Interstitial);
            RemoveTimeoutedProviders(AdProvider.AdType.VideoNonSkipable);
        }

        protected float GetCachingTimeout(AdProvider.AdType type)
        {
            switch (type)
            {
                case AdProvider.AdType.Interstitial:
                    return cachingInterstitialTimeout;
                default:
                    return cachingRewardedTimeout;
            }

        }

        /// <summary>
        /// Iterates from the end because RemoveFromPool can remove index i and append a
        /// replacement, and walking backwards never revisits the newcomer. E.g. with interstitial
        /// timeout 5, caching started at 10 and Time.time 16: 10 &lt; 11, so an unready provider is
        /// evicted.
        /// </summary>
        protected void RemoveTimeoutedProviders(AdProvider.AdType type)
        {
            var pool = GetProvidersPool(type);

            var currentTime = Time.time;
            var timeout = GetCachingTimeout(type);
            for (int i = pool.Count - 1; i >= 0; i--)
            {
                AdProvider provider = pool[i];
                if (provider.GetCachingTime(type) < currentTime - timeout
                     && !provider.IsReady(type))
                {
                    // drop it from the pool and take the next one from the bucket
                    RemoveFromPool(type, provider);
                }
            }
        }

        /// <summary>
        /// Returns null and shows nothing when no pool member is ready; otherwise the chosen
        /// provider is shown without caching its next ad and then rotated back to the bucket.
        /// </summary>
        public AdProvider ProvideAd(AdProvider.AdType type)
        {
            UpdatePool(type);

            // pick best provider
            AdProvider provider = PickProvider(GetProvidersPool(type), type,
                                                (AdProvider p) =>
                                                {
                                                    return p.IsReady(type);
                                                },
                                                removeFromList: false);

            // and provide ads
            if (provider != null)
            {
                provider.Provide(type, cacheNext: false);
                MoveBackToBucket(type, provider);
            }

            return provider;
        }


        /// <summary>
        /// Debug dump listing buckets first, then pools, one provider per line through each
        /// provider's ToString.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();

            result.AppendLine("---- Buckets: (The pool is closed for this ads now) ----");
            result.AppendLine("-- Interstitial bucket: --");
            foreach (var p in _bucketInterstitial)
            {
                result.AppendLine(p.ToString());
            }
            result.AppendLine("-- Rewarded videos bucket: --");
            foreach (var p in _bucketRewarded)
            {
                result.AppendLine(p.ToString());
            }

            result.AppendLine("---- Pool: ----");
            result.AppendLine("-- Interstitial pool: --");
            foreach (var p in _poolInterstitial)
            {
                result.AppendLine(p.ToString());
            }
            result.AppendLine("-- Rewarded videos pool: --");
            foreach (var p in _poolRewarded)
            {
                result.AppendLine(p.ToString());
            }

            return result.ToString();
        }


        /// <summary>
        /// Checks pool order, not bucket priority, and records the first ready provider in
        /// currentProvider; a false result leaves currentProvider unchanged.
        /// </summary>
        public bool IsAdReady(AdProvider.AdType type)
        {
            var pool = GetProvidersPool(type);
            if (pool != null)
            {
                for (int i = 0; i < pool.Count; i++)
                {
                    if (pool[i].IsReady(type))
                    {
                        currentProvider = pool[i];
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
