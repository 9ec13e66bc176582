/*
 * Scales the burst counts of every particle system on this object and its children. Awake copies
 * each system's bursts once, and ScaleBurst always multiplies those stored originals, so repeated
 * calls with different factors do not compound.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleScalledBurst : MonoBehaviour
{
  List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
  List<ParticleSystem.Burst[]> _bursts = new List<ParticleSystem.Burst[]>();


  void Awake()
  {
    _particleSystems.AddRange(GetComponentsInChildren<ParticleSystem>());
    _particleSystems.Add(GetComponent<ParticleSystem>());

    for (int i = 0; i < _particleSystems.Count; i++)
    {
      ParticleSystem p = _particleSystems[i];
      ParticleSystem.Burst[] b = new ParticleSystem.Burst[p.emission.burstCount];
      p.emission.GetBursts(b);
      _bursts.Add(b);
    }
  }

  public void ScaleBurst(float scale)
  {
    for (int i = 0; i < _particleSystems.Count; i++)
    {
      ParticleSystem.Burst[] nBursts = new ParticleSystem.Burst[_bursts[i].Length];
      for (int j = 0; j < _bursts[i].Length; j++)
      {
        nBursts[j] = _bursts[i][j];
        // The product is truncated by the short cast: scale 1.5 on a minCount of 3 gives 4.5,
        // which is stored as 4.
        nBursts[j].minCount = (short)(scale * _bursts[i][j].minCount);
        nBursts[j].maxCount = (short)(scale * _bursts[i][j].maxCount);
      }
      _particleSystems[i].emission.SetBursts(nBursts);
    }
  }
}
