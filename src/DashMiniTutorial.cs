/*
 * Builds one paused DOTween sequence in Awake that animates a dash hint. The text pops in, and the
 * hand fades and slides onto its rest spot. The hand then taps three times, each tap showing the
 * rays growing from half to full scale for 0.3 s before they hide, and at the end the hand and
 * text shrink away. PlayTween replays the prebuilt sequence from the start, so Awake must have run
 * before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DashMiniTutorial : MonoBehaviour
{
    [SerializeField]
    protected Transform _text;

    [SerializeField]
    protected Transform _hand;

    [SerializeField]
    protected Transform _rays;

    /// <summary>
    /// Resting local position of the hand, read once in Awake; every tap lands back here.
    /// </summary>
    private Vector3 _handTapPosition;

    private Vector3 _handRaisedPosition;

    private Sequence _tween;

    private Tween[] _rayMoveTweens;

    private void Awake()
    {
        _handTapPosition = _hand.transform.localPosition;
        // Raised pose is 20 units right and 60 up from the rest position.
        _handRaisedPosition = _handTapPosition + new Vector3(20f, 60f);

        // Rays start at half scale and hidden; the first two tap callbacks restore this state
        // after each burst.
        _rays.localScale = 0.5f * Vector3.one;
        _rays.gameObject.SetActive(false);

        _tween = DOTween.Sequence();
        _tween.Insert(0f, _text.DOScale(0f, 0.4f).From().SetEase(Ease.OutBack));
        _tween.Insert(0.4f, _hand.DOScale(0.6f, 0.2f).From());
        _tween.Insert(0.4f, _hand.GetComponent<Image>().DOFade(0f, 0.2f).From());
        // With From() the hand starts 30 right and 100 up of its rest and moves down onto it over
        // 0.35 s, arriving at 0.75 s, exactly when the first rays appear.
        _tween.Insert(0.4f, _hand.DOLocalMove(_hand.transform.localPosition + new Vector3(30f, 100f), 0.35f).From());
        _tween.InsertCallback(0.75f, () => _rays.gameObject.SetActive(true));
        _tween.Insert(0.75f, _rays.DOScale(1f, 0.3f));
        _tween.InsertCallback(1.05f, () => { _rays.localScale = 0.5f * Vector3.one; _rays.gameObject.SetActive(false); });
        // Each tap cycle rises for 0.35 s, drops for 0.35 s and shows rays on landing, e.g. 1.017
        // + 0.35 = 1.367 and 1.367 + 0.35 = 1.717.
        _tween.Insert(1.017f, _hand.DOLocalMove(_handRaisedPosition, 0.35f));
        _tween.Insert(1.367f, _hand.DOLocalMove(_handTapPosition, 0.35f));
        _tween.InsertCallback(1.717f, () => _rays.gameObject.SetActive(true));
        _tween.Insert(1.717f, _rays.DOScale(1f, 0.3f));
        _tween.InsertCallback(2.017f, () => { _rays.localScale = 0.5f * Vector3.one; _rays.gameObject.SetActive(false); });
        _tween.Insert(1.983f, _hand.DOLocalMove(_handRaisedPosition, 0.35f));
        _tween.Insert(2.333f, _hand.DOLocalMove(_handTapPosition, 0.35f));
        _tween.InsertCallback(2.683f, () => _rays.gameObject.SetActive(true));
        _tween.Insert(2.683f, _rays.DOScale(1f, 0.3f));
        _tween.InsertCallback(2.983f, () => _rays.gameObject.SetActive(false));
        _tween.Insert(2.95f, _hand.DOLocalMove(_handRaisedPosition, 0.35f));
        _tween.Insert(2.95f, _hand.DOScale(0.6f, 0.4f));
        _tween.Insert(3.1f, _hand.GetComponent<Image>().DOFade(0f, 0.2f));
        _tween.Insert(2.9f, _text.DOScale(0f, 0.4f));

        // SetAutoKill(false) keeps the sequence alive after it completes so PlayTween can replay
        // it; Pause stops it running as soon as it is built.
        _tween.SetAutoKill(false).Pause();
    }

    public void PlayTween()
    {
        // Rewinds the sequence to time zero and plays it again.
        _tween.Restart(true);
    }
}
