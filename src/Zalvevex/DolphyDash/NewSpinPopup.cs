/*
 * Free-spin popup. SetSpins fills the icon panel and the "Nx" text, then plays the reward's
 * scale-in. When that ends, the sparks play and the tap-to-continue prompt pops in.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;

namespace Zalvevex.DolphyDash {
    public class NewSpinPopup : Panel {
        public static bool isOpen { get; private set; }

        [SerializeField]
        GameObject _reward;
        [SerializeField]
        FreeSpinsCountPanel _freeSpinsCountPanel;
        [SerializeField]
        TextMeshProUGUI _text;
        [SerializeField]
        ParticleSystem _sparks;
        [SerializeField]
        Transform _tapToContinue;

        Tween _rewardTween;
        Sequence _tapToContinueTween;

        void Awake() {
            WheelOfFortuneManager.FreeSpinsClaimed.Add(claimed => { Push(); SetSpins(claimed); });
            _tapToContinueTween = DOTween.Sequence();
            // From() makes the prompt grow from scale 0 to its set scale. SetAutoKill(false) keeps
            // the sequence for Restart and Rewind.
            _tapToContinueTween.Append(_tapToContinue.DOScale(0.0f, 0.5f).From());
            _tapToContinueTween.SetAutoKill(false);

            // Built paused and kept alive, so SetSpins starts it and OnComplete chains PlaySparks.
            _rewardTween = _reward.transform
                .DOScale(0, 0.5f)
                .From()
                .SetEase(Ease.OutQuad)
                .SetAutoKill(false)
                .OnComplete(PlaySparks)
                .Pause();
        }

        public override void OnOpen() {
            base.OnOpen();
            isOpen = true;
        }

        public override void OnClose() {
            base.OnClose();
            // Rewinding returns the prompt to scale 0, so it stays hidden until the next
            // PlaySparks.
            _tapToContinueTween.Rewind();
            isOpen = false;
        }

        public void SetSpins(int count) {
            _freeSpinsCountPanel.SetupIcons(count);
            _text.text = count.ToString() + "x " + LocalizationManager.GetLocalizedText("SpinReward");
            _rewardTween.Restart();
        }

        void PlaySparks() {
            _tapToContinueTween.Restart();
            _sparks.Play();
        }
    }
}
