/*
 * Drives one shared looping sound through static members. Awake stores this object's AudioSource,
 * Play starts it and fades the volume to 1 over 0.2 s, and Stop fades it to 0, then stops it. Each
 * call kills the previous fade first, so a Play and a Stop never animate the volume at once.
 */
using UnityEngine;
using DG.Tweening;

public class ShiningSFX : MonoBehaviour 
{
    private static AudioSource _audioSource;
    private static Tween _fade;

	private void Awake () 
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public static void Play()
    {
        _fade.Kill();
        _audioSource.Play();
        _fade = DOTween.To(() => _audioSource.volume, x => _audioSource.volume = x, 1f, 0.2f);
    }

    public static void Stop()
    {
        _fade.Kill();
        _fade = DOTween.To(() => _audioSource.volume, x => _audioSource.volume = x, 0f, 0.2f).OnComplete(() => _audioSource.Stop());
    }
}
