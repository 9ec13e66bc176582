/*
 * Moves a scene object each frame by its velocity, but only while it is not paused and has been
 * seen, so it stays put while still ahead of the view. Horizontal speed can be scaled by the
 * player's current acceleration; vertical speed never is.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class SceneObjectMoving : SceneObject
    {
        [SerializeField]
        protected Vector2 _velocity;

        [SerializeField]
        protected bool _affectedByAcceleration;

        public virtual void Update()
        {
            if (!_isPaused && wasSeen)
            {
                Vector3 myPos = transformCached.localPosition;
                float deltaTime = Time.deltaTime;
                // With velocity.x -4, deltaTime 0.02 and acceleration 1.5, x changes by -0.12 this
                // frame.
                myPos.x += _velocity.x * deltaTime * (_affectedByAcceleration ? PlayerMovementComponent.Instance.currentAcceleration : 1f);
                myPos.y += _velocity.y * deltaTime;
                transformCached.localPosition = myPos;
            }
        }
    }
}
