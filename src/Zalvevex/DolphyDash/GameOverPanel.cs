/*
 * Runs the end-of-run results screen. On open it may show the quest summary first, then builds one
 * DOTween sequence that reveals coins, level bonus, distance and total one after another. Each
 * step punches a label and counts a number up through a property setter that writes the text.
 * While the sequence plays, hardware buttons are switched off, and a skip button or Escape
 * completes it at once. At the end the total is checked against the highscore, which plays either
 * the trumpet celebration or the crab tween, and the ad flow records the game over. A rewarded ad
 * can double the coins gathered in the run, and the top-players button toggles between the score
 * panel and the highscore list.
 */
using DG.Tweening;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class GameOverPanel : Panel
    {
        [SerializeField, Header("Main Panels")]
        private QuestsSummaryPanel _questsPanel;

        [SerializeField]
        private GameObject _scoreBoxPanel;

        [SerializeField]
        private GameObject _scorePanel;

        [SerializeField, Header("ScoreBox elements")]
        private TextMeshProUGUI _distance;

        [SerializeField]
        private TextMeshProUGUI _coins;

        [SerializeField]
        private TextMeshProUGUI _scoreCumulated;

        [SerializeField]
        private TextMeshProUGUI _level;

        [SerializeField]
        private Transform _distanceLabel;

        [SerializeField]
        private Transform _coinsLabel;

        [SerializeField]
        private Transform _levelLabel;

        [SerializeField]
        private Transform _scoreCumulatedLabel;

        [SerializeField]
        private ServerHighscoreList _highscoresList;

        [SerializeField]
        private Button _doublePointsButton;

        [SerializeField]
        private GameObject _doublePointsButtonContainer;

        [SerializeField]
        private GameObject _doublePointsButtonParticle;

        [SerializeField]
        private GameObject _doublePointsButtonShine;

        [SerializeField]
        private NewHighscoreIndicator _newHighscoreLabel;

        [SerializeField]
        private GameOverHighscoresPanel _gameOverHighscoresPanel;

        [SerializeField]
        private Button _topPlayersButton;

        [SerializeField]
        private Button _playButton;

        [SerializeField]
        private Button _skipTweenButton;

        [SerializeField]
        private Transform _headerText;

        [SerializeField]
        private UnityEngine.UI.Image _highscoreHeaderRibbon;

        [SerializeField]
        private TextMeshProUGUI _highscoreHeaderText;

        [SerializeField]
        private AudioSource _trumpetsSound;
        /// <summary>
        /// Must hold at least 8 entries: the loop in Initialize animates indices 0 to 3 together
        /// with 4 to 7 as pairs.
        /// </summary>
        [SerializeField]
        private Transform[] _trumpets;
        [SerializeField]
        private Transform _crab;

        /// <summary>
        /// The score-reveal sequence currently playing, kept so the skip button can complete it and
        /// OnClose can rewind it.
        /// </summary>
        private Sequence _tweenSequence;

        /// <summary>
        /// These backing values are changed only through their properties, so the on-screen text
        /// follows every tween step.
        /// </summary>
        private int _distanceTween = 0;

        private int _lbTween = 0;

        private int _scTween;

        /// <summary>
        /// Quest coins of the current result; DoublePoints subtracts it so only coins gathered in
        /// the run are doubled.
        /// </summary>
        private int _questCoinsCache;

        private int _coinsTween;
        /// <summary>
        /// Built once in Initialize and kept alive with SetAutoKill(false), so OnOpen can rewind
        /// them and they can be replayed on every game over.
        /// </summary>
        private Tween _crabTween;
        private Sequence _highScoreTween;

        /// <summary>
        /// Length of each number count-up in the reveal and doubling sequences.
        /// </summary>
        private const float NumbersTweenDuration = 0.5f;
        /// <summary>
        /// Besides the punch length, this value is also the stagger between trumpet pairs and the
        /// music fade time.
        /// </summary>
        private const float PunchScaleTweenDuration = 0.2f;

        /// <summary>
        /// The setter writes the text and the field together, so DOTween.To drives the label
        /// directly; for example, 125 shows "125m".
        /// </summary>
        private int Distance
        {
            get { return _distanceTween; }
            set
            {
                _distance.SetText("{0}m", value);
                _distanceTween = value;
            }
        }

        private int LevelBonus
        {
            get { return _lbTween; }
            set
            {
                _lbTween = value;
                _level.SetText("+{0}%", value);
            }
        }

        private int ScoreCumulated
        {
            get { return _scTween; }
            set
            {
                _scTween = value;
                _scoreCumulated.SetText("{0}", value);
            }
        }

        private int Coins
        {
            get { return _coinsTween; }
            set
            {
                _coinsTween = value;
                _coins.SetText("{0}", value);
            }
        }

        /// <summary>
        /// Fetched from the double-points button in Initialize; it is turned on when the offer
        /// appears and off once the ad reward is granted.
        /// </summary>
        private AttentionButton _doublePointsAttentionButton;

        /// <summary>
        /// Must run before OnOpen, which rewinds the tweens created here. Highscore timeline: the
        /// header shrinks to zero over 0.4s, then the header text and ribbon fade in from 0
        /// starting at 0.3s, and the trumpet sound and music fade-out fire at 0.5s.
        /// </summary>
        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);
            _doublePointsAttentionButton = _doublePointsButton.GetComponent<AttentionButton>();
            DoublePointsAppendCallback();
            SetTopPlayersButton();

            _highScoreTween = DOTween.Sequence();
            _highScoreTween.Append(_headerText.DOScale(0, 0.4f));
            _highScoreTween.Insert(0.3f, _highscoreHeaderText.DOFade(0, 0.5f).From<Tweener>());
            _highScoreTween.Insert(0.3f, _highscoreHeaderRibbon.DOFade(0, 0.5f).From<Tweener>());
            _highScoreTween.InsertCallback(0.5f, PlayTrumpetsSound);
            // Pair i starts at 0.5 + 0.2·i and shakes for 3.3 − 0.2·i seconds. For example, i=3
            // starts at 1.1s and shakes for 2.7s, so every pair stops together at 3.8s.
            for (int i = 0; i < 4; i++)
            {
                _highScoreTween.Insert(0.5f + PunchScaleTweenDuration * i, _trumpets[i].DOLocalMove(Vector3.right * 100, 0.4f, false).From<Tweener>());
                _highScoreTween.Insert(0.5f + PunchScaleTweenDuration * i, _trumpets[i].DOShakeScale(3.3f - PunchScaleTweenDuration * i, 1f, 10, 90, true));
                _highScoreTween.Insert(0.5f + PunchScaleTweenDuration * i, _trumpets[4 + i].DOLocalMove(Vector3.right * 100, 0.4f, false).From<Tweener>());
                _highScoreTween.Insert(0.5f + PunchScaleTweenDuration * i, _trumpets[4 + i].DOShakeScale(3.3f - PunchScaleTweenDuration * i, 1f, 10, 90, true));
            }
            // The music comes back at 4.2s, after the last shake has ended.
            _highScoreTween.InsertCallback(4.2f, FadeInMusic);
            _highScoreTween.SetAutoKill(false).Pause();

            _crabTween = _crab.DORotate(Vector3.zero, 0.5f).Pause().SetAutoKill(false);
        }

        /// <summary>
        /// Switches off the static HardwareButton.IsActive so hardware input is ignored while the
        /// numbers count. RemoveAllListeners keeps a single FastForwardTween handler. If no skip
        /// button is assigned, nothing changes here.
        /// </summary>
        private void SetSkipTweenButton()
        {
            if (_skipTweenButton != null)
            {
                HardwareButton.IsActive = false;
                _skipTweenButton.onClick.RemoveAllListeners();
                _skipTweenButton.onClick.AddListener(FastForwardTween);
                _skipTweenButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Complete(true) jumps to the end and fires every remaining callback, including the
        /// highscore check and game-over recording, so skipping gives the same outcome as watching.
        /// </summary>
        private void FastForwardTween()
        {
            _tweenSequence.Complete(true);

            _skipTweenButton.gameObject.SetActive(false);
            HardwareButton.IsActive = true;
        }

        /// <summary>
        /// If any quest was completed this run, the score box stays hidden and the quest summary
        /// opens with OpenScoreBox as its continuation.
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
            _highScoreTween.Rewind(true);
            _crabTween.Rewind(true);
            _gameOverHighscoresPanel.Init();
            if (DolphyDashQuestManager.Instance.QuestsCompletedInRun.Count > 0)
            {
                _scoreBoxPanel.SetActive(false);
                _questsPanel.Open(OpenScoreBox);
            }
            else
            {
                OpenScoreBox();
            }

            AnalyticsManager.Instance.ScreenVisit("GameOver");
        }

        /// <summary>
        /// Restores the music in case the trumpet callback faded it out before the panel closed.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            _tweenSequence.Rewind(true);
            _highScoreTween.Rewind(true);
            SoundManager.Instance.FadeInMusic(PunchScaleTweenDuration);
        }

        /// <summary>
        /// Clears the previous values and labels before the new sequence is built. The play button
        /// gets the hardware button while the score view is shown. The quest coins are cached
        /// before the animation so DoublePoints can exclude them.
        /// </summary>
        private void OpenScoreBox()
        {
            TutorialManager.TutorialEvent.Invoke("EndGameWindowOpened");
            _questsPanel.Close();
            RefreshHighscores();
            ResetTweenProperties();
            _newHighscoreLabel.gameObject.SetActive(false);
            _scoreBoxPanel.SetActive(true);
            _scorePanel.SetActive(true);
            _topPlayersButton.GetComponent<HardwareButton>().enabled = false;
            _playButton.GetComponent<HardwareButton>().enabled = true;
            CumulativeScore cscore = ScoreCalculator.CalculateFinalScore();
            _questCoinsCache = cscore.CoinsFromQuests;
            ShowAnimatedScoreSequence(cscore);
            AnalyticsHelper.LogSoftCurrency(cscore.Coins, AnalyticsManager.AcquisitionSource.Promotion, "ingame_gathered");
            SetSkipTweenButton();
        }

        private void RefreshHighscores()
        {
            _highscoresList.Refresh();
            _gameOverHighscoresPanel.Close();
        }

        /// <summary>
        /// Plays either the trumpet celebration for a new highscore or the crab rotation otherwise.
        /// The new-highscore flag is cleared once the label is shown.
        /// </summary>
        private void ShowNewHighscore(int total)
        {
            if (UserManager.Instance.IsHighscore(total))
            {
                _newHighscoreLabel.Show();
                UserManager.Instance.IsNewHighscore = false;
                _highScoreTween.Play();
            }
            else
            {
                _crabTween.Play();
            }
        }

        private void PlayTrumpetsSound()
        {
            SoundManager.Instance.FadeOutMusic(PunchScaleTweenDuration);
            _trumpetsSound.Play();
        }

        private void FadeInMusic()
        {
            SoundManager.Instance.FadeInMusic(PunchScaleTweenDuration);
        }

        /// <summary>
        /// Worked example: 40 coins gathered and 10 from quests give Coins = 50 after the count. A
        /// successful ad then grants 50 − 10 = 40 more coins, disables the button and counts the
        /// display to 50·2 − 10 = 90. The ad start is logged only when a provider exists.
        /// </summary>
        public void DoublePoints()
        {
            AdProvider provider = AdController.Instance.CurrentProvider;

            if (provider != null)
            {
                AnalyticsManager.Instance.AdStart(true, provider.ToString(), "DoubleCoins");
            }

            AdvertisingFlowController.Instance.ShowIncentivizedAd((isSuccess) =>
            {
                if (isSuccess)
                {
                    AnalyticsManager.Instance.AdComplete(true, AdController.Instance.CurrentProvider.ToString(), "DoubleCoins");
                    CurrencyManager.AddFishCoin(Coins - _questCoinsCache);
                    _doublePointsAttentionButton.Off();
                    SetDoubleCoinsButton(false);
                    PlayDoubledAnimation(Coins * 2 - _questCoinsCache);
                }
                else
                {
                    if (AdController.Instance.CurrentProvider != null)
                    {
                        AnalyticsManager.Instance.AdFailed(true, AdController.Instance.CurrentProvider.ToString(), "DoubleCoins");
                    }
                }
            });
        }

        /// <summary>
        /// Interactability, particle and shine always change together.
        /// </summary>
        private void SetDoubleCoinsButton(bool enable)
        {
            _doublePointsButton.interactable = enable;
            _doublePointsButtonParticle.SetActive(enable);
            _doublePointsButtonShine.SetActive(enable);
        }

        private void ResetTweenProperties()
        {
            LevelBonus = 0;
            Coins = 0;
            ScoreCumulated = 0;
            Distance = 0;
        }

        /// <summary>
        /// Coins starts at the quest coins, so the coin count runs from there up to gathered plus
        /// quest coins; for example, 10 goes to 50. ShowCoins writes "0" first, and the tween then
        /// starts from the stored value.
        /// </summary>
        private void ShowAnimatedScoreSequence(CumulativeScore cscore)
        {
            HideScoreText();
            Sequence mySequence = DOTween.Sequence();

            Coins = cscore.CoinsFromQuests;
            mySequence.AppendCallback(() => ShowCoins(cscore.Coins))
                .Append(_coinsLabel.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), PunchScaleTweenDuration, 5, PunchScaleTweenDuration))
                .Append(DOTween.To(() => Coins, x => Coins = x, cscore.Coins + cscore.CoinsFromQuests, NumbersTweenDuration));

            mySequence.AppendCallback(() => ShowLevel())
            .Append(_levelLabel.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), PunchScaleTweenDuration, 5, PunchScaleTweenDuration));
            // With no multiplier there is no count step, and the label keeps the "+0%" written by
            // ShowLevel.
            if (cscore.LevelMultiplier > 0)
            {
                mySequence.Append(DOTween.To(() => LevelBonus, x => LevelBonus = x, cscore.LevelMultiplier, NumbersTweenDuration));
            }

            mySequence.AppendCallback(() =>
            {
                _distance.gameObject.SetActive(true);
                _distanceLabel.gameObject.SetActive(true);
            }).Append(_distanceLabel.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), PunchScaleTweenDuration, 5, PunchScaleTweenDuration))
                .Append(DOTween.To(() => Distance, x => Distance = x, cscore.Distance, NumbersTweenDuration));

            // The last callback repeats FastForwardTween's cleanup and tells the ad flow the
            // distance and whether a continue ad was watched.
            mySequence.AppendCallback(() => ShowTotal())
            .Append(_scoreCumulatedLabel.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), PunchScaleTweenDuration, 5, PunchScaleTweenDuration))
            .Append(DOTween.To(() => ScoreCumulated, x => ScoreCumulated = x, cscore.TotalScore, NumbersTweenDuration))
            .AppendCallback(() => ShowNewHighscore(cscore.TotalScore))
            .AppendCallback(() =>
            {
                _skipTweenButton.gameObject.SetActive(false);
                HardwareButton.IsActive = true;
                AdvertisingFlowController.Instance.RecordGameOver(cscore.Distance, ContinueManager.Instance.ContinueAdWatched);
                AdvertisingFlowController.Instance.CacheInterstitial();
            });
            _tweenSequence = mySequence;
            _tweenSequence.Play();
        }

        /// <summary>
        /// Escape fast-forwards only while the skip button is active in the hierarchy, that is,
        /// while the sequence is still running.
        /// </summary>
        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                if (_skipTweenButton.gameObject.activeInHierarchy)
                {
                    FastForwardTween();
                }
            }
        }

        private void ShowTotal()
        {
            _scoreCumulated.gameObject.SetActive(true);
            _scoreCumulatedLabel.gameObject.SetActive(true);
        }

        private void ShowLevel()
        {
            _levelLabel.gameObject.SetActive(true);
            _level.SetText("+0%");
            _level.gameObject.SetActive(true);
        }

        /// <summary>
        /// The offer depends only on coins gathered in the run, with a strict comparison: a
        /// threshold of 100 offers nothing at 100 and may offer at 101.
        /// </summary>
        private void ShowCoins(int coins)
        {
            if (coins > GameConfigManager.Instance.GameplayConfig.minCoinsForDoubling)
            {
                ShowDoubleButton();
            }

            _coinsLabel.gameObject.SetActive(true);
            _coins.gameObject.SetActive(true);
            _coins.SetText("0");
        }

        /// <summary>
        /// The container shows only when a rewarded video is ready. In either case the button is
        /// re-armed, undoing the disabling from an earlier doubling.
        /// </summary>
        private void ShowDoubleButton()
        {
            if (AdController.Instance.IsAdReady(AdProvider.AdType.VideoNonSkipable, "RewardedAward"))
            {
                AnalyticsManager.Instance.AdOffer(true, AdController.Instance.CurrentProvider.ToString(), "DoubleCoins");
                _doublePointsButtonContainer.SetActive(true);
                _doublePointsAttentionButton.On();
            }
            else
            {
                _doublePointsButtonContainer.SetActive(false);
            }

            DoublePointsAppendCallback();
        }

        /// <summary>
        /// Hides every value, label and the double button and empties their text, so the previous
        /// run's numbers never appear before the reveal.
        /// </summary>
        private void HideScoreText()
        {
            _distance.gameObject.SetActive(false);
            _coins.gameObject.SetActive(false);
            _scoreCumulated.gameObject.SetActive(false);
            _level.gameObject.SetActive(false);

            _distance.SetText(string.Empty);
            _coins.SetText(string.Empty);
            _scoreCumulated.SetText(string.Empty);
            _level.SetText(string.Empty);

            _distanceLabel.gameObject.SetActive(false);
            _coinsLabel.gameObject.SetActive(false);
            _scoreCumulatedLabel.gameObject.SetActive(false);
            _levelLabel.gameObject.SetActive(false);

            _doublePointsButtonContainer.SetActive(false);
        }

        /// <summary>
        /// The punch and the count are both placed at time 0, so they run at the same time.
        /// </summary>
        private void PlayDoubledAnimation(int doubledCoins)
        {
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(_coins.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), PunchScaleTweenDuration, 5, PunchScaleTweenDuration));
            mySequence.Insert(0, DOTween.To(() => Coins, x => Coins = x, doubledCoins, NumbersTweenDuration));
            mySequence.Play();
        }

        /// <summary>
        /// Removing listeners first means repeated calls leave exactly one DoublePoints handler.
        /// </summary>
        private void DoublePointsAppendCallback()
        {
            SetDoubleCoinsButton(true);
            _doublePointsButton.onClick.RemoveAllListeners();
            _doublePointsButton.onClick.AddListener(DoublePoints);
        }

        private void SetTopPlayersButton()
        {
            _topPlayersButton.onClick.RemoveAllListeners();
            _topPlayersButton.onClick.AddListener(TopPlayersClicked);
        }

        /// <summary>
        /// Toggles the score panel. When the score panel is hidden, the top-players button takes
        /// the hardware button and play loses it, and the reverse when it is shown again.
        /// </summary>
        private void TopPlayersClicked()
        {
            bool showScorePanel = _scorePanel.activeInHierarchy == false;
            _topPlayersButton.GetComponent<HardwareButton>().enabled = !showScorePanel;
            _playButton.GetComponent<HardwareButton>().enabled = showScorePanel;
            _scorePanel.SetActive(showScorePanel);
            _gameOverHighscoresPanel.TopPlayersClicked();
        }
    }
}
