/*
 * Turns emission of this object's particle systems on when a gold rush starts and off when it, or
 * the game, ends.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
  public class GoldRushParticles : MonoBehaviour
  {
    private ParticleSystem[] particleSystems;

    void Start()
    {
      particleSystems = GetComponentsInChildren<ParticleSystem>();

      GoldRushManager.GoldRushStarted.Add(GoldRushStarted);
      GoldRushManager.GoldRushEnded.Add(GoldRushEnded);

      GameMaster.GameEnded.Add(GoldRushEnded);
    }

    void GoldRushStarted()
    {
      for (int i = 0; i < particleSystems.Length; i++)
      {
        // The emission module is a struct handle, but setting enabled on the copy still writes to
        // the particle system.
        var em = particleSystems[i].emission;
        em.enabled = true;
      }
    }

    void GoldRushEnded()
    {
      for (int i = 0; i < particleSystems.Length; i++)
      {
        var em = particleSystems[i].emission;
        em.enabled = false;
      }
    }
  }
}
