using Zalvevex.Common.GUI;
using Zalvevex.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
  /// <summary>
  /// This class represents LevelRewards panel with the list of LevelRewardsList.
  /// </summary>
  public class LevelRewardsPanel : Panel {

		[SerializeField]
		private TextMeshProUGUI _level;

		private void OnEnable() {
			_level.SetText(DolphyDashQuestManager.Instance.Level.Level.ToString());
		}

		private void Update() {
		}
	}
}
