/*
 * Shows a countdown as "hh:mm" text, rounded up to whole minutes, and runs it with Timer delayed
 * calls. SetTime shows the first value and schedules one tick after the leftover seconds. Each
 * tick subtracts a minute, redraws, and schedules the next tick 60 seconds later until zero is
 * shown. Disabling the object aborts the pending call.
 */
using System;
using TMPro;
using UnityEngine;

namespace Zalvevex.Common
{
	public class StoperIndicator : MonoBehaviour
	{
		[SerializeField] protected TextMeshProUGUI _timerText;
		private Timer.Task _timerTask;
		private int _minutes;

		private void updateTimerText()
		{
			this._minutes--;
			this.setTimerText(this._minutes);
			if (this._minutes > 0)
				this._timerTask = Timer.InvokeDelayed(60, this.updateTimerText, true);
		}

		private void setTimerText(int aMinutes)
		{
			// For example, 75 minutes gives "01:15", because hours and minutes are each padded to
			// two digits.
			int hours = aMinutes / 60;
			aMinutes %= 60;
			string timeText = string.Empty;
			if (hours < 10)
			{
				timeText += "0";
			}

			timeText = timeText + System.Convert.ToString(hours) + ":";

			if (aMinutes < 10)
			{
				timeText += "0";
			}

			timeText += System.Convert.ToString(aMinutes);
			this._timerText.text = timeText;
		}

		public void SetTime(DateTime aTargetTime)
		{
			this.SetTime((int) (aTargetTime - UnbiasedTime.Instance.Now()).TotalSeconds);
		}

		public void SetTime(int aCountdownInSeconds)
		{
			// For example, 125 seconds shows "00:03". After 5 seconds it shows "00:02", and then
			// it changes once a minute.
			this._minutes = aCountdownInSeconds / 60 + 1;
			this.setTimerText(this._minutes);
			aCountdownInSeconds %= 60;

			// Aborting the earlier task keeps only one countdown chain running.
			if (this._timerTask != null)
			{
				this._timerTask.Abort();
			}

			this._timerTask = Timer.InvokeDelayed(aCountdownInSeconds, this.updateTimerText, true);
		}

		public void SetActive(bool aNewActive)
		{
			this.gameObject.SetActive(aNewActive);
		}
		
		private void OnDisable()
		{
			if (this._timerTask != null)
			{
				this._timerTask.Abort();
			}
		}
	}
}
