/*
 * Plays this object's SoundPlayer whenever the dolphin acceleration-sound animation event fires.
 * The handler is added in OnEnable and removed in OnDisable, so a disabled object plays nothing.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    public class LowJumpSound : MonoBehaviour
    {
        private SoundPlayer _soundPlayer;

        private void Awake()
        {
            _soundPlayer = GetComponent<SoundPlayer>();
        }

        void OnEnable()
        {
            DolphinAnimationEvents.AccelerationSoundAnimationEvent.Add(PlaySound);
        }

        private void OnDisable()
        {
            DolphinAnimationEvents.AccelerationSoundAnimationEvent.Remove(PlaySound);
        }

        void PlaySound()
        {
            _soundPlayer.Play();
        }
    }
}
