/*
 * Turns player movement into run statistics: distance from horizontal position, the highest jump
 * peak and fish collected, each published through a static event when set. StartGame resets them,
 * and a skin booster can award a bonus fish at regular distance intervals.
 */
namespace Zalvevex.DolphyDash
{
	using Common;
	using UnityEngine;

	public class PlayerScoreComponent : Manager<PlayerScoreComponent>
	{
		SecureInt _score;

		float _highestJump;

		SecureInt _fishTaken;
		bool _shouldCount;

		int _bonusCoinFreq;

		Transform transformCached;

		/// <summary>
		/// Raises ScoreChanged only when the value actually changes.
		/// </summary>
		public int Distance
		{
			get
			{
				return _score;
			}
			set
			{
				if (_score != value)
				{
					_score.Value = value;
					ScoreChanged.Invoke(_score);
				}
			}
		}
		public float HighestJump
		{
			get
			{
				return _highestJump;
			}
			set
			{
				_highestJump = value;
				HighJumpChanged.Invoke(_highestJump);
			}
		}

		public int FishTaken
		{
			get
			{
				return _fishTaken;
			}
			protected set
			{
				_fishTaken.Value = value;
				FishTakenChanged.Invoke(_fishTaken);
			}
		}

		public static BetterEvent<int> ScoreChanged = new BetterEvent<int>(10);
		public static BetterEvent FishPickedUp = new BetterEvent(10);

		public static BetterEvent<int> FishTakenChanged = new BetterEvent<int>(10);
		public static BetterEvent<float> HighJumpChanged = new BetterEvent<float>(10);

		protected override void Awake()
		{
			base.Awake();

			_score = new SecureInt();

			_fishTaken = new SecureInt();

			transformCached = this.GetComponent<Transform>();

			GameMaster.GameStateChanged.Add(delegate (eGameState state)
			{
				_shouldCount = state == eGameState.eGameState_Gameplay;
			});
			GameMaster.GameStarted.Add(StartGame);

			PlayerMovementComponent.PositionChanged.Add(PositionChanged);
			PlayerMovementComponent.JumpPeak.Add(JumpPeak);

			BoostersManager.BoostersApplied.Add(ApplyBoosters);
		}

		void ApplyBoosters()
		{
			if (BoostersManager.IsBoosterActive(BoosterType.SkinBonusCoinDropChance))
			{
				// Interval in distance units: a booster value of 5 gives a bonus every 20 units.
				_bonusCoinFreq = (int) (100.0f / BoostersManager.GetCurrentlyAppliedValue(BoosterType.SkinBonusCoinDropChance));
			}
			else
			{
				_bonusCoinFreq = 0;
			}
		}

		void JumpPeak(float peakHeight)
		{
			if (peakHeight > HighestJump)
			{
				HighestJump = peakHeight;
			}
		}

		void PositionChanged(Vector3 position)
		{
			var newDistance = (int)(position.x * Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier);

			if (newDistance != Distance)
			{
				Distance = newDistance;

				// Checked only when the truncated distance changes, so the bonus fires when that
				// distance lands exactly on a multiple of the interval.
				if (_bonusCoinFreq != 0 && newDistance > 0 && newDistance % _bonusCoinFreq == 0)
				{
					// Maps the player's screen position onto the UI camera so the coin animation
					// starts where the player appears.
					var fishPosition = Manager<CameraManager>.Instance.UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(transformCached.position));
					CurrencyAnimation.Instance.CurrencyAdded(1, fishPosition, AnalyticsManager.CurrencyType.Soft, 1, true);
					CollectFish();
				}
			}
		}

		void StartGame()
		{
			// The field is set directly, so HighJumpChanged is not raised on reset, unlike
			// FishTaken.
			_highestJump = 0;
			Distance = 0;
			FishTaken = 0;
		}

		public void CollectFish()
		{
			// Truncated to an int: a multiplier of 1 gives 2 fish, and 0.5 gives 1.
			var fishCount = (int)(1 * (1f + BoostersManager.GetCurrentlyAppliedValue(BoosterType.CoinMultiplier)));
			FishTaken += fishCount;
			FishPickedUp.Invoke();
			Manager<CurrencyManager>.Instance.AddSoftCurrency(fishCount);
		}
	}
}
