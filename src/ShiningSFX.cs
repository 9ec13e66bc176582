using UnityEngine;
using DG.Tweening;

public class ShiningSFX : MonoBehaviour 
{
    private static AudioSource _audioSource;

	private void Awake () 
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public static void Play()
    {
        _audioSource.Play();
        DOTween.To(() => _audioSource.volume, x => _audioSource.volume = x, 1f, 0.2f);
    }

    public static void Stop()
    {
        DOTween.To(() => _audioSource.volume, x => _audioSource.volume = x, 0f, 0.2f).OnComplete(() => _audioSource.Stop());
    }
}
