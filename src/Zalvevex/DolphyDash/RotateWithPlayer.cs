/*
 * Each frame sets the particles' start rotation to the player's Z rotation, negated and converted
 * from degrees to radians.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
  public class RotateWithPlayer : MonoBehaviour
  {
    private ParticleSystem.MainModule _mainParticles;

    void Awake()
    {
      _mainParticles = GetComponent<ParticleSystem>().main;
    }

    void Update() 
    {
      _mainParticles.startRotationZ = -PlayerMovementComponent.Instance.RotationZ * Mathf.PI / 180;
    }
  }
}
