/*
 * Displays the player's spin count and the countdown to the next free spin. It claims free spins
 * when the panel opens, and again whenever one comes due while the panel is active in the
 * hierarchy.
 */
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zalvevex.DolphyDash;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortunePanel : Panel
	{
		[SerializeField]
		protected TextMeshProUGUI _spinsCount;
		Counter _counter;
		Timer.Task _timerTask;

		int SpinsCount
		{
			get { return Manager<WheelOfFortuneManager>.Instance.SpinCount; }
		}
		
		public override void OnOpen()
		{
			base.OnOpen();
			TutorialManager.TutorialEvent.Invoke("WheelOfFortuneOpened");
			// Removing the handler before adding it keeps repeated opens from subscribing twice.
			WheelOfFortuneManager.FreeSpinReady.Remove(OnFreeSpinReady);
			WheelOfFortuneManager.FreeSpinReady.Add(OnFreeSpinReady);
			ClaimSpins();
		}
		
		void Awake()
		{
			_counter = GetComponentInChildren<Counter>(true);
			WheelOfFortuneManager.SpinCountChanged.Add(UpdateSpinCount);
			UpdateSpinCount(Manager<WheelOfFortuneManager>.Instance.SpinCount);
		}

		void OnDestroy()
		{
			WheelOfFortuneManager.SpinCountChanged.Remove(UpdateSpinCount);
			WheelOfFortuneManager.FreeSpinReady.Remove(OnFreeSpinReady);
		}

		void OnEnable()
		{
			UpdateSpinCount(Manager<WheelOfFortuneManager>.Instance.SpinCount);
		}

		void OnFreeSpinReady()
		{
			if (gameObject.activeInHierarchy)
			{
				ClaimSpins();
			}
		}

		void ClaimSpins()
		{
			// When no free spins are due, nothing changes and no event is raised. The explicit
			// update below still refreshes the countdown in that case.
			Manager<WheelOfFortuneManager>.Instance.ClaimFreeSpins();
			UpdateSpinCount(Manager<WheelOfFortuneManager>.Instance.SpinCount);
		}

		void UpdateSpinCount(int count)
		{
			_spinsCount.SetText(count.ToString());
			// The counter shows the time until NextFreeSpinTime, so the counter is reset after
			// every count change.
			_counter.Set(Manager<WheelOfFortuneManager>.Instance.NextFreeSpinTime, true);
		}
	}
}
