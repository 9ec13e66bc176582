/*
 * Animates the wheel pointer knocking against pegs. Each frame it eases back toward upright at 180
 * degrees per second. When the wheel angle enters a 14-degree window of each 45-degree cycle, the
 * pointer emits sparks, fires ContactWithPole and tilts. Spin direction picks the window and the
 * side, and the offset flags keep one side active until its window is left.
 */
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.Serialization;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortuneIndicator : MonoBehaviour
	{
		public static BetterEvent ContactWithPole = new BetterEvent(10);
		[SerializeField] private ParticleSystem _sparksLeft;
		[SerializeField] private ParticleSystem _sparksRight;

		private WheelOfFortune _wheel;

		private bool _offsetRight;
		private bool _offsetLeft;
		private float _lastPosition;
		private float _position;

		private void Awake()
		{
			_wheel = GetComponentInParent<WheelOfFortune>();
		}

		private void OnEnable()
		{
			transform.rotation = Quaternion.identity;
		}

		private void Update()
		{
			_lastPosition = _position;
			_position = _wheel.CurrentPosition;

			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 180 * Time.deltaTime);
			if ((!_offsetLeft) && (_wheel.IsSpinningRight || _offsetRight))
			{
				// For rightward spins, position 40 gives posC 5, which is inside the window;
				// contact triggers only if the previous frame was outside it.
				var posC = (_position + 10.0f) % 45.0f;
				var posL = (_lastPosition + 10.0f) % 45.0f;
				if ( posC < 14.0f)
				{
					if (posL >= 14.0f)
					{
						_sparksLeft.Emit(10);
						ContactWithPole.Invoke();
						_offsetRight = true;
					}
				}
				else
				{
					_offsetRight = false;
				}

				if (_offsetRight)
				{
					float rot = transform.rotation.eulerAngles.z;
					if (rot > 180.0f)
					{
						rot -= 360.0f;
					}

					// The tilt follows a sine across the window: posC 3 gives 50*sin(11π/22) = 50
					// degrees, and Max keeps the larger tilt.
					transform.rotation = Quaternion.Euler(0, 0, Mathf.Max(rot, 50.0f * Mathf.Sin(Mathf.PI * (14.0f - posC) / 22.0f)));
				}
			}
			else if((!_offsetRight) && ((!_wheel.IsSpinningRight) || _offsetLeft))
			{
				var posC = (_position + 5.0f) % 45.0f;
				var posL = (_lastPosition + 5.0f) % 45.0f;
				if (posC < 14.0f)
				{
					if (posL >= 14.0f)
					{
						_sparksRight.Emit(10);
						ContactWithPole.Invoke();
						_offsetLeft = true;
					}
				}
				else
				{
					_offsetLeft = false;
				}

				if (_offsetLeft)
				{
					float rot = transform.rotation.eulerAngles.z;
					if (rot > 180.0f)
					{
						rot -= 360.0f;
					}

					// Mirrors the right side: posC 11 gives -50*sin(π/2) = -50.
					transform.rotation = Quaternion.Euler(0, 0, Mathf.Min(rot, -50.0f * Mathf.Sin(Mathf.PI * posC / 22.0f)));
				}
			}
		}
	}
}
