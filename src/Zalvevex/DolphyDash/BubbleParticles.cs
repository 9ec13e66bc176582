/*
 * Emits bubbles from the surface of the player's skinned mesh, turning emission off when a jump
 * starts or the player dies and back on, with a restart, when the jump ends. Event handlers are
 * attached in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
  public class BubbleParticles : MonoBehaviour
  {
    ParticleSystem _particleSystem;

    void Awake()
    {
      _particleSystem = GetComponent<ParticleSystem>();

      SkinChanged();
    }

    /// <summary>
    /// Rebinding waits through Timer because the replaced skin model is removed with Destroy, which
    /// Unity defers, so an immediate lookup could still find the old renderer.
    /// </summary>
    void SkinChangedDelayed() => Timer.InvokeDelayed(1, SkinChanged);

    void SkinChanged()
    {
      var shapeModule = _particleSystem.shape;
      shapeModule.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
      shapeModule.skinnedMeshRenderer = transform.parent.GetComponentInChildren<SkinnedMeshRenderer>();
    }

    void OnEnable()
    {
      PlayerAnimationComponent.SkinChanged.Add(SkinChangedDelayed);
      PlayerMovementComponent.JumpStarted.Add(DisableParticles);
      PlayerMovementComponent.JumpEnded.Add(EnableParticles);
      PlayerHealthComponent.Died.Add(DisableParticles);
    }

    void OnDisable()
    {
      PlayerAnimationComponent.SkinChanged.Remove(SkinChangedDelayed);
      PlayerMovementComponent.JumpStarted.Remove(DisableParticles);
      PlayerMovementComponent.JumpEnded.Remove(EnableParticles);
      PlayerHealthComponent.Died.Remove(DisableParticles);
    }

    void EnableParticles()
    {
      _particleSystem.enableEmission = true;
      _particleSystem.Play();
    }

    void DisableParticles()
    {
      _particleSystem.enableEmission = false;
    }
  }
}
