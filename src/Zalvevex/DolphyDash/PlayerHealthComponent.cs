/*
 * Singleton holding the player's lives, death state and brief invulnerability. Lives sit in a
 * SecureInt, set from the SkinBonusArmor booster on game start and zeroed on game end; Die and the
 * continue handlers flip the dead flag around the Died event.
 */
using Zalvevex.Common;

using UnityEngine;

namespace Zalvevex.DolphyDash
{
  public class PlayerHealthComponent : Manager<PlayerHealthComponent>
  {
    [SerializeField] protected ParticleSystem _particlesLifeLostPrefab;

    private SecureInt _lifesCount;
    private bool _isImmortal;
    private bool _isDead;
    private float _immortalTime = 0.5f;

    public static BetterEvent LifeLost = new BetterEvent(10);
    public static BetterEvent Died = new BetterEvent(10);

    public bool continued { get; private set; }

    public bool IsAlive { get { return !_isDead; } }

    public int LifesCount
    {
      get { return _lifesCount; }

      // Writes before Awake creates the SecureInt are dropped; LifeLost fires only for a decrease
      // during gameplay.
      protected set
      {
        if (_lifesCount != null)
        {
          int previousLifeCount = _lifesCount.Value;
          _lifesCount.Value = value;

          if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
          {
            if (value < previousLifeCount)
            {
              LifeLost.Invoke();
            }
          }
        }
      }
    }

    public bool IsImmortal
    {
      get { return _isImmortal; }

      // Setting true schedules a clear after _immortalTime (0.5) through Timer; setting false does
      // not cancel one already scheduled.
      set
      {
        _isImmortal = value;

        if (_isImmortal)
        {
          Timer.InvokeDelayed(_immortalTime, ClearImmortal);
        }
      }
    }

    protected override void Awake()
    {
      base.Awake();

      _lifesCount = new SecureInt(0);

      GameMaster.GameStarted.Add(StartGame);
      GameMaster.GameEnded.Add(GameEnded);
      ContinueManager.ContinueCountdownStarted.Add(InitContinue);
      ContinueManager.ContinueCountdownEnded.Add(Continued);
    }

    void StartGame()
    {
      SetLifesCount();
      _isDead = false;
    }

    void GameEnded()
    {
      ClearLifes();
    }

    private void SetLifesCount()
    {
      LifesCount = (int)BoostersManager.GetCurrentlyAppliedValue(BoosterType.SkinBonusArmor);
    }

    public void Damage()
    {
    }

    public void Die()
    {
      // Outside gameplay the call has no effect.
      if (Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay)
      {
        _isDead = true;
        continued = false;

        Manager<TimeManager>.Instance.ClearSloMo();

        SoundManager.Instance.FadeOutMusic(0.4f);

        Died.Invoke();
      }
    }

    public void LoseLife()
    {
      // Decrementing through the property raises LifeLost in gameplay and grants the short
      // immortality.
      --LifesCount;
      IsImmortal = true;
      _particlesLifeLostPrefab.Play();
    }

    public void ClearLifes()
    {
      LifesCount = 0;
    }

    void ClearImmortal() => _isImmortal = false;

    private void InitContinue()
    {
      continued = true;
      _isDead = false;
      _isImmortal = true;
      // Sets the field directly, skipping the setter's 0.5 timer, and clears it with
      // MonoBehaviour.Invoke after 1.5 seconds of scaled time.
      Invoke("ClearImmortal", 1.5f);
    }

    private void Continued()
    {
      _isDead = false;
      TrailParticles.SetEnabled(true);
    }
  }
}
