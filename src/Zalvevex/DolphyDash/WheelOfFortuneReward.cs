/*
 * Shows one reward slot on the wheel: its image, its amount text in a chosen material, and an
 * animation for doubling the reward.
 */
using DG.Tweening;
using Zalvevex;
using Zalvevex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.DolphyDash;

namespace Zalvevex.DolphyDash
{
	public class WheelOfFortuneReward : MonoBehaviour
	{
		[SerializeField]
		protected Image _rewardImage;
		[SerializeField]
		protected TextMeshProUGUI _rewardText;
		[SerializeField]
		protected MaterialWithGrayOut[] _textMaterials;
		[SerializeField]
		ParticleSystem _doubleParticle;
		Transform transformCached;
		public Transform RewardPosition { get; set; }
		public void Awake()
		{
			transformCached = transform;
			RewardPosition = _rewardImage.transform;
		}
		public void SetReward(Reward aReward, int material)
		{
			// Sets the local scale from the current world scale. For example, under a parent at
			// 0.5 with local scale 1, this gives a local scale of 6.6, which is a world scale of
			// 3.3.
			transform.localScale = Vector3.one * 3.3f / transform.lossyScale.x;
			_rewardImage.sprite = Manager<RewardManager>.Instance.GetRewardImage(aReward.type);
			// The material value indexes _textMaterials, so it must lie within that array's
			// bounds.
			_rewardText.GetComponent<GrayOutText>().SetMaterial(_textMaterials[material]);
			_rewardText.SetText(Manager<RewardManager>.Instance.GetRewardText(aReward));
		}

		public void DoubleReward(Reward baseReward)
		{
			// The text grows to 2.5 times its size over half a second and then shrinks back. The
			// doubled amount, the particles and RewardGained all happen at the peak. The event
			// receives baseReward, not the doubled value.
			var sequence = DOTween.Sequence();
			sequence.Append(_rewardText.DOScale(2.5f, 0.5f).SetEase(Ease.InExpo))
					.AppendCallback(() =>
					{
						_rewardText.SetText(Manager<RewardManager>.Instance.GetRewardText(baseReward.GetDoubled()));
						_doubleParticle.Play();
						WheelOfFortune.RewardGained.Invoke(baseReward);
					})
					.Append(_rewardText.DOScale(1, 0.5f).SetEase(Ease.OutExpo));
			sequence.Play();
		}
	}
}
