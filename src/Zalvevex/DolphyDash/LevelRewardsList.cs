/*
 * Lists the rewards of every level above the player's current level up to the configured MaxLevel,
 * in a pooled scroll list. Each LevelReward pairs a level with rewards taken from the level config
 * plus a Skin reward for each skin whose LevelForSoftBuy equals that level. The list is built
 * once, on the first enable, and each later enable drops levels the player has reached before
 * loading the view. Top and bottom bars are shown unless the list is scrolled to that edge.
 */
using System.Collections;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Common.Http;
using Zalvevex.DolphyDash;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
	/// <summary>
	/// This struct represents each levels' reward
	/// </summary>
	public struct LevelReward {
		public int Level;
		public List<Reward> Rewards;

		/// <summary>
		/// Copies the array into a new list so skin rewards can be added later; a null array gives
		/// an empty list.
		/// </summary>
		public LevelReward(int level, Reward[] rewards) {
			Level = level;
			Rewards = new List<Reward>();
			if (rewards != null) {
				foreach (Reward r in rewards) {
				Rewards.Add(r);
				}
			}
		}
	}
	/// <summary>
	/// This class represents the list of rewards for the levels above the player's current level
	/// </summary>
	public class LevelRewardsList : ScrollListPooled<LevelReward> {

		[SerializeField]
		private GameObject _topBar;

		[SerializeField]
		private GameObject _botBar;
		[SerializeField]
		private GameObject _maxLevelText;
		protected ScrollRect _scrollRect;
		private bool _initialized;

		/// <summary>
		/// OnEnable calls this on every enable, so the flag makes base.Init run only once.
		/// </summary>
		public override void Init() {
			if(!_initialized)
				base.Init();
			_initialized = true;
		}

		private int _lastPlayerPosition;

		protected override void Awake() {
			base.Awake();
			_lastPlayerPosition = -1;
			ScrolledToTop.Add(OnScrolledToTop);
			ScrolledToBot.Add(OnScrolledToBot);

		}

		private void OnScrolledToTop(bool isOnTop) {
			// The top bar shows whenever there is content above, that is, when not scrolled to the
			// top.
			_topBar.SetActive(!isOnTop);
		}

		private void OnScrolledToBot(bool isOnBot) {
			_botBar.SetActive(!isOnBot);
		}

		private List<LevelReward> _levelRewards;
		public override void OnEnable() {
			Init();
			base.OnEnable();
			_scrollRect = GetComponent<ScrollRect>();
			// LoadView runs after Init and base.OnEnable, so the base list is set up before data
			// arrives.
			LoadView(GetFutureRewards());
			_maxLevelText.SetActive(DolphyDashQuestManager.Instance.IsMaxLevel);
		}

		private void InitLevelRewards() {
			if(_levelRewards == null) {
				_levelRewards = new List<LevelReward>();
				LevelReward lr;
				int rewardsIt = 0;
				// Moves the cursor past config entries at or below the current level, assuming
				// ascending order. With level 4 and rewards for levels 2, 5 and 8, it stops at
				// index 1.
				for (; rewardsIt < Manager<GameConfigManager>.Instance.LevelConfig.rewards.Length; rewardsIt++) {
					if(Manager<GameConfigManager>.Instance.LevelConfig.rewards[rewardsIt].Level > DolphyDashQuestManager.Instance.Level.Level) {
						break;
					}
				}
				for (int i = DolphyDashQuestManager.Instance.Level.Level + 1; i <= Manager<GameConfigManager>.Instance.LevelConfig.MaxLevel; i++) {
					
					// Each level takes the entry at the cursor only when the levels match.
					// Continuing the example, level 5 takes entry 1 and the cursor moves to 2,
					// while level 6 gets an empty reward list.
					if (Manager<GameConfigManager>.Instance.LevelConfig.rewards.Length > rewardsIt && Manager<GameConfigManager>.Instance.LevelConfig.rewards[rewardsIt].Level == i) {
						lr = new LevelReward(i, Manager<GameConfigManager>.Instance.LevelConfig.rewards[rewardsIt].Rewards);
						rewardsIt++;
					} else {
						lr = new LevelReward(i, null);

					}
					// The skin config is scanned for each level, so a skin whose LevelForSoftBuy
					// is 6 adds a Skin reward, named by the skin, to level 6.
					SkinData[] skins = Manager<GameConfigManager>.Instance.SkinsConfig.skins;
					foreach (SkinData skin in skins) {
						if(skin.LevelForSoftBuy == i) {
							lr.Rewards.Add(new Reward(RewardType.Skin, skin.Name.ToString()));
						}
					}

					_levelRewards.Add(lr);
				}
			}
		}

		private IEnumerable<LevelReward> GetFutureRewards() {
			InitLevelRewards();
			// The list is built only once, so after the player levels up, entries at or below the
			// new level are removed here rather than rebuilt.
			_levelRewards.RemoveAll(levelReward => levelReward.Level <= DolphyDashQuestManager.Instance.Level.Level);
			return _levelRewards;
		}

		/// <summary>
		/// scrolls to the next level
		/// </summary>
		private void ScrollToLevel() {
			ScrollTo(DolphyDashQuestManager.Instance.Level.Level+1);
			HeightCalculated.Remove(ScrollToLevel);
		}

		private IEnumerable<User> GetHighscoreListData(GetLeaderboardsResult result) {
			// Numbers the players in place from 1, in the order the result gives them.
			for (int i = 0; i < result.TopPlayers.Count; i++) {
				result.TopPlayers[i].PlaceNo = i + 1;
			}
			return result.TopPlayers;
		}

		public void ShowList() {
			viewportIfExists.gameObject.SetActive(true);
		}
	}
}
