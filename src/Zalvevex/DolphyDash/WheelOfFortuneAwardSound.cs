/*
 * Plays the attached sound each time the wheel announces a gained reward; the reward value itself
 * is ignored.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortuneAwardSound : MonoBehaviour
	{
		private SoundPlayer _player;

		private void Awake()
		{
			_player = GetComponent<SoundPlayer>();
			WheelOfFortune.RewardGained.Add(OnRewardGained);
		}

		private void OnRewardGained(Reward aReward)
		{
			_player.Play(true, false);
		}
	}
}
