using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace Zalvevex
{
    /// <summary>
    /// Simple tween animations list that run whole list of animations.
    /// </summary>
    internal class TweenAnimationsList : TweenAnimation
    {
        /// <summary>
        /// List of TweenAnimation scripts, played in order.
        /// </summary>
        public List<TweenAnimation> animations;

        /// <summary>
        /// Allow this to get user clicks between animations. Leave <c>null</c> if you don't need it.
        /// </summary>
        [Tooltip("Use if you want user to click between animations. Leave it empty otherwise.")]
        public Clickable clickable;

        /// <summary>
        /// Sound that should be played when the animation starts. Leave <c>null</c> if you don't need it.
        /// </summary>
        public AudioClip sound;

        protected int _actualAnimation;

        public float volume = 1;

        /// <summary>
        /// Calls StartState of all inside animations in reversed order
        /// </summary>
        public override void StartState()
        {
            // in reversed order to get all UI elements in right order to each other
            for (int i = animations.Count - 1; i >= 0; i--)
                animations[i].StartState();
        }

        /// <summary>
        /// Start all animations in the list in a sequence.
        /// </summary>
        /// <param name="callback">Callback to run when everything is finished.</param>
        public override void StartAnimation(Action callback = null)
        {
            base.StartAnimation(callback);
            UISound.Player.PlayClip(sound, volume);
            // sanity check
            if (animations.Count == 0)
            {
                Finished();
                return;
            }

            if (clickable != null)
                clickable.clicked = e => NextAnimation();

            _actualAnimation = 0;
            StartActualAnimation();
        }

        /// <summary>
        /// Stop whole animation.
        /// </summary>
        /// <param name="runCallback">Whether to run all remaining callbacks.</param>
        public override void StopAnimation(bool runCallback = true)
        {
            StopActualAnimation(false);
            base.StopAnimation(runCallback);
        }

        protected void StopActualAnimation(bool runCallback = true)
        {
            // correct index check
            if (_actualAnimation >= 0 && _actualAnimation < animations.Count)
                animations[_actualAnimation].StopAnimation(runCallback);
        }

        /// <summary>
        /// Starts the current animation. You should not use it externally.
        /// </summary>
        private void StartActualAnimation()
        {
            if (clickable != null && _actualAnimation != animations.Count - 1)
                animations[_actualAnimation].StartAnimation();
            else
                animations[_actualAnimation].StartAnimation(NextAnimation);
        }

        /// <summary>
        /// Logic for running animations in a sequence.
        /// </summary>
        protected void NextAnimation()
        {
            StopActualAnimation(false);
            _actualAnimation++;
            if (_actualAnimation < animations.Count)
                StartActualAnimation();
            else
                Finished();
        }
    }
}
