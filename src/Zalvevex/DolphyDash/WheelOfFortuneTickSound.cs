/*
 * Plays a tick through this object's SoundPlayer each time the wheel indicator reports contact
 * with a pole.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class WheelOfFortuneTickSound : MonoBehaviour
    {
        private SoundPlayer _player;

        private void Awake()
        {
            _player = GetComponent<SoundPlayer>();
            WheelOfFortuneIndicator.ContactWithPole.Add(PlaySound);
        }

        private void PlaySound()
        {
            _player.Play(true, false);
        }
    }
}
