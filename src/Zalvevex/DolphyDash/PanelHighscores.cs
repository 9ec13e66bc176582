/*
 * Shows the two best-score lists in separate HighscoreList views, one for distance and one for
 * highest jump, and can show or hide the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class PanelHighscores : MonoBehaviour
    {
        [SerializeField] protected HighscoreList _scoreHighscores;
        [SerializeField] protected HighscoreList _jumpHighscores;

        public void SetActive(bool aNewActive)
            => gameObject.SetActive(aNewActive);

        public void SetScoreHighscores(List<float> highscores, int index)
            => _scoreHighscores.SetHighscores(highscores, index, false);

        /// <summary>
        /// The two setters differ only in the flag passed on: false for the distance list, true for
        /// the jump list.
        /// </summary>
        public void SetJumpHighscores(List<float> highscores, int index)
            => _jumpHighscores.SetHighscores(highscores, index, true);
    }
}
