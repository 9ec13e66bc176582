/*
 * Default ad-pacing values, kept whenever the remote settings lack a matching key.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class AdvertisingParameters : MonoBehaviour
    {
        public int ForSkipable = 3;
        public int ForNonSkipable = 7;
        public int MinGameProgress = 80;
        public float FirstRunBlockTimeSec = 600;
        public float NonIncentivizedAdIntervalSec = 60;
        public int NonIncentivizedAdIntervalGames = 3;
    }
}
