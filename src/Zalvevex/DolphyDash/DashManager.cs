/*
 * Runs the player's dash and head start: cooldown, dash duration, and a speed multiplier,
 * DashSpeedMod, that FixedUpdate eases toward a target. UseDash and UseHeadStart raise the target.
 * During gameplay, Update counts down duration and cooldown and fires the ready events.
 * ApplyBoosters sets up double dash and cooldown scaling at the start of a run. Death or a
 * continue sets the speed straight back to 1.
 */
using Zalvevex.Common;
using UnityEngine;
using DG.Tweening;
namespace Zalvevex.DolphyDash 
{
	public class DashManager : Manager<DashManager> 
	{
	    public static BetterEvent DashEnded = new BetterEvent(10);
        public static BetterEvent DashStarted = new BetterEvent(10);
        public static BetterEvent DashSpeedUpEnded = new BetterEvent(10);

        public static BetterEvent HeadStartUsed = new BetterEvent(10);
        public static BetterEvent HeadStartEnded = new BetterEvent(10);

        public static BetterEvent DashReady = new BetterEvent(10);
        public static BetterEvent DashAlmostReady = new BetterEvent(10);
        public static BetterEvent DashUsedInCooldown = new BetterEvent(10);

        public static BetterEvent<float> DashCooldownChanged = new BetterEvent<float>(10);

        public bool IsDashing { get; private set; }
        public bool IsDoubleDash { get; private set; }
        public bool IsHeadStart { get; private set; }
        public bool HeadStartInputLock { get; private set; }

        public float DashSpeedMod { get; private set; }

        private float _dashCurrentCooldown;
        private float _dashCooldownMaxValue;
        private float _dashDuration;
        private float _dashTargetSpeedMod;
        private Tweener _dashRefreshTween;
        public GameObject destructionEffect;
        public GameObject destructionSFXAboveWater;
        public GameObject destructionSFXBelowWater;

        private void Start()
        {
            BoostersManager.BoostersApplied.Add (ApplyBoosters);
            PlayerHealthComponent.Died.Add(PlayerDied);
            ContinueManager.ContinueCountdownStarted.Add(Continued);
            _dashCooldownMaxValue = Manager<GameConfigManager>.Instance.GameplayConfig.dashCooldown;
            DashSpeedMod = 1;
            _dashTargetSpeedMod = 1;

            // A paused tween that can be reused: after a continue, it drains the cooldown to zero
            // over 0.45 seconds. Auto-kill is off so Continued can restart it, and SetUpdate(true)
            // makes it ignore the time scale.
            _dashRefreshTween = DOTween.To(() => _dashCurrentCooldown, x => _dashCurrentCooldown = x, 0, 0.45f).OnUpdate(UpdateTween).Pause();
            _dashRefreshTween.SetAutoKill(false);
            _dashRefreshTween.SetUpdate(true);
        }
        private void Update()
        {
            if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
            {
                // When the dash time runs out, the target goes back to 1 and FixedUpdate eases the
                // speed down.
                if (_dashDuration > 0)
                {
                    _dashDuration -= Time.deltaTime;
                    if (_dashDuration <= 0)
                    {
                        DashEnded.Invoke();
                        _dashDuration = 0;
                        _dashTargetSpeedMod = 1;
                    }
                }

                if (_dashCurrentCooldown > 0)
                {
                    float lastCD = _dashCurrentCooldown;
                    _dashCurrentCooldown -= Time.deltaTime;
                    // Fires when the remaining cooldown crosses 0.45. With double dash, it also
                    // fires when the cooldown crosses 0.45 above the half mark, meaning one charge
                    // is about to return. With a maximum of 4, that second case triggers as the
                    // cooldown drops past 2.45.
                    if (lastCD > 0.45f && _dashCurrentCooldown <= 0.45f ||
                        IsDoubleDash && lastCD - 0.5f*_dashCooldownMaxValue > 0.45f && _dashCurrentCooldown - 0.5f*_dashCooldownMaxValue <= 0.45f)
                    {
                        DashAlmostReady.Invoke();
                    }
                    if (_dashCurrentCooldown < 0)
                    {
                        _dashCurrentCooldown = 0;
                        DashReady.Invoke();
                    }
                    DashCooldownChanged.Invoke(_dashCurrentCooldown/ _dashCooldownMaxValue);
                }

                // The head start ends 15 units short of the booster's effect. For example, with an
                // effect of 500 it stops once position x times distanceMultiplier exceeds 485.
                if (HeadStartInputLock && PlayerMovementComponent.Instance.positionCached.x*Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier > Booster.GetEffectOf (BoosterType.BoosterHeadStart)-15)
                {
                    EndHeadStart ();
                }

            }
        }

        private void Continued()
        {
            DashSpeedMod = 1;
            _dashTargetSpeedMod = 1;
            IsDashing = false;
            DashAlmostReady.Invoke();
            // Passing -1 keeps the tween's 0.45-second duration and only moves its start value to
            // the current cooldown.
            _dashRefreshTween.ChangeStartValue(_dashCurrentCooldown, -1);
            _dashRefreshTween.Restart();
        }

        private void UpdateTween()
        {
            DashCooldownChanged.Invoke(_dashCurrentCooldown / _dashCooldownMaxValue);
        }

        /// <summary>
        /// A Lerp factor of 5 times the fixed step closes a fixed share of the gap each step, for
        /// example 10% when the step is 0.02.
        /// </summary>
        private void FixedUpdate()
        {
            if (DashSpeedMod > _dashTargetSpeedMod)
            {
                // When slowing down, crossing below 1.1 counts as arriving. That clears IsDashing
                // and IsHeadStart, so UseDash stays blocked until then.
                float lastMod = DashSpeedMod;
                //the target is slower, we're jumping back
                DashSpeedMod = Mathf.Lerp(DashSpeedMod, _dashTargetSpeedMod, 5*Time.fixedDeltaTime);
                //we're close to the target
                if (lastMod>=1.1f && DashSpeedMod < 1.1f)
                {
                    DashSpeedUpEnded.Invoke();
                    IsHeadStart = false;
                    IsDashing = false;
                }
            }
            else
            {
                DashSpeedMod = Mathf.Lerp(DashSpeedMod, _dashTargetSpeedMod, 5 * Time.fixedDeltaTime);
            }
        }

        private void PlayerDied()
        {
            DashSpeedMod = 1;
            _dashTargetSpeedMod = 1;
            IsDashing = false;
        }

        private void EndHeadStart()
        {
            HeadStartInputLock = false;
            HeadStartEnded.Invoke();
            _dashTargetSpeedMod = 1;
        }

        private void ApplyBoosters()
        {
            IsDoubleDash = BoostersManager.IsBoosterActive (BoosterType.BoosterDoubleDash);
            // Double dash doubles the cooldown and each dash costs half, giving two charges. The
            // skin bonus cuts the cooldown by a fraction. For example, base 3 with double dash and
            // bonus 0.2 gives 2 × 3 × 0.8 = 4.8, or 2.4 per dash.
            _dashCooldownMaxValue = (IsDoubleDash ? 2 : 1) * Manager<GameConfigManager>.Instance.GameplayConfig.dashCooldown * (1-BoostersManager.GetCurrentlyAppliedValue (BoosterType.SkinBonusDashCooldown));
            _dashCurrentCooldown = 0;
            _dashDuration = 0;
            IsDashing = false;
            DashCooldownChanged.Invoke(_dashCurrentCooldown / _dashCooldownMaxValue);
            if (BoostersManager.IsBoosterActive(BoosterType.BoosterHeadStart))
            {
                UseHeadStart();
            }
        }

        public void UseHeadStart()
        {
            HeadStartUsed.Invoke();
            IsHeadStart = true;
            HeadStartInputLock = true;
            // Drives DashSpeedMod toward 20 until Update calls EndHeadStart. The input lock lasts
            // until then, or until EndHeadStartInputLock is called.
            _dashTargetSpeedMod = 20;
        }

        public void EndHeadStartInputLock()
        {
            HeadStartInputLock = false;
        }

        public bool UseDash()
        {
            // Returns false with no event while a dash is active. If no charge is available, it
            // raises DashUsedInCooldown and returns false.
            if (!IsDashing)
            {
                // Double dash is allowed while at most one charge is spent. For example, with a
                // maximum of 4.8, a cooldown of 2.4 still permits a second dash, which brings the
                // cooldown to 4.8.
                if ((IsDoubleDash && _dashCurrentCooldown <= 0.5f * _dashCooldownMaxValue) ||
                    _dashCurrentCooldown == 0)
                {
                    _dashCurrentCooldown += (IsDoubleDash ? 0.5f : 1.0f)*_dashCooldownMaxValue;
                    _dashDuration = Manager<GameConfigManager>.Instance.GameplayConfig.dashDuration;
                    // The target is the larger of the configured multiplier and dashMinSpeed
                    // divided by velocityX. For example, a min speed of 30 at velocity 10 with
                    // multiplier 2 gives a target of 3.
                    _dashTargetSpeedMod =
                        Mathf.Max(Manager<GameConfigManager>.Instance.GameplayConfig.dashMinSpeed/
                        PlayerMovementComponent.Instance.velocityX ,Manager<GameConfigManager>.Instance.GameplayConfig.dashSpeedMultiplier);
                    DashStarted.Invoke();
                    DashCooldownChanged.Invoke(_dashCurrentCooldown/ _dashCooldownMaxValue);
                    IsDashing = true;
                    return true;
                }
                DashUsedInCooldown.Invoke();
            }
            return false;
        }

	}
}
