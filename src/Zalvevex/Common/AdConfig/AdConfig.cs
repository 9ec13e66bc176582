/*
 * Serializable data holders for ad setup: a list of active placement names, frequency intervals
 * for showing ads, and a list of per-provider entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.AdConfig
{
    [System.Serializable]
    class AdConfig
    {
        public List<string> activePlacemests;
        
        public AdFrequencyConfig adFrequency;

        /// <summary>
        /// Each entry pairs a platform, id, bucket, ad type and country; nothing here filters or
        /// validates them.
        /// </summary>
        public List<AdProviderConfig> config;
    }

    [System.Serializable]
    public class AdFrequencyConfig
    {
        public int firstAdInterval;
        public int additionalAdInterval;
    }

    [System.Serializable]
    public class AdProviderConfig
    {
        public string platform;

        public string id;

        public int bucket;

        public string adType;

        public string country;
    }
}
