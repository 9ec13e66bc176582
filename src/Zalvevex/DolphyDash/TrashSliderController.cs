/*
 * Drives one slider in two modes. Between gold rushes it shows shards collected out of those
 * needed for the next gold rush, as a fill and as "x/y" text. During a gold rush, Update sets the
 * fill each frame from the distance left before the rush ends, and the text is hidden. _goldRushNo
 * counts finished gold rushes and selects the shard target from GoldRushManager. On the booster
 * screen the object is hidden; when gameplay starts it is reset to normal mode with an empty fill
 * and slides in. Init builds the glow tween, caches the position and subscribes to the events.
 */
using DG.Tweening;
using Zalvevex.Common;
using TMPro;
using TMProExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
/// <summary>
/// This script updates trash slider and GoldRush slider on the game board.
/// </summary>
public class TrashSliderController : BaseInitializable {
	[SerializeField]
	private TextMeshProUGUI _progressText;
	[SerializeField]
	private GameObject _handlerImage;
	[SerializeField]
	private Transform _handlerImageBolt;
	[SerializeField]
	private GameObject _steadyHandlerImage;
	[SerializeField]
	private GameObject _greenFillImage;
	[SerializeField]
	private RectTransform _glowImage;
	[SerializeField]
	private Slider _slider;

	private Vector3 _positionCache;
	private RectTransform _rectCache;

	private int _goldRushNo;
	private bool _isInGoldRushMode;

	private Tween _glowTween;

	public override void Init() {
		_goldRushNo = 0;
		_isInGoldRushMode = false;
		// An endless yoyo between the current scale and 1.5, built once; SetGlowTween restarts or
		// pauses it.
		_glowTween = _glowImage.transform.DOScale(1.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		_rectCache = GetComponent<RectTransform>();
		_positionCache = _rectCache.anchoredPosition;
		GoldRushManager.ShardCollected.Add(OnShardCollected);
		GoldRushManager.GoldRushStarted.Add(OnGoldRushStarted);
		GoldRushManager.GoldRushEnded.Add(OnGoldRushEnded);
		GameMaster.GameStateChanged.Add(OnGameStateChanged);
	}

	private void OnGoldRushEnded() {
		_isInGoldRushMode = false;
		SetSliderColors(false);
		// Incremented before the lookup, so the emptied slider is measured against the next gold
		// rush's shard target.
		_goldRushNo++;
		SetSliderValue(0f, Manager<GoldRushManager>.Instance.ShardsCount(_goldRushNo));
	}

	private void OnGoldRushStarted() {
		_isInGoldRushMode = true;
		SetSliderColors(true);
	}

	/// <summary>
	/// Updates trash slider
	/// </summary>
	private void OnShardCollected(Vector3 position) {
		// Passes instant false, so each collected shard animates the fill instead of jumping.
		SetSliderValue(Manager<GoldRushManager>.Instance.CurrentShard, Manager<GoldRushManager>.Instance.ShardsCount(_goldRushNo), false);
	}

	private void Update() {
		if (_isInGoldRushMode) {
			// The distance left, minus a fifth of the view range, is measured from the player's x.
			// With an end at 500, a view range of 50 and the player at 400, val is 500 - 10 - 400
			// = 90; against a maxVal of 120 the fill is 0.75 and falls as the player advances.
			float val =
					Manager<GoldRushManager>.Instance.GoldRushEndDistance
					- Consts.GameplayParameters.viewRange / 5f - PlayerMovementComponent.Instance.positionCached.x;
			float maxVal = Manager<GoldRushManager>.Instance.GoldRushActualDistance;
			SetSliderValue(val, maxVal);
		}
	}

	private void OnGameStateChanged(eGameState state) {
		if (state == eGameState.eGameState_BoosterScreen) {
			HideHudObjects();
		} else if (state == eGameState.eGameState_Gameplay) {
			SetSliderColors(false);
			SetSliderValue(0f, Manager<GoldRushManager>.Instance.ShardsCount(_goldRushNo));
			ShowHudObjects();
		}
	}

	private void SetSliderValue(float val, float maxVal, bool instant = true) {
		// A zero target would divide by zero, so the slider and text keep their previous values.
		if(maxVal == 0f) {
			return;
		}
		if (instant) {
			_slider.value = val / maxVal;
		} else {
			 // Animated over 0.2 seconds with an OutBack ease.
			 _slider.DOValue(val / maxVal, 0.2f).SetEase(Ease.OutBack).Play();
		}
		SetProgressText(val, maxVal);
	}

	private void SetProgressText(float val, float maxVal) {
		// The text is hidden during a gold rush, so it is only written in normal mode.
		if (!_isInGoldRushMode) {
			_progressText.SetText("{0}/{1}", val, maxVal);
		}
	}

	private void ShowHudObjects() {
		int distance = -70;
		float duration = 0.3f;

		gameObject.SetActive(true);

		// Resetting to the cached position makes each slide-in, from Y = -70, end at the same
		// place.
		_rectCache.anchoredPosition = _positionCache;

		_rectCache.DOAnchorPosY(distance, duration).From().SetEase(Ease.OutBack).Play();
	}

	private void HideHudObjects() {
		gameObject.SetActive(false);
	}

	private void SetSliderColors(bool isGoldRush) {
		_steadyHandlerImage.SetActive(!isGoldRush);
		// Returns the bolt to unit scale on every mode switch.
		_handlerImageBolt.localScale = Vector3.one;
		_handlerImage.SetActive(isGoldRush);
		_greenFillImage.SetActive(!isGoldRush);
		_progressText.gameObject.SetActive(!isGoldRush);
		SetGlowTween(isGoldRush);
	}

	private void SetGlowTween(bool isGoldRush) {
		if (isGoldRush) {
			_glowTween.Restart(true);
		} else {
			// Pausing alone would leave the glow at mid-pulse size, so its scale is reset to 1.
			_glowTween.Pause();
			_glowImage.transform.localScale = Vector3.one;
		}
		
	}

	private void SetGreen() {
		_steadyHandlerImage.SetActive(true);
		_greenFillImage.SetActive(true);
	}

}
}
