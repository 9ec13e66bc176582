/*
 * Creatable asset that holds an array of WOFRewardData entries.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	[System.Serializable, CreateAssetMenu]
	public class WheelOfFortuneConfig : ScriptableObject
	{
		public WOFRewardData [] rewardsData;
	}
}
