/*
 * Shows the rewards for a reached level one tap at a time. On open it hides the three sub-views,
 * reads the level's reward config and splits the rewards into a skins queue and an other-rewards
 * queue. Each tap counts only after the tap-to-continue prompt finishes animating. A tap shows all
 * unlocked skins at once, otherwise grants and shows the next other reward, and closes the panel
 * when both queues are empty, raising RewardsClosed.
 */
using DG.Tweening;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class LevelUpRewardPanel : Panel
    {
        public static BetterEvent RewardsClosed = new BetterEvent(10);

        [SerializeField]
        private LevelUpRewardLevel _level;
        [SerializeField]
        private LevelUpRewardSkins _skins;
        [SerializeField]
        private LevelUpRewardReward _reward;
        [SerializeField]
        private Transform _tapToContinueText;
        private Tween _tapToContinueTween;

        /// <summary>
        /// Skin rewards are kept apart so they are shown together in one step, ahead of any other
        /// reward.
        /// </summary>
        private Queue<Reward> _rewards = new Queue<Reward>();
        private Queue<Reward> _skinsUnlocked = new Queue<Reward>();
        private Button _continueButton;
        /// <summary>
        /// Set only when the prompt tween completes and cleared at the start of each tap, so taps
        /// during an animation are ignored.
        /// </summary>
        private bool _buttonActive;

        void Awake()
        {
            _continueButton = GetComponent<Button>();
            _continueButton.onClick.AddListener(ProgressRewards);

            // Grows the prompt from zero to its normal scale after a 0.5s delay. It is kept alive
            // so it can be restarted after every step.
            _tapToContinueTween = _tapToContinueText
                .DOScale(0, 0.7f)
                .From()
                .SetEase(Ease.OutBack)
                .SetAutoKill(false)
                .SetDelay(0.5f)
                .Pause()
                .OnComplete(EnableButton);
        }

        public override void OnOpen()
        {
            base.OnOpen();
            ShiningSFX.Play();
            _level.gameObject.SetActive(false);
            _skins.gameObject.SetActive(false);
            _reward.gameObject.SetActive(false);
            Show(DolphyDashQuestManager.Instance.Level.Level);
        }

        public void Show(int newLevel)
        {
            // When the level has no reward entry, nothing is queued and the prompt is not started.
            LevelRewardData? rewardData = GameConfigManager.Instance.LevelConfig.GetRewardForLevel(newLevel);
            if (rewardData != null)
            {
                LevelRewardData reward = rewardData.Value;
                foreach (Reward r in reward.Rewards)
                {
                    if (r.type == RewardType.Skin)
                    {
                        _skinsUnlocked.Enqueue(r);
                    }
                    else
                    {
                        _rewards.Enqueue(r);
                    }
                }

                _level.ShowLevel(newLevel);
                _tapToContinueTween.Restart();
            }
        }

        private void EnableButton()
        {
            _buttonActive = true;
        }

        private void ProgressRewards()
        {
            if (_buttonActive)
            {
                _buttonActive = false;

                // All three sub-views close before the next step opens one of them.
                _level.Close();
                _skins.Close();
                _reward.Close();

                // Try pop skins.
                if (_skinsUnlocked.Count > 0)
                {
                    _skins.SetSkins(_skinsUnlocked.ToArray());
                    _skinsUnlocked.Clear();
                    _tapToContinueTween.Restart();
                }
                // Otherwise pop other rewards.
                else if (_rewards.Count > 0)
                {
                    Reward reward = _rewards.Dequeue();
                    _reward.ShowReward(reward);
                    // Each non-skin reward is granted through RewardManager as it is shown.
                    RewardManager.Instance.AddReward(reward, RewardOrigin.LevelUp);
                    _tapToContinueTween.Restart();
                }
                // Close if all rewards have been collected.
                else
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Stops the shine sound, notifies RewardsClosed listeners, then pops the panel.
        /// </summary>
        private void Close()
        {
            ShiningSFX.Stop();
            RewardsClosed.Invoke();
            Pop();
        }
    }
}
