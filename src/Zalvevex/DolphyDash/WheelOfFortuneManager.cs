/*
 * Keeps a saved count of wheel spins and a time-based stock of free spins, and picks weighted
 * rewards from the game config. Free spins build up at one per _freeSpinDelay seconds after
 * LastFreeSpinTime, up to freeSpinStackSize. ClaimFreeSpins turns them into spins and moves that
 * time forward. One pending timer task raises FreeSpinReady when each free spin comes due, and
 * static events tell listeners about changes to the spin count and about claims.
 */
using System;
using Opencoding.CommandHandlerSystem;
using Zalvevex;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortuneManager : Manager<WheelOfFortuneManager>
	{
		public static BetterEvent<int> SpinCountChanged = new BetterEvent<int>(10);
		public static BetterEvent FreeSpinReady = new BetterEvent(10);
		public static BetterEvent<int> FreeSpinsClaimed = new BetterEvent<int>(10);
		const string SPIN_COUNT = "wheelOfFortune.SpinCount";
		const string LAST_FREE_SPIN_TIME = "wheelOfFortune.LastFreeSpinTime";

		int _spinCount;

		Timer.Task _timerTask;

		[SerializeField]
		protected int _freeSpinDelay = 120;
		public int freeSpinStackSize = 3;
		public System.DateTime LastFreeSpinTime { get; private set; }
		/// <summary>
		/// Time when the next free spin beyond those already waiting arrives. For example, with a
		/// delay of 120 and one spin waiting, this is LastFreeSpinTime plus 240 seconds.
		/// </summary>
		public System.DateTime NextFreeSpinTime { get { return LastFreeSpinTime.AddSeconds(_freeSpinDelay * (1 + GetFreeSpinsCount())); } }
		public int RewardsCount { get; private set; }
		public int SpinCount
		{
			get { return _spinCount; }
			// Every assignment saves the value and raises SpinCountChanged, so listeners and
			// storage stay in step.
			private set
			{
				_spinCount = value;
				PersistentStorage.SetInt(SPIN_COUNT, SpinCount);
				SpinCountChanged.Invoke(_spinCount);
			}
		}

		WOFRewardData[] rewardsData;
		protected override void Initialize()
		{
			rewardsData = Manager<GameConfigManager>.Instance.WheelOfFortuneConfig.rewardsData;
			RewardsCount = rewardsData.Length;
			// Load is also hooked to PersistentStorage.Loaded, so a later reload of storage
			// replaces the in-memory count.
			Load();
			PersistentStorage.Loaded.Add(Load);
			// On first run there is no saved time, so the free-spin clock starts now. The value is
			// written back at once, so the starting point survives a restart.
			LastFreeSpinTime = PersistentStorage.GetDate(LAST_FREE_SPIN_TIME, UnbiasedTime.Instance.Now());
			PersistentStorage.SetDate(LAST_FREE_SPIN_TIME, LastFreeSpinTime);
			TutorialManager.TutorialEvent.Add(OnTutorialEvent);
			if (IsFreeSpinReady())
			{
				NextSpinReady();
			}
			else
			{
				ScheduleNextFreeSpin();
			}
			CommandHandlers.RegisterCommandHandlers(typeof(WheelOfFortuneManager));
			base.Initialize();
		}

		void Load()
		{
			// Writes the backing field directly, so reloading neither saves again nor raises
			// SpinCountChanged.
			_spinCount = PersistentStorage.GetInt(SPIN_COUNT, 0);
		}

		public bool IsFreeSpinReady()
		{
			System.DateTime time = UnbiasedTime.Instance.Now();
			return time >= LastFreeSpinTime.AddSeconds(_freeSpinDelay);
		}

		/// <summary>
		/// Checks the largest count first and returns the highest i (up to freeSpinStackSize) whose
		/// i*_freeSpinDelay seconds have passed since LastFreeSpinTime.
		/// </summary>
		public int GetFreeSpinsCount()
		{	
			System.DateTime time = UnbiasedTime.Instance.Now();
			for (int i = freeSpinStackSize; i > 0; i--)
			{
				if (time >= LastFreeSpinTime.AddSeconds(i * _freeSpinDelay)) return i;
			}
			return 0;
		}

		public void ClaimFreeSpins()
		{
			System.DateTime time = UnbiasedTime.Instance.Now();
			// Clamps LastFreeSpinTime to no earlier than a full stack ago, so time beyond the cap
			// earns nothing. With delay 120 and stack 3, a time 400s ago becomes 360s ago, which
			// yields 3 spins and moves the time to now.
			var modifiedLastTime = time.AddSeconds(-freeSpinStackSize * _freeSpinDelay);
			LastFreeSpinTime = LastFreeSpinTime > modifiedLastTime ? LastFreeSpinTime : modifiedLastTime;
			int freeSpinCount = GetFreeSpinsCount();
			if (freeSpinCount > 0)
			{
				AddSpin(freeSpinCount);
				// Advancing by whole intervals keeps any partial progress. For example, a time
				// 250s ago claims 2 spins and becomes 10s ago, so the next spin comes in 110s.
				LastFreeSpinTime = LastFreeSpinTime.AddSeconds(freeSpinCount * _freeSpinDelay);
				PersistentStorage.SetDate(LAST_FREE_SPIN_TIME, LastFreeSpinTime);
				ScheduleNextFreeSpin();
				FreeSpinsClaimed.Invoke(freeSpinCount);
			}
		}

		void ScheduleNextFreeSpin()
		{
			System.DateTime time = UnbiasedTime.Instance.Now();
			// Only one timer may be pending, so any earlier task is aborted before a new one is
			// scheduled.
			if (_timerTask != null) _timerTask.Abort();
			float delay = (float)(LastFreeSpinTime - time).TotalSeconds;
			// Steps forward in whole intervals until the delay is no longer negative. For example,
			// -10 becomes 110 when the delay is 120.
			while (delay < 0)
			{
				delay += _freeSpinDelay;
			}
			_timerTask = Timer.InvokeDelayed(delay, NextSpinReady, true);
			Manager<NotificationManager>.Instance.RegisterNotification(time.AddSeconds(delay), "FreeSpin");
		}

		void NextSpinReady()
		{
			FreeSpinReady.Invoke();
			// Stops rescheduling once the stack is full; ClaimFreeSpins starts the timer again.
			if (GetFreeSpinsCount() < freeSpinStackSize)
				ScheduleNextFreeSpin();
		}
		
		public void AddSpin(int count = 1)
		{
			SpinCount += count;
		}

		public bool UseSpin()
		{
			if (SpinCount > 0)
			{
				SpinCount--;
				return true;
			}
			return false;
		}

		[CommandHandler]
		public static void AddSpins(int count)
		{
			Manager<WheelOfFortuneManager>.Instance.SpinCount += count;
		}

		/// <summary>
		/// Weighted pick. With weights 5, 3 and 2, max is 10, and a draw of 6 drops below zero at
		/// index 1. An empty list or all-zero weights reaches the throw.
		/// </summary>
		public int GetRandomRewardId()
		{
			int max = 0;
			for (int i = 0; i < rewardsData.Length; i++)
			{
				max += rewardsData[i].weight;
			}
			int randomNumber = UnityEngine.Random.Range(0, max);
			for (int i = 0; i < rewardsData.Length; i++)
			{
				randomNumber -= rewardsData[i].weight;
				if (randomNumber < 0)
				{
					return i;
				}
			}
			throw new IndexOutOfRangeException();
		}

		public Reward GetReward(int id)
		{
			return rewardsData[id].reward;
		}

		public Reward[] GetRewardsList()
		{
			// Reads the config again here instead of using the cached rewardsData field.
			WOFRewardData[] rewardsData = Manager<GameConfigManager>.Instance.WheelOfFortuneConfig.rewardsData;
			Reward[] resultData = new Reward[rewardsData.Length];
			for (int i = 0; i < rewardsData.Length; i++)
			{
				resultData[i] = rewardsData[i].reward;
			}
			return resultData;
		}

		void OnTutorialEvent(string eventName)
		{
			if (eventName.Equals("AddFreeSpin"))
			{
				// The tutorial's free spin is granted only when the player has none.
				if (SpinCount < 1)
					AddSpin(1);
			}
		}
	}
}
