/*
 * Lays out one pooled reward item per wheel slot in a ring around the wheel's centre. When a slot
 * wins, it pulses that item and fires sparks at its icon. InitRewards must run before
 * AnimateReward, which indexes the array that InitRewards fills.
 */
using DG.Tweening;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class WheelOfFortuneRewards : MonoBehaviour
    {
        [SerializeField] protected GameObject _rewardPrefab;
        [SerializeField] private ParticleSystem _sparks;

        private Transform[] _rewards;

        public void InitRewards(Reward[] rewards)
        {
            _rewards = new Transform[rewards.Length];

            float step = 360f / rewards.Length;
            for (int i = 0; i < rewards.Length; i++)
            {
                // Slots start at the top (90°) and are shifted back half a step. For example, 4
                // rewards give step 90 and angles 45, 135, 225 and 315.
                float angle = 90 + (i - 0.5f) * step;
                float radius = 0.66f * GetComponent<RectTransform>().rect.width;
                GameObject rewardItem = ObjectPoolManager.CreatePooled(_rewardPrefab,
                    transform.position + (radius * (Vector3.up * Mathf.Sin(angle * Mathf.PI / 180) + Vector3.right * Mathf.Cos(angle * Mathf.PI / 180))), 
                    Quaternion.Euler(0, 0, angle));
                _rewards[i] = rewardItem.transform;
                _rewards[i].SetParent(transform);
                _rewards[i].localScale = Vector3.one;
                // i % 2 alternates the material 0, 1, 0, 1 between neighbouring slots.
                rewardItem.GetComponent<WheelOfFortuneReward>().SetReward(rewards[i], i % 2);
            }
        }

        public void AnimateReward(int rewardIndex)
        {
            // Two yoyo loops grow the item to 1.15 and back, taking 0.3 s each way.
            _rewards[rewardIndex].DOScale(1.15f * Vector3.one, 0.3f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.OutBack)
                .Play();

            Timer.InvokeDelayed(0.2f, PlayParticles);
            // The sparks move at once but play 0.2 s later. Find returns null when the item has no
            // child named "Icon".
            _sparks.transform.position = _rewards[rewardIndex].Find("Icon").position;
        }

        private void PlayParticles()
        {
            _sparks.Play();
        }
    }
}
