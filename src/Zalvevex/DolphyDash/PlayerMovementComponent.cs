/*
 * Moves the player each frame and owns its vertical physics. Horizontal speed grows as a
 * logarithmic function of distance travelled, while vertical speed comes from queued jump force
 * and buoyancy under water and from gravity in the air. Input handlers only queue force or set a
 * hold flag; Update integrates velocity, moves the transform and raises PositionChanged and
 * JumpPeak for other components. SetSwimming, called from outside as the player crosses the
 * surface, switches modes, spawns splash effects and snaps jump height to a grid. The static
 * Instance and events are shared with other components.
 */
namespace Zalvevex.DolphyDash
{
	using Common;
	using DG.Tweening;
	using UnityEngine;

	public class PlayerMovementComponent : Base
	{
		public static PlayerMovementComponent Instance;

		Transform _bodyTransform;

		[SerializeField]
		protected GameObject _particlesJumpInPrefab;
		[SerializeField]
		protected GameObject _particlesJumpOutPrefab;
		[SerializeField]
		protected GameObject _jumpOutSFX;
		[SerializeField]
		protected GameObject[] _splashSFX;
		protected ParticleSystem _dashParticles;
		protected ParticleSystem _dashParticles2;

		PlayerAnimationComponent _playerAnimationComponent;

		float _logOffsetY;
		float _logOffsetX;
		float _logMultiply;

		/// <summary>
		/// Shared rotation for every spawned splash and particle effect: forward axis pointing up,
		/// up axis pointing back.
		/// </summary>
		Quaternion quaternionUB = Quaternion.LookRotation (Vector3.up, Vector3.back);

		bool _isSwimmingUp;
		float _jumpingForce;
		/// <summary>
		/// Downward speed limit that eases the player into the target depth; it builds up in Update
		/// and resets to zero at each jump peak.
		/// </summary>
		float _fallingVelocity;

		[HideInInspector]
		public Vector3 positionCached;

		/// <summary>
		/// Drift applied to the body during the continue countdown, set in Die.
		/// </summary>
		Vector3 _deadVelocity;

		public float currentAcceleration { get; private set; }
		public float velocityX { get; private set; }
		public float velocityY { get; private set; }
		public bool isSwimming { get; private set; }

		/// <summary>
		/// Distance covered while acceleration was paused; GetAcceleration subtracts it so paused
		/// stretches do not raise speed.
		/// </summary>
		float _accelerationOffset;
		float _accelerationPausePoint;
		bool _isAccelerationPaused;

		public static BetterEvent JumpStarted = new BetterEvent(10);
		public static BetterEvent<float> JumpPeak = new BetterEvent<float>(10);
		public static BetterEvent JumpEnded = new BetterEvent(10);
		public static BetterEvent<Vector3> PositionChanged = new BetterEvent<Vector3>(10);

		public float RotationZ { get { return _bodyTransform.eulerAngles.z; } }

		protected override void Awake()
		{
			base.Awake();
			InitLogarithmicAccelerationParameters();

			Instance = this;
			_bodyTransform = transform.Find("body");
			velocityX = Manager<GameConfigManager>.Instance.GameplayConfig.startingVelocityX;
			_playerAnimationComponent = this.GetComponent<PlayerAnimationComponent>();

			// Tap and hold handlers both listen to the same input, and isHoldInput decides which
			// one acts.
			GameplayInput.InputLeftStarted.Add(InputGameplay);
			GameplayInput.InputLeftStarted.Add(this.InputGameplayStarted);
			GameplayInput.InputLeftEnded.Add(this.InputGameplayEnded);
			GameplayInput.InputRightStarted.Add(this.InputDash);
			GameMaster.GameEnded.Add(StartIdle);
			GameMaster.GameStateChanged.Add(delegate(eGameState state)
				{
					if (state == eGameState.eGameState_BoosterScreen)
					{
						StartGame();
					}
				});
			ContinueManager.ContinueCountdownStarted.Add(InitContinue);
			PlayerHealthComponent.Died.Add(Die);
			TutorialManager.TutorialEvent.Add(TutorialEvent);
			PausePanel.GamePaused.Add(InputGameplayEnded);
			StartGame();
		}

		void InitLogarithmicAccelerationParameters()
		{
			// With f = accelerationFlatness the curve is 1 + (ln(d + e^f - 1) - f) * m, which is
			// exactly 1 at d = 0. The multiplier m makes it reach estimatedAcceleration at
			// estimatedDistance: f = 1, distance 1000 and target 2 give m = 1 / (ln(1001.72) - 1),
			// about 0.169.
			_logOffsetY = Manager<GameConfigManager>.Instance.GameplayConfig.accelerationFlatness;
			_logOffsetX = Mathf.Pow(2.7182817f, _logOffsetY) - 1;

			_logMultiply = (Manager<GameConfigManager>.Instance.GameplayConfig.estimatedAcceleration - 1)
				/ (Mathf.Log(Manager<GameConfigManager>.Instance.GameplayConfig.estimatedDistance + _logOffsetX) - _logOffsetY);
		}

		public void StartIdle()
		{
			currentAcceleration = 1f;
			isSwimming = true;
			_bodyTransform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		}

		public void StartGame()
		{
			ResetPosition();

			_jumpingForce = 0f;
			_isSwimmingUp = false;
			_accelerationOffset = 0f;
			isSwimming = true;

			velocityX = Manager<GameConfigManager>.Instance.GameplayConfig.startingVelocityX;
			velocityY = 0f;
			_fallingVelocity = -2f;
			currentAcceleration = 1f;
		}

		void ResetPosition()
		{
			_bodyTransform.localPosition = Vector3.zero;
			gameObject.SetActive(false);
			positionCached = new Vector3(0f, -4f);
			// Listeners get the start position (0, -4) through PositionChanged before the
			// transform itself is moved there.
			PositionChanged.Invoke(positionCached);
			transformCached.localPosition = positionCached;
			gameObject.SetActive(true);
		}

		public void SetSplashing(bool splashing)
		{
		}

		public void SetSwimming(bool swimming)
		{
			// Acts only on a real change, so repeated calls in the same state spawn no extra
			// effects.
			if (swimming != isSwimming)
			{
				isSwimming = swimming;

				var position = positionCached;
	            var waveOffset1 = new Vector4(1, 0, 2, 1);
	            var waveOffset2 = new Vector4(0, 1, 1, 2);
				// Puts the effect height on a sum of four sine waves built from WaterManager's
				// lengths, speeds and strengths at the player's x and z.
				var result = Vector4.Scale(position.x * waveOffset1 + position.z * waveOffset2, WaterManager.wavesLength) + WaterManager.WaterTime * WaterManager.wavesSpeed;
				position.y = Vector4.Dot(new Vector4(Mathf.Sin(result.x), Mathf.Sin(result.y), Mathf.Sin(result.z), Mathf.Sin(result.w)), WaterManager.wavesStrength) * 0.25f;

				if (isSwimming)
				{
					JumpEnded.Invoke();

					var particles = ObjectPoolManager.CreatePooled(_particlesJumpInPrefab, position, quaternionUB);
					// Effect size follows impact speed: velocityY = -5 gives 1.0, while -10 would
					// give 2 and is clamped to 1.5.
					float newScale = Mathf.Clamp(Mathf.Abs(velocityY) * 0.2f, 0.25f, 1.5f);
					Manager<DelfinekComponentCache>.Instance.TransformCache.Get(particles).localScale = new Vector3(newScale, newScale, newScale);
					Manager<DelfinekComponentCache>.Instance.ParticleScalledBurstCache.Get(particles).ScaleBurst(newScale);
					ObjectPoolManager.DestroyPooled(particles, 3f);

					// The sound also follows speed: |velocityY| / 2.4 truncated, so -5 picks index
					// 2, capped at the last entry.
					ObjectPoolManager.DestroyPooled(
						ObjectPoolManager.CreatePooled(
							_splashSFX[Mathf.Min((int)Mathf.Abs(velocityY / 2.4f), _splashSFX.Length - 1)],
							position,
							quaternionUB),
						2f);
				}
				else
				{
					// Predicts the peak as v² / (2g) + y, scales it to distance units, caps it at
					// maxJumpHeight and rounds it to the nearest grid step. With g = 10, y = 0,
					// multiplier 1 and grid 5, v = 11 predicts 6.05, which rounds to 5.
					var height = Mathf.RoundToInt(
						Mathf.Min(
							Manager<GameConfigManager>.Instance.GameplayConfig.maxJumpHeight,
							(
								velocityY * velocityY / (2 * Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration)
								+ positionCached.y
							)
							* Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier
						)
						/ Manager<GameConfigManager>.Instance.GameplayConfig.jumpDiscretizationGrid
					)
					* Manager<GameConfigManager>.Instance.GameplayConfig.jumpDiscretizationGrid;

					if (height >= Manager<GameConfigManager>.Instance.GameplayConfig.jumpDiscretizationGrid)
					{
						// Solves the same formula backwards for the launch speed that reaches the
						// rounded height exactly: height 5 above gives v² = 100, so v becomes 10.
						// Jumps predicted below one grid step keep their speed, and the positive
						// check skips the square root when y is already above the target.
						var velocitySquared = (height / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier - positionCached.y) * 2 * Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration;
						if (velocitySquared > 0)
						{
							velocityY = Mathf.Sqrt(velocitySquared);
						}
					}

					JumpStarted.Invoke();

					if (Mathf.Abs(velocityY) > 2.8f)
					{
						ObjectPoolManager.DestroyPooled(
							ObjectPoolManager.CreatePooled(
								_jumpOutSFX,
								positionCached,
								quaternionUB),
							3f);
					}

					SetSplashing(false);

					var particles = ObjectPoolManager.CreatePooled(_particlesJumpOutPrefab, position, quaternionUB);
					float newScale = Mathf.Clamp(Mathf.Abs(velocityY) * 0.2f, 0.25f, 1.5f);
					Manager<DelfinekComponentCache>.Instance.TransformCache.Get(particles).localScale = new Vector3(newScale, newScale, newScale);
					Manager<DelfinekComponentCache>.Instance.ParticleScalledBurstCache.Get(particles).ScaleBurst(newScale);
					ObjectPoolManager.DestroyPooled(particles, 3f);
				}
			}
		}

		/// <summary>
		/// Tap mode: each tap while swimming during gameplay adds jumpingPower to the queued force,
		/// so quick taps stack.
		/// </summary>
		void InputGameplay()
		{
			if (!Manager<GameConfigManager>.Instance.GameplayConfig.isHoldInput
				&& !Manager<DashManager>.Instance.HeadStartInputLock
				&& isSwimming
				&& Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
			{
				_jumpingForce += Manager<GameConfigManager>.Instance.GameplayConfig.jumpingPower;
			}
		}

		void InputGameplayStarted()
		{
			if (Manager<GameConfigManager>.Instance.GameplayConfig.isHoldInput
				&& !Manager<DashManager>.Instance.HeadStartInputLock)
			{
				_isSwimmingUp = true;
			}
		}

		void InputGameplayEnded()
		{
			if (Manager<GameConfigManager>.Instance.GameplayConfig.isHoldInput
				&& !Manager<DashManager>.Instance.HeadStartInputLock)
			{
				_isSwimmingUp = false;
			}
		}

		void InputDash()
		{
			// UseDash is called once the lock and alive checks pass, before the swimming and speed
			// checks, so the call happens even when the dive is then skipped.
			if (!Manager<DashManager>.Instance.HeadStartInputLock
				&& Manager<PlayerHealthComponent>.Instance.IsAlive
				&& Manager<DashManager>.Instance.UseDash() && !isSwimming && velocityY > -3)
			{
				// The dive sets a fixed downward speed of -3 and turns the body at once instead of
				// waiting for the gradual turn in Update; it only applies when the player is
				// falling slower than that.
				velocityY = -3;
				_bodyTransform.localRotation =
					Quaternion.LookRotation(
						Vector3.forward,
						Vector3.Cross(new Vector3(velocityX * Manager<GoldRushManager>.Instance.GoldRushSpeedMultiplier, velocityY, 0), Vector3.back)
						);
			}
		}

		public void Update()
		{
			float deltaTime = Time.deltaTime;

			if(isSwimming && Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay && _isSwimmingUp)
			{
				// Hold mode keeps pulling the queued force toward 9, at a rate of 20 per second.
				_jumpingForce = Mathf.Lerp(_jumpingForce, 9f, 20 * deltaTime);
			}

			// velocityX is recomputed from scaled distance every frame rather than integrated.
			currentAcceleration = GetAcceleration(positionCached.x * Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier);
			velocityX = currentAcceleration * Manager<GameConfigManager>.Instance.GameplayConfig.startingVelocityX;
			if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
			{
				// Direction is read before this frame's velocity change, so a switch from rising
				// to not rising marks the peak below. While HeadStartInputLock is set, vertical
				// speed is frozen and no peak is reported.
				var isGoingUp = false;
				if(!Manager<DashManager>.Instance.HeadStartInputLock)
				{
					isGoingUp = velocityY > 0;

					if (isSwimming)
					{
						// Moves a fraction 7·dt of the queued force into velocity: at dt = 0.02 a
						// force of 10 adds 1.4 and leaves 8.6, so a tap becomes a short, smooth
						// push. Lerp clamps the fraction at 1 on long frames.
						float jv = Mathf.Lerp(0f, _jumpingForce, 7 * deltaTime);
						velocityY += jv;
						if(_jumpingForce > 0)
						{
							_jumpingForce -= jv;
							if(_jumpingForce < 0)
							{
								_jumpingForce = 0f;
							}
						}

						// height is positive above the target swimming depth, where underwater
						// gravity, weakened by DashSpeedMod, pulls the player back down.
						var height = positionCached.y + Manager<GameConfigManager>.Instance.GameplayConfig.targetSwimmingDepth;
						if(height > 0)
						{
							velocityY -= Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAccelerationUnderWater * deltaTime / Manager<DashManager>.Instance.DashSpeedMod;
						}

						// Near the target depth, downward speed is limited by a floor that shrinks
						// to zero at the depth: smoothing distance 2, height 1 and
						// _fallingVelocity -4 give a floor of -2. Below the depth the clamped lerp
						// gives 0, so the player cannot sink further.
						if(height < Manager<GameConfigManager>.Instance.GameplayConfig.fallingSmothingDistance)
						{
							_fallingVelocity -= Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAccelerationUnderWater * deltaTime;
							velocityY = Mathf.Max(velocityY, Mathf.Lerp(0, _fallingVelocity, height / Manager<GameConfigManager>.Instance.GameplayConfig.fallingSmothingDistance));
						}
						else
						{
							// Outside the zone the limit tracks the current speed, so smoothing
							// starts from the real speed on entry.
							_fallingVelocity = velocityY;
						}

						_playerAnimationComponent.AnimatorSetSpeed(Mathf.Lerp(_playerAnimationComponent.AnimatorGetSpeed(), 1, deltaTime));
					}
					else
					{
						velocityY -= Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration * deltaTime / Manager<DashManager>.Instance.DashSpeedMod;
					}
				}

				// Peak height is reported in scaled, rounded units, and the sink limit restarts
				// from zero for the descent.
				if (isGoingUp && velocityY <= 0)
				{
					_fallingVelocity = 0;
					JumpPeak.Invoke(Mathf.Round(positionCached.y * Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier));
				}

				if (isSwimming && velocityY < -Manager<GameConfigManager>.Instance.GameplayConfig.maxFallingSpeed)
				{
					velocityY = Mathf.Lerp(velocityY, -Manager<GameConfigManager>.Instance.GameplayConfig.maxFallingSpeed, 3f * deltaTime);
				}

				Vector3 velocity;
				// During a head start, DashSpeedMod speeds up only horizontal motion; otherwise it
				// scales both axes.
				if (Manager<DashManager>.Instance.IsHeadStart)
				{
					velocity = new Vector3(velocityX * Manager<GoldRushManager>.Instance.GoldRushSpeedMultiplier * Manager<DashManager>.Instance.DashSpeedMod, velocityY, 0);
				}
				else
				{
					velocity = new Vector3(velocityX * Manager<GoldRushManager>.Instance.GoldRushSpeedMultiplier, velocityY, 0) * Manager<DashManager>.Instance.DashSpeedMod;
				}
				// Starts from the transform's current position, so moves made elsewhere, such as
				// in InitContinue, carry into this frame.
				positionCached = transformCached.position;
				positionCached += velocity * deltaTime;
				transformCached.localPosition = positionCached;
				PositionChanged.Invoke(positionCached);

				// Cross(v, back) equals (-vy, vx, 0), an up axis perpendicular to the motion, so
				// the body turns to face along its path at up to 360 degrees per second.
				_bodyTransform.localRotation = Quaternion.RotateTowards(_bodyTransform.localRotation, Quaternion.LookRotation(Vector3.forward, Vector3.Cross(velocity, Vector3.back)), 360 * deltaTime);
			}
			else if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Continue && !Manager<PlayerHealthComponent>.Instance.continued)
			{
				// Until the player has continued, only the body drifts, while the root stays in
				// place.
				_bodyTransform.localPosition += _deadVelocity * deltaTime;
			}
		}

		void TutorialEvent(string arg)
		{
			switch (arg)
			{
				case "EnableAcceleration":
					ResumeAcceleration();
					break;
				case "DisableAcceleration":
					PauseAcceleration();
					break;
			}
		}

		void PauseAcceleration()
		{
			// Resuming first folds any open pause into the offset, so a second pause does not lose
			// distance.
			ResumeAcceleration();
			_isAccelerationPaused = true;
			_accelerationPausePoint = positionCached.x * Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier;
		}

		void ResumeAcceleration()
		{
			if (_isAccelerationPaused)
			{
				_isAccelerationPaused = false;
				// Adds the distance covered while paused: paused at 100 and resumed at 150 adds
				// 50, so position 160 then counts as 110.
				_accelerationOffset += positionCached.x * Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier - _accelerationPausePoint;
			}
		}

		public float GetAcceleration(float distanceX)
		{
			if (!_isAccelerationPaused)
			{
				distanceX -= _accelerationOffset;
			}
			else
			{
				// While paused, the curve input stays fixed at the pause point.
				distanceX = _accelerationPausePoint - _accelerationOffset;
			}
			// Distances at or below zero give no increase over the base of 1.
			var outValue = distanceX > 0 ? (Mathf.Log(distanceX + _logOffsetX) - _logOffsetY) * _logMultiply : 0;

			if (BoostersManager.IsBoosterActive(BoosterType.SkinBonusSlowDown))
			{
				// A slow-down booster value of 0.2 keeps 80% of the increase.
				outValue *= 1.0f - BoostersManager.GetCurrentlyAppliedValue(BoosterType.SkinBonusSlowDown);
			}

			return 1f + outValue;
		}

		public void Die()
		{
			if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
			{
				_isSwimmingUp = false;
				// Drift toward the camera plus three units to the right, scaled by 0.7.
				_deadVelocity = 0.7f * (Camera.main.transform.position - positionCached + (Vector3.right * 3));
				Manager<TimeManager>.Instance.ClearSloMo();

				Manager<SoundManager>.Instance.FadeOutMusic(0.4f);
			}
		}

		void InitContinue()
		{
			velocityY = 0;
			_jumpingForce = 0;
			// Resumes at the target swimming depth with no vertical speed or queued force.
			positionCached.y = -Manager<GameConfigManager>.Instance.GameplayConfig.targetSwimmingDepth;
			transformCached.position = positionCached;
			_bodyTransform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			// The body starts behind the root by 2.5 times the horizontal speed and slides back
			// over 2.5 seconds; SetUpdate(true) lets the tween run independently of
			// Time.timeScale.
			_bodyTransform.localPosition = Vector3.left * velocityX * 2.5f;
			_bodyTransform.DOLocalMove(Vector3.zero, 2.5f, false).SetAutoKill(true).SetUpdate(true).Play();
			isSwimming = true;
		}
	}
}
