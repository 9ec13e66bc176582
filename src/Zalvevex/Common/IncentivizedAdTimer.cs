/*
 * Runs a cancellable delayed call: RunTimer aborts any pending task before scheduling a new one,
 * so each run replaces the last, and Callback forwards to the action given at construction.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class IncentivizedAdTimer
    {
        private Timer.Task _timerTask;
        private System.Action _externalCallback;

        public IncentivizedAdTimer(System.Action callback)
        {
            _externalCallback = callback;
        }

        public void RunTimer(float delay)
        {
            StopTimer();
            _timerTask = Timer.InvokeDelayed(delay, Callback, true);
        }

        public void StopTimer()
        {
            if (_timerTask != null) _timerTask.Abort();
        }

        private void Callback()
        {
            // Nothing checks for null here, so the constructor's callback must be non-null.
            _externalCallback();
        }
    }
}
