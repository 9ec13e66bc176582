/*
 * Drives a surface splash effect and its sound from player position updates. Within one unit of y
 * = 0 the effect is on and follows the wave surface; outside that band it stops and the sound
 * fades out. Emission changes only on entering or leaving the band.
 */
namespace Zalvevex.DolphyDash
{
	using UnityEngine;

	public class WaterSplashes : MonoBehaviour
	{
		AudioSource _audioSource;
		ParticleSystem _particleSystem;
		Transform _particleTransform;

		bool _isSplashing;

		void Awake()
		{
			_audioSource = GetComponentInChildren<AudioSource>();
			_particleSystem = GetComponentInChildren<ParticleSystem>(true);
			_particleTransform = _particleSystem.transform;
		}

		void OnEnable()
		{
			PlayerHealthComponent.Died.Add(DisableEmission);
			PlayerMovementComponent.PositionChanged.Add(PositionChanged);
		}

		void OnDisable()
		{
			PlayerHealthComponent.Died.Remove(DisableEmission);
			PlayerMovementComponent.PositionChanged.Remove(PositionChanged);
		}

		void PositionChanged(Vector3 newPosition)
		{
			var distance = newPosition.y;

			if (Mathf.Abs(distance) < 1)
			{
				// Volume rises with height: y = -1 gives 0, y = 0 gives 0.5, y = 1 gives 1.
				_audioSource.volume = newPosition.y / 2f + 0.5f;

				if (!_isSplashing)
				{
					SetEmission(true);
					_isSplashing = true;
				}
			}
			else
			{
				_audioSource.volume = Mathf.Lerp(_audioSource.volume, 0, 4 * Time.deltaTime);
				if (_isSplashing)
				{
					SetEmission(false);
					_isSplashing = false;
				}
			}

			if (_isSplashing)
			{
				UpdateSplashesPosition(newPosition);
			}
		}

		void UpdateSplashesPosition(Vector3 newPosition)
		{
			var offset1 = new Vector4(1, 0, 2, 1);
			var result = Vector4.Scale(newPosition.x * offset1, WaterManager.wavesLength) + WaterManager.WaterTime * WaterManager.wavesSpeed;
			// Placed ahead of the player by 1.2·y + 0.9, and vertically on the wave sum at the
			// player's x, half a unit down.
			var newSplashesPosition = new Vector3(
				newPosition.x + 1.2f * newPosition.y + 0.9f,
				Vector4.Dot(new Vector4(Mathf.Sin(result.x), Mathf.Sin(result.y), Mathf.Sin(result.z), Mathf.Sin(result.w)), WaterManager.wavesStrength) * 0.25f - 0.5f,
				0);
			_particleTransform.position = newSplashesPosition;

			// Scale grows with height, from 0.5 at y = -1 to 2.5 at y = 1.
			var splashesFade = newPosition.y + 1.5f;
			_particleTransform.localScale = new Vector3(splashesFade, splashesFade, splashesFade);
		}

		void EnableEmission()
		{
			SetEmission(true);
		}

		void SetEmission(bool value)
		{
			var emission = _particleSystem.emission;
			emission.enabled = value;
		}

		void DisableEmission()
		{
			SetEmission(false);
		}
	}
}
