using Zalvevex.Common.GUI;
using Zalvevex.Common.Http;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
  /// <summary>
  /// This class represents the Element of LevelRewardsList
  /// It displays the information about the level in the line desposited by container.
  /// </summary>
	public class LevelRewardsListElement : ScrolledListElement<LevelReward> {

		[SerializeField]
		private TextMeshProUGUI _levelLabel;
		[SerializeField]
		private LevelRewardsIcons _rewardsIcons;
		[SerializeField]
		private LevelSkinsUnlockedIcons _skinsIcons;

		protected override void Refresh() {
			_levelLabel.SetText(DataCache.Level.ToString());
			_rewardsIcons.SetRewards(DataCache.Rewards.ToArray());
			_skinsIcons.SetSkins(DataCache.Rewards.ToArray());
		}
	}
}
