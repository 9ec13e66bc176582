/*
 * A pooled currency icon that drifts along its launch velocity while that velocity decays. It then
 * accelerates toward the label position for its currency type. It returns itself to the pool on
 * arrival or when the game is paused.
 */
using UnityEngine;
using Zalvevex.Common;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
	public class CurrencyAnimationParticle : Base
	{
		private Vector3 _baseVelocity;

		private float _velocity;

		private Vector3 _targetPosition;

		private Image _image;

		[SerializeField]
		public AnalyticsManager.CurrencyType _currencyType;

		protected override void Awake()
		{
			base.Awake();
			_image = GetComponent<Image>();
			// Pausing sends every icon still in flight back to the pool.
			PausePanel.GamePaused.Add(DestroyMe);
		}

		private void OnEnable()
		{
			_velocity = 0f;
			_image.color = Color.white;
			// The target is read on every enable from CurrencyLabel's statics, so the labels must
			// have run Awake first.
			_targetPosition = ((_currencyType == AnalyticsManager.CurrencyType.Premium) ? CurrencyLabel.HCPosition : CurrencyLabel.SCPosition);
		}

		public void SetVelocity(Vector2 velocity)
		{
			_baseVelocity = new Vector3(velocity.x, velocity.y, 0f);
		}

		public void SetAlpha(float val)
		{
			_image.color = new Color(1f, 1f, 1f, val);
		}

		private void Update()
		{
			float deltaTime = Time.deltaTime;
			// Each frame moves by the fraction 4·dt of the remaining launch velocity and removes
			// it. At dt 0.016 that is 6.4%, so the drift dies away exponentially.
			Vector3 offset = Vector3.Lerp(Vector3.zero, _baseVelocity, 4f * deltaTime);
			_baseVelocity -= offset;
			transformCached.position += offset;
			// Homing speed is counted per frame and grows by 50 each second.
			_velocity += 50f * deltaTime;
			offset = _targetPosition - transformCached.position;
			// Arriving within one step counts as reaching the target, which avoids overshooting.
			if (offset.sqrMagnitude < _velocity * _velocity)
			{
				DestroyMe();
				return;
			}
			offset = offset.normalized * _velocity;
			transformCached.position += offset;
		}

		private void DestroyMe()
		{
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
