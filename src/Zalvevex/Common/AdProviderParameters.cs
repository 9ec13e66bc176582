/*
 * Value-type settings for an ad provider: a bucket number, an enabled flag and a screen
 * orientation, with enabled defaulting to true and orientation to Auto.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public struct AdProviderParameters
    {
        public enum Orientation
        {
            Portrait,
            Landscape,
            Auto
        }

        public int bucket;
        public bool enabled;
        public Orientation orientation;

        public AdProviderParameters(int bucket, bool enabled = true, Orientation orientation = Orientation.Auto)
        {
            this.bucket = bucket;
            this.enabled = enabled;
            this.orientation = orientation;
        }

        /// <summary>
        /// Delegates to the first constructor with enabled fixed to true.
        /// </summary>
        public AdProviderParameters(int bucket, Orientation orientation = Orientation.Auto) : this(bucket, true, orientation)
        {

        }
    }
}
