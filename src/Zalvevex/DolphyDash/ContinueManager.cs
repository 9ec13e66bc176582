/*
 * Tracks how many continues the player used in the current game, raises the countdown events and
 * prices the next continue. The counts reset at each game start.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class ContinueManager : Manager<ContinueManager>
    {
        private int ContinueStartingPrice = 5;
        private int Multiplier = 2;

        public static BetterEvent ContinueCountdownEnded = new BetterEvent(10);
        public static BetterEvent ContinueCountdownStarted = new BetterEvent(10);

        [HideInInspector]
        public int ContinuesUsedCount;
        [HideInInspector]
        public bool ContinueAdWatched;

        private void Start()
        {
            GameMaster.GameStarted.Add(ResetContinuesCount);
        }

        private void ResetContinuesCount()
        {
            ContinuesUsedCount = 0;
            ContinueAdWatched = false;
        }

        public void AdWatched()
        {
            ContinueAdWatched = true;
        }

        public void ContinueCountdownStart()
        {
            ContinueCountdownStarted.Invoke();
        }

        public void ContinueCountdownEnd()
        {
            // The count rises when the countdown ends, so the price goes up only after that point.
            ContinuesUsedCount++;
            ContinueCountdownEnded.Invoke();
        }

        /// <summary>
        /// Starts at 5 and doubles once per continue used. For example, 0, 1 and 2 continues give
        /// prices of 5, 10 and 20.
        /// </summary>
        public int GetContinuePrice()
        {
            int price = ContinueStartingPrice;
            for (int i = 0 ; i < ContinuesUsedCount ; i++)
            {
                price *= Multiplier;
            }
            return price;
        }

    }
}
