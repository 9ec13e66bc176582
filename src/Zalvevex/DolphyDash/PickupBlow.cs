/*
 * Each enable shows the animation object and starts the shared fish bubble blow animation; when it
 * finishes, the particles play once and the animation object is hidden.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
public class PickupBlow : MonoBehaviour
{
  [SerializeField] protected GameObject _animationObject;
  [SerializeField] protected ParticleSystem _particleSystem;
  private bool _isPlaying;

	void Start()
	{
    FishBubbleBlowAnimation.AnimationFinished.Add(AnimationFinished);
	}

  private void AnimationFinished()
  {
    if (_isPlaying)
    {
      _particleSystem.Play();
    }

    _isPlaying = false;
    _animationObject.SetActive(false);
  }

	void OnEnable()
	{
    _isPlaying = true;
    _animationObject.SetActive(true);
    FishBubbleBlowAnimation.Instance.PlayAnimation();
	}
}
}
