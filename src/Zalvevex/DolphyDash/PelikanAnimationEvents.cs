/*
 * Plays the assigned wing sound and growl clip on demand; WingSound passes two true flags to
 * SoundPlayer.Play.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
  public class PelikanAnimationEvents : MonoBehaviour
  {
    [SerializeField] protected SoundPlayer _wingSound;
    [SerializeField] protected AudioSource _growlSound;

    public void GrowlSound()
    {
      _growlSound.Play();
    }

    public void WingSound()
    {
      _wingSound.Play(true, true);
    }
  }
}
