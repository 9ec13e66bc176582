/*
 * Shows the dash cooldown as fill amounts on two images, shakes the parent when a dash is tried
 * during cooldown, and plays a particle when the dash is almost ready. Awake subscribes to
 * DashManager's events and builds the shake once, paused and with auto-kill off, so each failed
 * dash can restart the same tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash {

/// <summary>
/// Visualizer of DashCooldown.
/// </summary>
public class DashCooldown : MonoBehaviour {

	[SerializeField]
	protected ParticleSystem _dashReadyParticle;
	[SerializeField]
	protected Image _dashCooldownImage1;
	[SerializeField]
	protected Image _dashCooldownImage2;

	private float _dashCooldownMaxValue;
	private float _lastCooldown;
	private Tween _notReadyTween;

	private void Awake() {
		DashManager.DashUsedInCooldown.Add(DashUsedInCooldown);
		DashManager.DashCooldownChanged.Add(DashCooldownChanged);
		DashManager.DashAlmostReady.Add(DashParticle);

		_notReadyTween = transform.parent
			.DOShakePosition(0.4f, 15f * Vector3.up, 40, 90f, false, true)
			.SetAutoKill(false)
			.Pause();
		// Draws the state for a cooldown of 0, which fills the first image to 0.98 and empties the
		// second.
		DashCooldownChanged(0f);
	}

	private void DashUsedInCooldown() {
		_notReadyTween.Restart(true);
	}

	void DashCooldownChanged(float aCooldown) {
		if (Manager<DashManager>.Instance.IsDoubleDash) {
			if (aCooldown < 0.5f) {
				_dashCooldownImage2.fillAmount = 0.98f - 1.7f * aCooldown;
			} else {
				_dashCooldownImage2.fillAmount = 0;
			}

			// With double dash the first half of the cooldown drives image 2 and the second half
			// is rescaled to 0..1 for image 1. At 0.25, image 2 gets 0.98 - 0.425 = 0.555; at
			// 0.75, image 2 is 0 and the value becomes 0.5, so image 1 gets 0.555.
			aCooldown = 2 * (aCooldown - 0.5f);
		} else {
			_dashCooldownImage2.fillAmount = 0;
		}
		// Without double dash, a cooldown of 1 gives 0.98 - 0.85 = 0.13.
		_dashCooldownImage1.fillAmount = 0.98f - 0.85f * aCooldown;
	}

	void DashParticle() {
		_dashReadyParticle.Play();
	}
}
}
