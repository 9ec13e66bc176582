/*
 * While the fish magnet booster is active, pulls this object toward the player whenever the player
 * is within the booster's radius.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash 
{
	public class MagnetTarget : Base 
	{
	    private float _velocity;

	    private void OnEnable()
	    {
            _velocity = 0;
	    }

	    private void Update ()
        {
            if (BoostersManager.IsBoosterActive(BoosterType.BoosterFishMagnet))
            {
                float magnetRadius = Booster.GetEffectOf(BoosterType.BoosterFishMagnet);
                // Compares squared lengths to avoid a square root.
                if ((PlayerMovementComponent.Instance.positionCached - transformCached.position).sqrMagnitude
                    < magnetRadius * magnetRadius)
                {
                    transformCached.position = Vector3.Lerp(transformCached.position,
                        Manager<PlayerMovementComponent>.Instance.positionCached, _velocity);
                    // The Lerp factor grows by 1.5 per second while the player is in range, and it
                    // resets on enable. After about two thirds of a second it reaches 1 and the
                    // object lands on the player.
                    _velocity += Time.deltaTime * 1.5f;
                }
            }
	    }
	}
}
