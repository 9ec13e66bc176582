/*
 * Lets any caller switch every trail emitter at once: SetEnabled and SetPaused raise private
 * static events that each instance joins in Awake and leaves in OnDestroy. Trails start with
 * emission off, are enabled and played on game start, and lose emission on game end.
 */
using Zalvevex.Common;

using UnityEngine;

namespace Zalvevex.DolphyDash
{
  public class TrailParticles : Base
  {
    private ParticleSystem _particleSystem;

    private static BetterEvent Enable = new BetterEvent(10);
    private static BetterEvent Disable = new BetterEvent(10);
    private static BetterEvent Pause = new BetterEvent(10);
    private static BetterEvent Resume = new BetterEvent(10);

    override protected void Awake()
    {
      base.Awake();

      Enable.Add(EnableInternal);
      Disable.Add(DisableInternal);
      Pause.Add(PauseInternal);
      Resume.Add(ResumeInternal);

      GameMaster.GameStarted.Add(GameStarted);
      GameMaster.GameEnded.Add(DisableInternal);

      _particleSystem = GetComponent<ParticleSystem>();
      DisableInternal();
    }

    private void OnDestroy()
    {
      Pause.Remove(PauseInternal);
      Resume.Remove(ResumeInternal);
      Enable.Remove(EnableInternal);
      Disable.Remove(DisableInternal);

      GameMaster.GameStarted.Remove(GameStarted);
      GameMaster.GameEnded.Remove(DisableInternal);
    }

    /// <summary>
    /// Playing as well as enabling also undoes a pause set through SetPaused.
    /// </summary>
    private void GameStarted()
    {
      EnableInternal();
      ResumeInternal();
    }

    /// <summary>
    /// Stopping emission leaves particles already alive to finish; Pause freezes them instead.
    /// </summary>
    private void DisableInternal()
    {
      _particleSystem.enableEmission = false;
    }

    private void EnableInternal()
    {
      _particleSystem.enableEmission = true;
    }

    private void PauseInternal()
    {
      _particleSystem.Pause();
    }

    private void ResumeInternal()
    {
      // Play also resumes a paused system, which is why Resume maps to it.
      _particleSystem.Play();
    }

    public static void SetEnabled(bool enabled)
    {
      if (enabled)
      {
        Enable.Invoke();
      }
      else
      {
        Disable.Invoke();
      }
    }

    public static void SetPaused(bool newPaused)
    {
      if (newPaused)
      {
        Pause.Invoke();
      }
      else
      {
        Resume.Invoke();
      }
    }
  }
}
