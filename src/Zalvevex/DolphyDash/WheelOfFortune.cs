/*
 * Drives the fortune wheel. A drag or a button press starts a spin, the reward is picked and
 * granted up front, and two tweens turn the background and foreground layers so that the
 * foreground lands on the picked slot. Dragging rotates both layers directly and records recent
 * angle steps, and releasing averages them into a spin velocity. While the wheel rotates, slot
 * changes fire RewardChanged. When the foreground tween completes, the reward is animated and
 * announced, and one second later the buttons are re-enabled, the spinning flag is cleared and the
 * reward panel opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using DG.Tweening;
using Opencoding.CommandHandlerForUnity;
using TMPro;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zalvevex.Common;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortune : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		public static BetterEvent SpinStarted = new BetterEvent(10);
		public static BetterEvent SpinEnding = new BetterEvent(10);
		public static BetterEvent SpinEnded = new BetterEvent(10);
		public static BetterEvent RewardChanged = new BetterEvent(10);
		public static BetterEvent<Reward> RewardGained = new BetterEvent<Reward>(10);

		[SerializeField] protected AnimationCurve _rotationCurve;

		[SerializeField] protected WheelOfFortuneRewards _rewards;
		[SerializeField] private Transform _rotatingBackgroundTransform;
		[SerializeField] private Transform _rotatingForegroundTransform;
		[SerializeField] private WheelOfFortuneRewardPanel _rewardPanel;
		[SerializeField] private DisableButton[] _buttonsToDisable;
		[SerializeField] private Transform _spinCounter;

		private int _lastRewardZone;
		private int _rewardID;
		private Tweener _backgroundRotationTween;
		private Tweener _foregroundRotationTween;
		private Tween _counterShakeTween;
		private Tween _counterColorTween;
		private float _currentSpinOffset;
		private bool _isSpinning;
		private bool _isDragging;
		private bool _giveReward;
		private float _lastAngle;
		private float _rotVelocity;
		private Queue<float> _rotVelocityBuffer = new Queue<float>();
		private GrayOut _grayOut;

		public bool IsSpinningRight { get; private set; }
		public float CurrentPosition { get { return _rotatingForegroundTransform.transform.localRotation.eulerAngles.z; } }
		/// <summary>
		/// Maps the foreground angle to a slot index; with 8 rewards at 100 degrees, 100*8/360 -
		/// 0.5 = 1.72 rounds to 2.
		/// </summary>
		private int RewardZone { get { return Mathf.RoundToInt((CurrentPosition * Manager<WheelOfFortuneManager>.Instance.RewardsCount) / 360f - 0.5f) % Manager<WheelOfFortuneManager>.Instance.RewardsCount; } }

		private void Awake()
		{
			_grayOut = GetComponent<GrayOut>();

			Reward[] rewards = Manager<WheelOfFortuneManager>.Instance.GetRewardsList();
			WheelOfFortuneManager.SpinCountChanged.Add(SpinCountChanged);
			_rewards.InitRewards(rewards);

			_counterShakeTween = _spinCounter.DOShakePosition(1.0f, 10.0f, 20, 90.0f, false, true).SetAutoKill(false).Pause();
			_counterColorTween = _spinCounter.GetComponent<TextMeshProUGUI>().DOColor(Color.red, 0.5f).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).Pause();

			// Both tweens are built once with a zero end value and paused; Spin swaps in the real
			// angle and duration and restarts them.
			_backgroundRotationTween = _rotatingBackgroundTransform.DOLocalRotate(Vector3.forward * 0.0f, 7.0f, RotateMode.LocalAxisAdd).SetAutoKill(false).SetEase(_rotationCurve).Pause();
			// Only the foreground tween reports updates and completion, so slot changes and the
			// reward display both come from it.
			_foregroundRotationTween = _rotatingForegroundTransform.DOLocalRotate(Vector3.forward * 0.0f, 7.0f, RotateMode.LocalAxisAdd).OnUpdate(RotationUpdated).OnComplete(RotationEnded).SetAutoKill(false).SetEase(_rotationCurve).Pause();
		}

		private void OnEnable()
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.GetComponent<RectTransform>());
			UpdateWheelColor();
			// Snaps down to a multiple of 45 and adds 22.5, so 100 degrees becomes 112.5 and both
			// layers start between 45-degree marks.
			float rotZ = (int)(_rotatingBackgroundTransform.rotation.eulerAngles.z / 45.0f) * 45.0f + 22.5f;
			_rotatingBackgroundTransform.rotation = Quaternion.Euler(0, 0, rotZ);
			_rotatingForegroundTransform.rotation = Quaternion.Euler(0, 0, rotZ);
		}

		private void SpinCountChanged(int spins)
		{
			if (spins > 0)
			{
				_grayOut.SetGrayOut(false);
			}
		}

		private void UpdateWheelColor()
		{
			_grayOut.SetGrayOut(Manager<WheelOfFortuneManager>.Instance.SpinCount == 0);
		}

		public void SpinForward()
		{
			if (Manager<WheelOfFortuneManager>.Instance.SpinCount > 0)
			{
				// A fixed velocity of -3 counts as a rightward spin of three turns.
				Spin(-3);
			}
			else
			{
				ShakeSpinCounter();
			}
		}

		private void Spin(int velocity)
		{
			// Short-circuit evaluation means UseSpin runs only when the wheel is idle, so a press
			// mid-spin consumes nothing.
			if (!_isSpinning && Manager<WheelOfFortuneManager>.Instance.UseSpin())
			{
				SpinStarted.Invoke();
				TutorialManager.TutorialEvent.Invoke("WheelOfFortuneSpinned");
				foreach (var button in _buttonsToDisable)
				{
					button.Disable();
				}
				
				// Clamps the magnitude to 10 and keeps the sign: -14 becomes -10.
				velocity = (int)(Mathf.Min(Mathf.Abs(velocity), 10) * Mathf.Sign(velocity));
				_isSpinning = true;
				_giveReward = true;
				IsSpinningRight = velocity < 0;
				_rewardID = Manager<WheelOfFortuneManager>.Instance.GetRandomRewardId();
				Reward reward = Manager<WheelOfFortuneManager>.Instance.GetReward(_rewardID);
				// The reward is granted before the animation starts; RotationEnded only displays
				// it.
				Manager<RewardManager>.Instance.AddReward(reward, RewardOrigin.Wheel);

				// Random landing offset inside the slot, from -0.2 to 0.45 of a slot width and
				// mirrored by direction; with 8 rewards that is -9 to 20.25 degrees.
				_currentSpinOffset = Mathf.Sign(velocity) * UnityEngine.Random.Range(-0.2f, 0.45f) * 360.0f / Manager<WheelOfFortuneManager>.Instance.RewardsCount;
				float time;
				float rotationAngle;
				if (velocity < 0)
				{
					// Whole turns plus the angle from the current position to the picked slot; for
					// velocity -3, reward 2 of 8 and position 0, the result is -1080 - 67.5 =
					// -1147.5.
					rotationAngle = velocity * 360f - (_rewardID - 0.5f) * 360.0f / Manager<WheelOfFortuneManager>.Instance.RewardsCount - CurrentPosition;
				}
				else
				{
					// Positive velocities add one extra turn, so velocity 2 starts from 1080
					// before the same slot term is subtracted.
					rotationAngle = (velocity + 1) * 360f - (_rewardID - 0.5f) * 360.0f / Manager<WheelOfFortuneManager>.Instance.RewardsCount - CurrentPosition;
				}

				// Duration is rounded down to an even number of seconds: velocity 3 gives 2*(int)4
				// = 8, and velocity 10 gives 2*(int)7.5 = 14.
				time = 2 * (int)((5.0f + Mathf.Abs(velocity)) / 2.0f);

				// Passing true takes the start from the current rotation, so the added angle
				// applies from where the wheel stands now.
				_backgroundRotationTween.ChangeEndValue(Vector3.forward * (rotationAngle + _currentSpinOffset), time - 0.05f, true).Restart();
				_foregroundRotationTween.ChangeEndValue(Vector3.forward * (rotationAngle + _currentSpinOffset), time - 0.05f, true).Restart();

				// SpinEnding fires two seconds before the planned stop.
				Timer.InvokeDelayed(time - 2, EndingSpin);
			}
		}

		private void EndingSpin()
		{
			SpinEnding.Invoke();
		}

		private void RotationUpdated()
		{
			if (_lastRewardZone != RewardZone)
			{
				RewardChanged.Invoke();
				_lastRewardZone = RewardZone;
			}
		}

		private void RotationEnded()
		{
			// The flag lets the reward display run once per spin, even if completion is reported
			// again.
			if (_giveReward)
			{
				_giveReward = false;
				Reward reward = Manager<WheelOfFortuneManager>.Instance.GetReward(_rewardID);
				_rewards.AnimateReward(_rewardID);
				RewardGained.Invoke(reward);
				Timer.InvokeDelayed(1, ShowPopup);
			}
		}

		private void ShowPopup()
		{
			foreach (var button in _buttonsToDisable)
			{
				button.Enable();
			}
			
			SpinEnded.Invoke();
			// _isSpinning is cleared only here, so input stays blocked until one second after the
			// wheel stops.
			_isSpinning = false;
			_rewardPanel.Open();
			// _rewardID % 2 tells the panel whether the slot index is even or odd.
			_rewardPanel.SetReward(Manager<WheelOfFortuneManager>.Instance.GetReward(_rewardID), _rewardID % 2);
			UpdateWheelColor();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!_isSpinning)
			{
				if (Manager<WheelOfFortuneManager>.Instance.SpinCount > 0)
				{
					_isDragging = true;
					_rotVelocityBuffer.Clear();
					// Only a drag that starts while the wheel is idle with spins left is tracked.
					_lastAngle = GetAngle(eventData.position);
				}
				else
				{
					ShakeSpinCounter();
				}
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (_isDragging && !_isSpinning && Manager<WheelOfFortuneManager>.Instance.SpinCount > 0)
			{
				float newAngle = GetAngle(eventData.position);
				float angle = newAngle - _lastAngle;
				// Unwraps a jump across the ±180 seam: moving from 170 to -170 gives -340, which
				// is corrected to 20.
				if (Mathf.Abs(angle) > 180.0f)
				{
					angle -= 360.0f * Mathf.Sign(angle);
				}

				_rotVelocityBuffer.Enqueue(angle);

				// Keeps only the last 10 steps, so the release speed reflects recent motion.
				if (_rotVelocityBuffer.Count > 10)
				{
					_rotVelocityBuffer.Dequeue();
				}

				Rotate(angle);
				_lastAngle = newAngle;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			ReleaseMouse(eventData.position);
		}

		private void ReleaseMouse(Vector3 aPos)
		{
			if (_isDragging && !_isSpinning && Manager<WheelOfFortuneManager>.Instance.SpinCount > 0)
			{
				float speed = 0.0f;

				foreach (float x in _rotVelocityBuffer)
				{
					speed += x;
				}

				speed /= _rotVelocityBuffer.Count;

				// An average of at least 3 degrees per event starts a spin with velocity speed/3
				// truncated, so 10 gives 3 and a rightward drag gives a negative value.
				if (Manager<WheelOfFortuneManager>.Instance.SpinCount > 0 && Mathf.Abs(speed) >= 3)
				{
					Spin((int)(speed / 3));
				}
			}
		}

		private void ShakeSpinCounter()
		{
			_counterShakeTween.Restart();
			_counterColorTween.Restart();
		}

		private void Rotate(float angle)
		{
			// Negative angles mark a rightward spin; the indicator reads this flag.
			IsSpinningRight = angle < 0;

			_rotatingBackgroundTransform.Rotate(Vector3.forward * angle);
			_rotatingForegroundTransform.Rotate(Vector3.forward * angle);
			RotationUpdated();
		}

		private float GetAngle(Vector2 position)
		{
			position = Manager<CameraManager>.Instance.UICamera.ScreenToWorldPoint(position);

			float dX = transform.position.x - position.x;
			float dY = transform.position.y - position.y;

			// Gives 0 with the pointer straight below the centre, 90 to the right and ±180 above,
			// so angles grow counterclockwise like the wheel's z rotation.
			return 180f * Mathf.Atan2(-dX, dY) / Mathf.PI;
		}
	}
}
