/*
 * Hides the dash widget and distance text on the booster screen, shows them again when gameplay
 * starts, and writes the score as a localized meter count. Awake caches both anchored positions,
 * subscribes to score and game-state events, and starts hidden. Showing restores the cached
 * positions and slides both elements in from 40 units above with an OutBack ease. _hudVisible
 * makes repeated show or hide calls do nothing.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash {
/// <summary>
/// This script uses methods to hide/show hud elements when needed
/// </summary>

public class HudController : MonoBehaviour {

	[SerializeField]
	protected RectTransform _dashObject;
	[SerializeField]
	protected TextMeshProUGUI _distanceText;

	private Vector3 _dashObjectYCache;
	private Vector3 _distanceTextYCache;

	private bool _hudVisible;
	/// <summary>
	/// Replaced in Awake by a format string that holds a {0} placeholder.
	/// </summary>
	string localizedMetersStringFormat = "m";

	private void Awake() {
		// If the localized text for "m" is "m", the format becomes "{0}m", and SetDistance fills
		// {0} with the number.
		localizedMetersStringFormat = "{0}" + LocalizationManager.GetLocalizedText("m");
		_dashObjectYCache = _dashObject.anchoredPosition;
		_distanceTextYCache = _distanceText.rectTransform.anchoredPosition;

		PlayerScoreComponent.ScoreChanged.Add(SetDistance);
		GameMaster.GameStateChanged.Add(OnGameStateChanged);

		// Set to true first so HideHudObjects passes its guard and actually hides the elements at
		// startup.
		_hudVisible = true;
		HideHudObjects();
	}

	/// <summary>
	/// Removes the same handlers Awake added, so the static events stop calling into a destroyed
	/// object.
	/// </summary>
	private void OnDestroy() {
		PlayerScoreComponent.ScoreChanged.Remove(SetDistance);
		GameMaster.GameStateChanged.Remove(OnGameStateChanged);
	}

	private void OnGameStateChanged(eGameState state) {
		if (state == eGameState.eGameState_BoosterScreen) {
			HideHudObjects();
		} else if (state == eGameState.eGameState_Gameplay) {
			ShowHudObjects();
		}
	}

	/// <summary>
	/// visualizes the hud objects if they were not visisble
	/// </summary>
	private void ShowHudObjects() {
		if (_hudVisible) {
			return;
		}
		_hudVisible = true;
		int distance = 40;
		float duration = 0.3f;

		_dashObject.gameObject.SetActive(true);
		_distanceText.gameObject.SetActive(true);

		// Resetting to the cached positions first makes each slide-in end at the same resting
		// place, even if an earlier tween left an element offset.
		_dashObject.anchoredPosition = _dashObjectYCache;
		_distanceText.rectTransform.anchoredPosition = _distanceTextYCache;

		// From() animates from Y = 40 back to the position just set.
		_dashObject.DOAnchorPosY(distance, duration).From().SetEase(Ease.OutBack).Play();
		_distanceText.rectTransform.DOAnchorPosY(distance, duration).From().SetEase(Ease.OutBack).Play();
		_dashObject.gameObject.SetActive(true);
		_distanceText.gameObject.SetActive(true);
	}

	/// <summary>
	/// hides the hud elements as long as they were visible
	/// </summary>
	private void HideHudObjects() {
		if (!_hudVisible) {
			return;
		}
		_hudVisible = false;
		_dashObject.gameObject.SetActive(false);
		_distanceText.gameObject.SetActive(false);
	}

	public void SetDistance(int aNewDistance) {
		// A distance of 125 with the format "{0}m" shows "125m".
		_distanceText.SetText(localizedMetersStringFormat,aNewDistance);
	}

}
}
