/*
 * Keeps the wheel menu button in step with the spin state. On enable, when a free spin becomes
 * ready, when the spin count changes and after storage loads, it shows or hides the refill timer
 * and the spin count badge. With spins left, the badge pulses and the icon wheel turns; with none,
 * the badge hides and the icon pauses.
 */
using UnityEngine;
using DG.Tweening;
using Zalvevex.Common;
using TMPro;
using Timer = Zalvevex.Common.Timer;
using Zalvevex.Common.GUI;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortuneButton : MonoBehaviour
	{
		[SerializeField] private WheelOfFortuneAnimatedButton _wheelOfFortuneAnimatedButton;
		[SerializeField] protected GameObject _spinCountObject;
		[SerializeField] protected TextMeshProUGUI _spinCountText;
		[SerializeField] private GameObject _timerFrame;
		[SerializeField] private Counter _spinTimerCounter;

		private Tween _tween;

		private void Awake()
		{
			_tween = _spinCountObject.transform.DOScale(1.3f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetAutoKill(false).Pause();
			WheelOfFortuneManager.FreeSpinReady.Add(RefreshSpins);
			WheelOfFortuneManager.SpinCountChanged.Add(OnSpinCountChanged);
			PersistentStorage.Loaded.Add(RefreshSpins);
		}

		private void OnEnable()
		{
			RefreshSpins();
		}

		private void OnSpinCountChanged(int count)
		{
			RefreshSpins();
		}

		private void RefreshSpins()
		{
			// The timer shows only while the free spin stack is below full, counting down to the
			// next free spin.
			if (Manager<WheelOfFortuneManager>.Instance.GetFreeSpinsCount() ==
			    Manager<WheelOfFortuneManager>.Instance.freeSpinStackSize)
			{
				_timerFrame.SetActive(false);
			}
			else
			{
				_timerFrame.SetActive(true);
				_spinTimerCounter.Set(Manager<WheelOfFortuneManager>.Instance.NextFreeSpinTime, true);
			}

			int spinCount = Manager<WheelOfFortuneManager>.Instance.SpinCount;
			if (spinCount > 0)
			{
				_spinCountObject.SetActive(true);
				_spinCountText.SetText(spinCount.ToString());
				_wheelOfFortuneAnimatedButton.Play();
				// Restart resets the pulse to its start, so it restarts on every refresh.
				_tween.Restart();
			}
			else
			{
				_spinCountObject.SetActive(false);
				_wheelOfFortuneAnimatedButton.Pause();
			}
		}

		private void OnDisable()
		{
			// Only the badge pulse is paused here; the icon wheel keeps running until a refresh
			// pauses it.
			_tween.Pause();
		}

		private void Update()
		{
		}
	}
}
