/*
 * Plays a particle system on unscaled time so it keeps running when Time.timeScale changes: Play
 * rewinds it and its children, then Update advances the whole hierarchy by speed times unscaled
 * delta unless PauseManager reports a pause.
 */
using UnityEngine;
using Zalvevex.Common;

public class TimeScaleIndependentParticle : MonoBehaviour
{
  private ParticleSystem _particles;
  private bool _isPlaying;
  private ParticleSystem[] _childParticles;

  private float _speed;

  void Start()
  {
    _particles = GetComponent<ParticleSystem>();
    _childParticles = GetComponentsInChildren<ParticleSystem>();
  }

  public void Play(float aSpeed)
  {
    _speed = aSpeed;
    _particles.time = 0f;
    _particles.Play();
    for (int i = 0; i < _childParticles.Length; i++)
    {
      _childParticles[i].time = 0f;
    }
    _isPlaying = true;
  }

  void Update()
  {
    if (_isPlaying && !PauseManager.IsPaused)
    {
      _particles.Simulate(_speed * Time.unscaledDeltaTime, true, false);
    }
  }
}
