/*
 * When GameMaster raises GameStarted, activates both mini tutorials and plays their sequences
 * together; the subscription is made in Start, so Start must run before the game starts.
 */
using UnityEngine;

namespace Zalvevex
{
    public class GameplayShortTutorial : MonoBehaviour
    {
        [SerializeField]
        protected JumpMiniTutorial _jumpTutorial;

        [SerializeField]
        protected DashMiniTutorial _dashTutorial;

        protected void Start()
        {
            DolphyDash.GameMaster.GameStarted.Add(OnGameStarted);
        }

        private void OnGameStarted()
        {
            _jumpTutorial.gameObject.SetActive(true);
            _jumpTutorial.PlayTween();

            _dashTutorial.gameObject.SetActive(true);
            _dashTutorial.PlayTween();
        }
    }
}
