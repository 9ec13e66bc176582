/*
 * Switches a particle system's emission on when a dash or head start begins and off when either
 * ends, the player dies or the game ends, by subscribing to those static events only while the
 * component is enabled.
 */
namespace Zalvevex.DolphyDash
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class DashParticles : MonoBehaviour
    {
        private ParticleSystem _particleSystem;

        private void Awake()
        {
            // A ParticleSystem must be on the same object, because the handlers use it without a
            // null check.
            _particleSystem = GetComponent<ParticleSystem>();
        }

        private void OnEnable()
        {
            DashManager.DashStarted.Add(EnableEmission);
            GameMaster.GameEnded.Add(DisableEmission);

            DashManager.HeadStartUsed.Add(EnableEmission);
            DashManager.HeadStartEnded.Add(DisableEmission);

			DashManager.DashStarted.Add(EnableEmission);
            DashManager.DashEnded.Add(DisableEmission);
            PlayerHealthComponent.Died.Add(DisableEmission);
        }

        /// <summary>
        /// Removing the handlers stops the static events from calling into a disabled component.
        /// </summary>
        private void OnDisable()
        {
            DashManager.DashStarted.Remove(EnableEmission);
			GameMaster.GameStarted.Remove(DisableEmission);
            GameMaster.GameEnded.Remove(DisableEmission);

            DashManager.HeadStartUsed.Remove(EnableEmission);
            DashManager.HeadStartEnded.Remove(DisableEmission);

			DashManager.DashStarted.Remove(EnableEmission);
            DashManager.DashEnded.Remove(DisableEmission);
            PlayerHealthComponent.Died.Remove(DisableEmission);
        }

        private void EnableEmission()
        {
            _particleSystem.enableEmission = true;
        }

        private void DisableEmission()
        {
            _particleSystem.enableEmission = false;
        }
    }
}
