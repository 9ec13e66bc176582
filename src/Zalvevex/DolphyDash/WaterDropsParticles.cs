/*
 * Emits water drops from the player's skinned mesh while the player is in the air. A jump start
 * turns emission on, and entering water or dying turns it off while live particles finish.
 * Subscriptions follow the enabled state, and after a skin change the shape is rebound to the mesh
 * after a one-unit Timer delay.
 */
namespace Zalvevex.DolphyDash
{
	using Common;
	using UnityEngine;

	public class WaterDropsParticles : MonoBehaviour
	{
		ParticleSystem _particleSystem;

		void Awake()
		{
			_particleSystem = GetComponent<ParticleSystem>();

			PlayerAnimationComponent.SkinChanged.Add(SkinChangedDelayed);
			SkinChanged();
		}

		void SkinChangedDelayed()
		{
			Timer.InvokeDelayed(1, SkinChanged);
		}

		void SkinChanged()
		{
			var shape = _particleSystem.shape;
			shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
			shape.skinnedMeshRenderer = transform.parent.GetComponentInChildren<SkinnedMeshRenderer>();
		}

		void OnEnable()
		{
			PlayerMovementComponent.JumpStarted.Add(EnableParticles);
			PlayerMovementComponent.JumpEnded.Add(DisableParticles);
			PlayerHealthComponent.Died.Add(DisableParticles);
		}

		void OnDisable()
		{
			PlayerMovementComponent.JumpStarted.Remove(EnableParticles);
			PlayerMovementComponent.JumpEnded.Remove(DisableParticles);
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
