/*
 * Drives the wheel audio through the three spin events. On start, the music fades out over 0.35 s
 * and the spin sound plays. As the spin is ending, that sound stops and the child's sound plays.
 * On the end event, the music fades back in over 0.35 s.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class WheelOfFortuneSpinningSound : MonoBehaviour
    {
        private AudioSource _spinning, _yuhuu;

        private void Awake()
        {
            _spinning = GetComponent<AudioSource>();
            // The second AudioSource is expected on the first child.
            _yuhuu = transform.GetChild(0).GetComponent<AudioSource>();

            WheelOfFortune.SpinStarted.Add(OnSpinStarted);
            WheelOfFortune.SpinEnding.Add(OnSpinEnding);
            WheelOfFortune.SpinEnded.Add(OnSpinEnded);
        }

        private void OnSpinStarted()
        {
            Manager<SoundManager>.Instance.FadeOutMusic(0.35f);
            _spinning.Play();
        }

        private void OnSpinEnding()
        {
            _spinning.Stop();
            _yuhuu.Play();
        }

        private void OnSpinEnded()
        {
            Manager<SoundManager>.Instance.FadeInMusic(0.35f);
        }

        private void Update()
        {
        }
    }
}
