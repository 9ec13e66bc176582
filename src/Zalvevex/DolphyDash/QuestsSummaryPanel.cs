/*
 * Plays an end-of-run summary of completed quests as one DOTween sequence. Open shows the panel,
 * binds the next button, builds the sequence and plays it at normal speed. Each quest gets a row
 * animation, its award, a coin-label pulse and a level star, and a level-up pauses the sequence
 * until the reward panel reports that it has closed. The skip button or Escape fast-forwards at
 * 100× speed, and Close finishes the sequence with its callbacks and destroys the rows.
 */
using System.Collections.Generic;
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class QuestsSummaryPanel : Base
    {
        [SerializeField]
        private Transform _questsContainer;
        [SerializeField]
        private Button _nextButton;
        [SerializeField]
        private LevelPanel _levelPanel;
        [SerializeField]
        private GameObject _questElementPrefab;
        [SerializeField]
        private Transform _coinsLabel;
        [SerializeField]
        private Button _skipTweenButton;
        [SerializeField]
        private LevelUpRewardPanel _levelUpRewards;

        private List<GameObject> _elements;
        private Sequence _tweenSequence;

        protected override void Awake()
        {
            base.Awake();
            LevelUpRewardPanel.RewardsClosed.Add(OnRewardsClosed);
        }

        public void Open(UnityEngine.Events.UnityAction backButtonCallback)
        {
            gameObjectCached.SetActive(true);
            _levelPanel.SetLevel(DolphyDashQuestManager.Instance.Level);
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(backButtonCallback);
            SetSkipTweenButton();
            CreateSequence();
            _tweenSequence.timeScale = 1;
            _tweenSequence.Play();
        }

        private void SetSkipTweenButton()
        {
            if (_skipTweenButton != null)
            {
                // The hardware back button stays off while the animation can be skipped;
                // fast-forwarding or the final sequence callback turns it back on.
                HardwareButton.IsActive = false;
                _skipTweenButton.onClick.RemoveAllListeners();
                _skipTweenButton.onClick.AddListener(FastForwardTween);
                _skipTweenButton.gameObject.SetActive(true);
            }
        }

        private void FastForwardTween()
        {
            _tweenSequence.timeScale = 100;
            HardwareButton.IsActive = true;
        }

        private void CreateSequence()
        {
            _elements = new List<GameObject>();
            // AddStarTween writes this for each quest while the sequence is built, so level-ups
            // are decided at build time, not during playback.
            bool levelUp;

            var seq = DOTween.Sequence();

            foreach (var completedQuest in DolphyDashQuestManager.Instance.QuestsCompletedInRun)
            {
                var go = Instantiate(_questElementPrefab);
                var script = go.GetComponent<CompletedQuestElement>();
                _elements.Add(go);

                // The foreach variables are fresh on each iteration, so each callback shows and
                // awards its own quest.
                seq.AppendCallback(() =>
                {
                    script.Show(completedQuest, _questsContainer);
                });

                seq.Append(go.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.5f, 5, 0.2f))
                   .AppendCallback(() => { script.Checkmark.gameObject.SetActive(true); })
                   .Append(script.Checkmark.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 5, 0.2f))

                   .AppendCallback(() =>
                   {
                       // The award is granted at every speed; only the currency animation below is
                       // skipped when fast-forwarding.
                       DolphyDashQuestManager.Instance.AwardGiven(completedQuest);
                       if (_tweenSequence.timeScale == 1)
                       {
                           // Flies coins from the row's OtherInfo/RewardsPanel child, using the
                           // award amount from the quest cast to QuestWithAwardImplementation.
                           CurrencyAnimation.Instance.CurrencyAdded((completedQuest as QuestWithAwardImplementation).GetAwardAmount(), script.transform.Find("OtherInfo").Find("RewardsPanel").transform.position, AnalyticsManager.CurrencyType.Soft);
                       }
                   })

                   .Append(_coinsLabel.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1.0f, 5, 0.2f))
                   .Append(_levelPanel.AddStarTween(out levelUp));

                if (levelUp) {
                    seq.AppendCallback(LevelUpRewards);
                }
                seq.AppendInterval(0.3f);
            }

            seq.AppendCallback(() =>
            {
                // Runs after all quests: clears the given awards, restores the hardware button and
                // hides the skip button.
                DolphyDashQuestManager.Instance.ClearGivenAwards();
                HardwareButton.IsActive = true;
                if (_skipTweenButton != null)
                    _skipTweenButton.gameObject.SetActive(false);
            });

            _tweenSequence = seq;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && _skipTweenButton != null && _skipTweenButton.gameObject.activeInHierarchy)
            {
                FastForwardTween();
            }
        }

        private void LevelUpRewards()
        {
            _tweenSequence.Pause();
            _levelUpRewards.Push();
        }

        private void OnRewardsClosed()
        {
            _tweenSequence.Play();
        }

        public void Close()
        {
            gameObjectCached.SetActive(false);
            // Completing with callbacks runs every callback not yet reached, including AwardGiven
            // and ClearGivenAwards, when the panel closes mid-animation.
            _tweenSequence?.Complete(true);
            _elements?.ForEach(Destroy);
        }

    }
}
