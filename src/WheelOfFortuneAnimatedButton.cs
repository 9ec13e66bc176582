/*
 * Animates a spin-button icon: the wheel turns in endless 45-degree steps, and each finished step
 * restarts a pointer tick that swings out and back. Play and Pause only affect the wheel loop.
 */
using DG.Tweening;
using UnityEngine;

public class WheelOfFortuneAnimatedButton : MonoBehaviour
{
	[SerializeField] private Transform _wheel;
	[SerializeField] private Transform _pointer;
	[SerializeField] private float _angluarVelocity = 90.0f;
	private Tween _rotationTween;
	private Tween _pointerTween;

	private void Awake()
	{
		_pointerTween = _pointer.DORotate(Vector3.forward * 25.0f, 15.0f / _angluarVelocity, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).Pause();
		// At 90 degrees per second, each 45-degree step takes 0.5 s.
		_rotationTween = _wheel.DORotate(Vector3.back * 45.0f, 45.0f / _angluarVelocity, RotateMode.LocalAxisAdd).SetRelative().SetAutoKill(false).OnStepComplete(DoPointerTick).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
	}

	private void DoPointerTick()
	{
		_pointerTween.Restart();
	}

	public void Play()
	{
		_rotationTween.Play();
	}
	
	public void Pause()
	{
		_rotationTween.Pause();
	}
}
