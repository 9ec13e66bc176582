/*
 * Runs the lose-screen choice flow. OnOpen reads the price from ContinueManager, sets up the
 * buttons and starts a timed clock: a fill tween plus a Timer call that runs AbortContinue when
 * time is up. Paying or a successful ad hides the choice UI, then a once-per-second resume
 * countdown pops the panel and calls ContinueManager.ContinueCountdownEnd. Declining or timing out
 * ends the game and opens the game-over panel. The _freeContinue and _isWatchingAd flags keep
 * OnResume from restarting the clock.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
	public class ContinuePanel : Panel
	{		
		public static BetterEvent ContinuePanelOpened = new BetterEvent(10);

		[SerializeField] protected GameObject _headerText;
		[SerializeField] protected GameObject _line;
		[SerializeField] protected GameObject _clockObject;
		[SerializeField] protected TMPro.TextMeshProUGUI _coinPrice;
		[SerializeField] protected Button _buttonSaveForVideo;
		[SerializeField] protected Button _buttonSaveForCoins;
		[SerializeField] protected Button _buttonNo;
		[SerializeField] protected TMPro.TextMeshProUGUI _resumeGameCountdown;
		[SerializeField] protected Panel _inGamePanel;
		[SerializeField] protected Panel _gameOverPanel;
		[SerializeField] protected Image _background;
		[SerializeField] protected Image _clockFill;
		[SerializeField] protected GameObject[] _addCurrencyButtons = new GameObject[2];
		[SerializeField] protected AudioSource _countdownSFX;
		/// <summary>
		/// Kept alive (SetAutoKill(false)) so every countdown can rewind and replay the same
		/// fade-out.
		/// </summary>
		Tween _countdownSFXFadeTween;
		const string WATCH_AD_LOCCODE = "watch_ad_question";
		const string PAY_TO_CONTINUE_LOCCODE = "pay_to_continue_question";
		const string SAVE_DOLPHIN_LOCCODE = "save_dolphin_question";

		const int COUNTDOWN_SECONDS = 3;
		/// <summary>
		/// Counts 3, 2, 1, 0 on the ticks at 0, 1, 2 and 3 seconds; the tick at 4 seconds sees -1
		/// and finishes.
		/// </summary>
		int _countdownValue = COUNTDOWN_SECONDS;
		int _continuePrice;
		Tweener _grow;
		Tweener _fade;
		Tweener _fill;
		Timer.Task _countdownCallback;
		bool _freeContinue;
		bool _isWatchingAd;

		void Awake()
		{
			// Both tweens start paused and rewind themselves on completion, so each tick's Play
			// restarts them. The 0.6 s delay plus the 0.3 s fade equals the 0.9 s grow, which fits
			// inside the 1 s tick.
			_fade = _resumeGameCountdown.DOFade(0.0f, 0.3f).SetDelay(0.6f).OnComplete(() => _fade.Rewind()).Pause();
			_grow = _resumeGameCountdown.DOScale(1.0f, 0.9f).OnComplete(() => _grow.Rewind()).Pause();
			_countdownSFXFadeTween = _countdownSFX.DOFade(0.0f, 0.3f).SetAutoKill(false).OnComplete(StopCountdownSFX).Pause();

			TutorialManager.TutorialEvent.Add(OnTutorialEvent);
			InAppPanel.InAppPanelOpened.Add(InAppPanelOpened);
		}

		void InAppPanelOpened()
		{
			// Stops the clock only while this panel is shown; OnResume later restarts it from
			// full.
			if(gameObject.activeInHierarchy)
				AbortCountdown();
		}

		public override void OnClose()
		{
			base.OnClose();
		}

		public override void OnOpen()
		{
			base.OnOpen();
			_freeContinue = false;
			_continuePrice = -1;
			_continuePrice = ContinueManager.Instance.GetContinuePrice();
			_coinPrice.SetText(_continuePrice.ToString());

			InitButtons();
			StartCountdown();

			ContinuePanelOpened.Invoke();
		}

		public override void OnResume()
		{
			base.OnResume();

			// Each resume restarts the full timeout. A free continue has no clock, and a pending
			// ad restarts it from its own callback.
			if(_freeContinue == false && _isWatchingAd == false)
			{
				StartCountdown();
			}
		}

		void StartCountdown()
		{
			// Rewinding with includeDelay resets the volume a previous fade-out lowered.
			_countdownSFXFadeTween.Rewind(true);

			if(_countdownSFX != null)
			{
				_countdownSFX.Play();
			}
			
			_clockFill.fillAmount= 1.0f;
			// Runs linearly for the same COUNTDOWN_SECONDS as the Timer below, so the clock
			// graphic and the timeout finish together.
			_fill = _clockFill.DOFillAmount(0f, COUNTDOWN_SECONDS).SetEase(Ease.Linear).From();
			_countdownCallback = Timer.InvokeDelayed(COUNTDOWN_SECONDS, AbortContinue);
		}

		void OnTutorialEvent(string eventId)
		{
			if(eventId == "FreeContinue")
			{
				_freeContinue = true;
				_buttonSaveForVideo.gameObject.SetActive(false);
				_buttonNo.gameObject.SetActive(false);
				_clockObject.SetActive(false);
				// Only the coins button stays usable, with no time limit.
				_countdownCallback.Abort();
			}
		}

		void InitButtons()
		{
			HideShowElements(true);
			// The video offer appears only when no continue has been used yet and a rewarded ad is
			// ready.
			if (ContinueManager.Instance.ContinuesUsedCount == 0 && AdController.Instance.IsAdReady(AdProvider.AdType.VideoNonSkipable, "RewardedAward"))
			{
				AnalyticsManager.Instance.AdOffer(true, AdController.Instance.CurrentProvider != null ? AdController.Instance.CurrentProvider.ToString() : "Provider null", "Continue");
				TurnButtonOn(_buttonSaveForVideo, ContinueForVideo);
			}
			else
			{
				_buttonSaveForVideo.gameObject.SetActive(false);
			}
			TurnButtonOn(_buttonSaveForCoins, ContinueForCurrency);
			TurnButtonOn(_buttonNo, AbortContinue);

			_resumeGameCountdown.gameObject.SetActive(false);
			_background.enabled = true;
		}

		void HideShowElements(bool show)
		{
			_headerText.SetActive(show);
			_clockObject.SetActive(show);
			_line.SetActive(show);
			_addCurrencyButtons[0].SetActive(show);
			_addCurrencyButtons[1].SetActive(show);
		}

		void TurnButtonOn(Button button, UnityEngine.Events.UnityAction onClickCallback)
		{
			button.gameObject.SetActive(true);

			// Clearing first stops repeated InitButtons calls from stacking handlers.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(onClickCallback);
		}

		public void ContinueForVideo()
		{
			ContinueUsed();
			// Keeps OnResume from restarting the clock while the ad is up.
			_isWatchingAd = true;
			AnalyticsManager.Instance.AdStart(true, AdController.Instance.CurrentProvider.ToString(), "Continue");
			AdvertisingFlowController.Instance.ShowIncentivizedAd((isSuccess) => {
				if(isSuccess)
				{
					ContinueManager.Instance.ContinueCountdownStart();
					AnalyticsManager.Instance.AdComplete(true, AdController.Instance.CurrentProvider.ToString(), "Continue");
					ContinueManager.Instance.AdWatched();
					StartResumeGameCountdown();
				}
				else
				{
					AnalyticsManager.Instance.AdFailed(true, AdController.Instance.CurrentProvider.ToString(), "Continue");
					// ContinueUsed hid the choice UI, so a failed ad restores it and gives a fresh
					// full clock.
					InitButtons();
					StartCountdown();
				}
				_isWatchingAd = false;
			});
		}

		public void ContinueForCurrency()
		{
			// The clock stops before the purchase attempt; a failed purchase changes nothing else
			// here.
			AbortCountdown();
			if( CurrencyManager.Instance.PurchaseWithHardCurrency(_continuePrice, CurrencySpentFor.Continue))
			{
				ContinueUsed();
				ContinueManager.Instance.ContinueCountdownStart();
				SoundManager.Instance.FadeInMusic(0.2f);
				StartResumeGameCountdown();
				TutorialManager.TutorialEvent.Invoke("CONTINUED");
			}
		}

		public void AbortContinue()
		{
			SoundManager.Instance.FadeInMusic(0.4f);
			AbortCountdown();
			// The panel is popped before GameOver runs and before the game-over panel opens.
			Pop();
			GameMaster.Instance.GameOver();
			this.gameObject.SetActive(false);
			_gameOverPanel.Open();
		}

		void AbortCountdown()
		{
			_countdownSFXFadeTween.Play();
			_countdownCallback.Abort();
			_fill.Kill();
		}

		void ContinueUsed()
		{
			RewindAudio.Rewind(AudioType.Ingame);
			AbortCountdown();
			HideShowElements(false);
			_buttonSaveForVideo.gameObject.SetActive(false);
			_buttonSaveForCoins.gameObject.SetActive(false);
			_buttonNo.gameObject.SetActive(false);
			_resumeGameCountdown.gameObject.SetActive(true);
			// Resets the resume countdown, since a prior continue left it at -1.
			_countdownValue = COUNTDOWN_SECONDS;
		}

		void StopCountdownSFX()
		{
			_countdownSFX.Stop();
		}


		void StartResumeGameCountdown()
		{
			AbortCountdown();
			_background.enabled = false;
			// Invoked by name, so the string must match the method. The first tick runs at once.
			InvokeRepeating("ResumeGameCountDown", 0f, 1f);
		}

		void ResumeGameCountDown()
		{
			if(_countdownValue >= 0)
			{
				_resumeGameCountdown.SetText(_countdownValue.ToString());
				_grow.Play();
				_fade.Play();
			}
			else
			{				
				CancelInvoke("ResumeGameCountDown");
				Pop();
				// Reached one second after "0" is shown.
				ContinueManager.Instance.ContinueCountdownEnd();
			}
			_countdownValue--;
		}
	}
}
