/*
 * Animates a slider toward the player's leaderboard place each time ServerHighscoreList broadcasts
 * downloaded leaderboards; the handle stays hidden from enable until such a result arrives.
 */
using DG.Tweening;
using Zalvevex.Common.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    [RequireComponent(typeof(Slider))]
    public class HighscoresSlider : MonoBehaviour
    {
        private Slider _slider;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
            ServerHighscoreList.OnLeaderboardsDownloaded.Add(Load);
        }

        private void OnDestroy()
        {
            ServerHighscoreList.OnLeaderboardsDownloaded.Remove(Load);
        }

        private void OnEnable()
        {
            _slider.handleRect.gameObject.SetActive(false);
        }

        public void Load(GetLeaderboardsResult result)
        {
            _slider.minValue = 1;
            // The range runs from 1 to the player count and the slider starts at last place, so it
            // travels toward the player's position.
            _slider.value = _slider.maxValue = result.PlayersCount;
            _slider.handleRect.gameObject.SetActive(true);

            // Duration scales with rank: place 25 of 100 gives 2 × 0.25 = 0.5 seconds.
            _slider.DOValue(result.PlayerPosition, 2f * ((float)result.PlayerPosition / result.PlayersCount)).SetEase(Ease.InOutBack);
        }
    }
}
