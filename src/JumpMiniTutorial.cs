/*
 * Builds a paused DOTween sequence in Awake for a jump hint. The text pops in, the hand image
 * appears while its parent rotates 40° about Z, and three circles grow and fade in a 0.4 s
 * stagger. Then the hand swings back and everything shrinks or fades out. PlayTween replays it
 * from the start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JumpMiniTutorial : MonoBehaviour
{
    [SerializeField]
    protected Transform _text;

    [SerializeField]
    protected Transform _handPosition;

    [SerializeField]
    protected Transform _handImage;

    [SerializeField]
    protected Transform _circle1;

    [SerializeField]
    protected Transform _circle2;

    [SerializeField]
    protected Transform _circle3;

    private Sequence _tween;

    private void Awake()
    {
        _tween = DOTween.Sequence();
        _tween.Insert(0f, _text.DOScale(0f, 0.4f).From().SetEase(Ease.OutBack));
        _tween.Insert(0.4f, _handImage.DOScale(0.6f, 0.4f).From());
        _tween.Insert(0.4f, _handImage.GetComponent<Image>().DOFade(0f, 0.2f).From());
        // The rotation goes on the parent transform, so the hand image swings around it while its
        // scale and fade are animated separately.
        _tween.Insert(0.4f, _handPosition.DORotate(40f * Vector3.forward, 0.6f));

        // Each circle grows from zero over 0.7 s and starts a 0.3 s fade 0.5 s in, so the fade
        // ends as the growth ends: 1.1 + 0.7 = 1.8 = 1.6 + 0.3.
        _tween.Insert(1.1f, _circle1.DOScale(0f, 0.7f).From());
        _tween.Insert(1.6f, _circle1.GetComponent<Image>().DOFade(0f, 0.3f));

        _tween.Insert(1.5f, _circle2.DOScale(0f, 0.7f).From());
        _tween.Insert(2.0f, _circle2.GetComponent<Image>().DOFade(0f, 0.3f));

        _tween.Insert(1.9f, _circle3.DOScale(0f, 0.7f).From());
        _tween.Insert(2.4f, _circle3.GetComponent<Image>().DOFade(0f, 0.3f));

        _tween.Insert(2.7f, _handPosition.DORotate(Vector3.zero, 0.6f));
        _tween.Insert(2.9f, _handImage.DOScale(0.6f, 0.4f));
        _tween.Insert(3.1f, _handImage.GetComponent<Image>().DOFade(0f, 0.2f));
        _tween.Insert(2.9f, _text.DOScale(0f, 0.4f));

        // Kept alive and paused so Restart can replay it.
        _tween.SetAutoKill(false).Pause();
    }

    public void PlayTween()
    {
        _tween.Restart(true);
    }
}
