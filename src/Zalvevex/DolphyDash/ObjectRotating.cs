/*
 * Keeps an object turning in one of two ways, chosen once in Awake: a steady spin that adds the
 * same random local rotation every period without end, or a chain of eased turns, each ending at a
 * fresh random angle inside the min/max limits. Awake builds one paused tween, enabling the
 * component plays it and disabling pauses it, so the object stops mid-turn and later resumes from
 * there.
 */
namespace Zalvevex.DolphyDash
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using DG.Tweening;

    internal class ObjectRotating : MonoBehaviour
    {
        [SerializeField]
        protected bool _constantRotationSpeed;

        [SerializeField]
        protected Vector3 _rotationConstrainsMin;

        [SerializeField]
        protected Vector3 _rotationConstrainsMax;

        [SerializeField]
        protected Transform _objectToRotate;

        [SerializeField]
        protected float _rotationTime = 1f;

        private Tweener _tweener;

        private Vector3 _value;

        private void Awake()
        {
            if (_objectToRotate == null)
            {
                _objectToRotate = transform;
            }

            // Each axis picks a random point between its limits; for example, min x 0, max x 90
            // and a draw of 0.5 give 45.
            _value = new Vector3(Mathf.Lerp(_rotationConstrainsMin.x, _rotationConstrainsMax.x, UnityEngine.Random.Range(0f, 1f)),
                                 Mathf.Lerp(_rotationConstrainsMin.y, _rotationConstrainsMax.y, UnityEngine.Random.Range(0f, 1f)),
                                 Mathf.Lerp(_rotationConstrainsMin.z, _rotationConstrainsMax.z, UnityEngine.Random.Range(0f, 1f)));

            if (_constantRotationSpeed)
            {
                // Relative incremental loops add _value again every _rotationTime seconds with a
                // linear ease, so the turning rate stays constant, and FastBeyond360 lets a step
                // pass a full turn.
                _tweener = _objectToRotate.
                DOLocalRotate(_value, _rotationTime, RotateMode.FastBeyond360).
                SetAutoKill(false).
                SetRelative(true).
                SetLoops(-1, LoopType.Incremental).
                SetEase(Ease.Linear).
                Pause();
            }
            else
            {
                // Auto-kill is off so that the finished tween survives and Rotate can reuse it.
                _tweener = _objectToRotate.
                DOLocalRotate(_value, _rotationTime).
                SetAutoKill(false).
                SetEase(Ease.InOutSine).
                OnComplete(Rotate).
                Pause();
            }
        }

        private void OnEnable()
        {
            _tweener.Play();
        }

        private void OnDisable()
        {
            _tweener.Pause();
        }

        private void OnDestroy()
        {
            _tweener.Kill();
        }

        private void Rotate()
        {
            // The last target becomes the new start, so each turn begins where the previous one
            // ended.
            _tweener.ChangeStartValue(_value);

            _value = new Vector3(Mathf.Lerp(_rotationConstrainsMin.x, _rotationConstrainsMax.x, UnityEngine.Random.Range(0f, 1f)),
                                 Mathf.Lerp(_rotationConstrainsMin.y, _rotationConstrainsMax.y, UnityEngine.Random.Range(0f, 1f)),
                                 Mathf.Lerp(_rotationConstrainsMin.z, _rotationConstrainsMax.z, UnityEngine.Random.Range(0f, 1f)));

            _tweener.ChangeEndValue(_value);
            _tweener.Restart(true);
        }

        private void Pause()
        {
            _tweener.Pause();
        }
    }
}
