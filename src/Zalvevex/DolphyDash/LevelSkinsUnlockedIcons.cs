/*
 * Shows one pooled icon per Skin reward in a level's rewards, returning the previous icons to the
 * pool first. Each reward's value is parsed as a Skin enum name, which LevelRewardsList produces
 * from skin.Name.ToString(); Enum.Parse throws if the text names no member.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
  /// <summary>
  /// This class shows the icons of the skins unlocked by a level's rewards
  /// </summary>
  public class LevelSkinsUnlockedIcons : Base {

		[SerializeField]
		private GameObject _skinRewardPrefab;
		private List<GameObject> _children = new List<GameObject>();

		public void SetSkins(Reward[] aRewards) {
			foreach(GameObject child in _children) {
				ObjectPoolManager.DestroyPooled(child);
			}
			_children.Clear();
			foreach (Reward reward in aRewards) {
				if (reward.type == RewardType.Skin) {
					GameObject child = ObjectPoolManager.CreatePooled(_skinRewardPrefab);
					child.transform.SetParent(transformCached);
					// SetParent keeps world position and may change the local scale, so the
					// prefab's scale is restored after it.
					child.transform.localScale = _skinRewardPrefab.transform.localScale;
					child.GetComponent<SkinIcon>().SetSkin((Skin) System.Enum.Parse(typeof(Skin), reward.value));
					_children.Add(child);
				}

			}
		}
	}
}
