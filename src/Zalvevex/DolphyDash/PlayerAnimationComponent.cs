/*
 * Drives the player model's Animator from game events. Awake subscribes the handlers and
 * instantiates the equipped skin under the body transform; every Animator call goes through
 * _bodyAnimator, which is replaced with each new skin. Jump handlers turn airtime into a loop
 * count and playback speed, JumpLoopEnded counts the loops, and Died saves the speed that
 * Continued restores.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
  public class PlayerAnimationComponent : MonoBehaviour
  {
    /// <summary>
    /// Raised after every SkinPicked call with a model, even when the same model is kept.
    /// </summary>
    public static BetterEvent SkinChanged = new BetterEvent(10);

    private GameObject _model;

    private Animator _bodyAnimator;
    private Transform _bodyTransform;

    private int _currentLoops;
    private int _maxLoops;
    private float _oldSpeed;

    void Awake()
    {
      _bodyTransform = transform.Find("body");

      SkinManager.SkinPicked.Add(SkinPicked);

      PlayerHealthComponent.Died.Add(Died);
      PlayerMovementComponent.JumpStarted.Add(JumpStarted);
      PlayerMovementComponent.JumpEnded.Add(JumpEnded);
      DashManager.HeadStartUsed.Add(HeadStartUsed);
      DashManager.HeadStartEnded.Add(HeadStartEnded);
      DashManager.DashStarted.Add(DashStarted);
      DashManager.DashEnded.Add(DashEnded);
      DolphinAnimationEvents.JumpLoopEnded.Add(JumpLoopEnded);
      ContinueManager.ContinueCountdownStarted.Add(InitContinue);
      ContinueManager.ContinueCountdownEnded.Add(Continued);
      GameMaster.GameStarted.Add(GameStarted);
      GameMaster.GameEnded.Add(GameEnded);
      GameplayInput.InputLeftStarted.Add(InputGameplay);

      // Applying the equipped skin here sets _bodyAnimator before any handler uses it.
      SkinPicked(Manager<SkinManager>.Instance.CurrentlyEquippedSkin.Model);
    }

    private void InputGameplay()
    {
      // Each qualifying tap adds 0.5 to playback speed until a handler sets it back to a fixed
      // value.
      if (!Manager<DashManager>.Instance.HeadStartInputLock && PlayerMovementComponent.Instance.isSwimming && Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
      {
        AnimatorAddSpeed(0.5f);
      }
    }

    void GameStarted()
    {
      AnimatorSetBool(Consts.AnimationHashes.isSwimming, true);
      AnimatorSetSpeed(1f);
    }

    void GameEnded()
    {
      AnimatorSetBool(Consts.AnimationHashes.isHeadStart, false);
      AnimatorSetSpeed(1f);
    }

    void InitContinue()
    {
      AnimatorSetBool(Consts.AnimationHashes.isSwimming, true);
      AnimatorSetTrigger(Consts.AnimationHashes.Continued);
    }

    void Continued()
    {
      AnimatorSetSpeed(_oldSpeed);
    }

    void JumpStarted()
    {
      // Airtime of a jump that returns to its starting height: velocity 10 and gravity 20 give 1
      // second. While dashing it is skipped and DashEnded supplies the time instead.
      float totalJumpTime = 2.0f * PlayerMovementComponent.Instance.velocityY / Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration;
      if (!Manager<DashManager>.Instance.IsDashing)
      {
        SetJump(totalJumpTime);
      }
    }

    private void SetJump(float aTime)
    {
      // Jumps of 0.75 s or less keep swimming. For 1 s, _maxLoops is (int)1.0 = 1, so highJump is
      // set without loops and speed is 3.3; for 0.8 s it is 0 and speed is 3.3 / 0.8 ≈ 4.1.
      if (aTime > 0.75f)
      {
        AnimatorSetBool(Consts.AnimationHashes.isSwimming, false);
        _maxLoops = (int)(1.5 * aTime - 0.5);
        _currentLoops = 0;
        AnimatorSetBool(Consts.AnimationHashes.highJump, _maxLoops > 0);
        AnimatorSetBool(Consts.AnimationHashes.JumpingLoops, _maxLoops > 1);
        AnimatorSetSpeed(3.3f * Mathf.Max(_maxLoops, 1) / aTime);
      }
    }

    void JumpEnded()
    {
      AnimatorSetBool(Consts.AnimationHashes.highJump, false);
      AnimatorSetBool(Consts.AnimationHashes.isSwimming, true);
      AnimatorSetSpeed(1f);
    }

    void HeadStartUsed()
    {
      AnimatorSetSpeed(1f);
      AnimatorSetBool(Consts.AnimationHashes.isHeadStart, true);
      AnimatorSetTrigger(Consts.AnimationHashes.DashStarted);
    }

    void HeadStartEnded()
    {
      AnimatorSetBool(Consts.AnimationHashes.isHeadStart, false);
    }

    void DashStarted()
    {
      AnimatorSetSpeed(1f);
      AnimatorSetTrigger(Consts.AnimationHashes.DashStarted);
    }

    void DashEnded()
    {
      float yPos = PlayerMovementComponent.Instance.positionCached.y;
      float velocity = PlayerMovementComponent.Instance.velocityY;

      if (yPos > 0)
      {
        // Rise time velocity / g plus the free fall from peak height yPos + velocity² / 2g; at
        // yPos 5, velocity 0 and g 10 the fall takes sqrt(1) = 1 s.
        float fallTimeSquared = 2.0f * (velocity * velocity / (2.0f * Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration) + yPos) / Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration;
        float timeToAboveWater = Mathf.Sqrt(fallTimeSquared) + velocity / Manager<GameConfigManager>.Instance.GameplayConfig.gravitationalAcceleration;
        SetJump(timeToAboveWater);
      }
    }

    void JumpLoopEnded()
    {
      _currentLoops++;
      // With _maxLoops 3 the loop flag drops when the second loop ends.
      if (_currentLoops + 1 >= _maxLoops)
      {
        AnimatorSetBool(Consts.AnimationHashes.JumpingLoops, false);
      }
    }

    void Died()
    {
      _oldSpeed = AnimatorGetSpeed();
      AnimatorSetSpeed(1f);
      AnimatorSetTrigger(Consts.AnimationHashes.Died);
    }

    void SkinPicked(GameObject skinModel)
    {
      if (skinModel == null)
      {
        return;
      }
      // Unity names instances after the prefab plus "(Clone)", so a matching name means this skin
      // is already loaded and is kept.
      if (_model == null || _model.name != skinModel.name + "(Clone)")
      {
        if (_model != null)
        {
          Destroy(_model);
        }

        _model = Instantiate(skinModel, _bodyTransform);
        _bodyAnimator = _model.GetComponentInChildren<Animator>();
        var tr = _model.transform;
        tr.localPosition = Vector3.zero;
        tr.localRotation = Quaternion.identity;
      }

      SkinChanged.Invoke();
    }

    /// <summary>
    /// These wrappers always reach the current skin's Animator, so callers need no reference that a
    /// skin change would destroy.
    /// </summary>
    public void AnimatorSetSpeed(float value) => _bodyAnimator.speed = value;

    public void AnimatorAddSpeed(float value) => _bodyAnimator.speed += value;

    public float AnimatorGetSpeed() => _bodyAnimator.speed;

    public void AnimatorSetBool(int hash, bool value) => _bodyAnimator.SetBool(hash, value);

    public void AnimatorResetTrigger(int trigger) => _bodyAnimator.ResetTrigger(trigger);

    public void AnimatorSetTrigger(int trigger) => _bodyAnimator.SetTrigger(trigger);
  }
}
