/*
 * Plays this object's particles when a shark attack starts and stops them when a gold rush ends;
 * OnDestroy removes both handlers from the static events.
 */
namespace Zalvevex.DolphyDash
{
	using UnityEngine;

	public class SharknadoIndicator : MonoBehaviour
	{
		ParticleSystem _particles;

		void Awake()
		{
			_particles = GetComponent<ParticleSystem>();

			SharknadoSpawner.SharkAttackStarted.Add(ParticlesPlay);
			GoldRushManager.GoldRushEnded.Add(ParticlesStop);
		}

		void OnDestroy()
		{
			SharknadoSpawner.SharkAttackStarted.Remove(ParticlesPlay);
			GoldRushManager.GoldRushEnded.Remove(ParticlesStop);
		}

		void ParticlesPlay()
		{
			_particles.Play();
		}

		void ParticlesStop()
		{
			_particles.Stop();
		}
	}
}
