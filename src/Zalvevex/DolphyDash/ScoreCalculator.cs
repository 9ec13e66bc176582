using System.Linq;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// The run's final score: its distance, coins and highest jump, the coins of the quests it
    /// completed, and a bonus percent (LevelMultiplier) from the player's level
    /// (QuestsConfig.ScoreMultiplierPercentForLevel per level above the first) and bought skins
    /// (SkinsConfig.ScoreMultiplierPercentForSkin per skin beyond the first). The total is
    /// distance plus all coins, raised by that percent, as the game-over panel counts it up.
    /// Quests completed in the run but not yet summed (at game over, or during the quest summary)
    /// count as paid, so the total is the same before, during and after the summary.
    /// </summary>
    public static class ScoreCalculator
    {
        public static CumulativeScore CalculateFinalScore()
        {
            var player = Manager<PlayerScoreComponent>.Instance;
            var quests = DolphyDashQuestManager.Instance;
            var completed = quests.QuestsCompletedInRun.Distinct().ToList();
            var unpaid = completed.Where(q => quests.ActiveQuests.Contains(q)).ToList();
            var config = Manager<GameConfigManager>.Instance;

            var score = new CumulativeScore
            {
                Distance = player.Distance,
                HighestJump = Mathf.RoundToInt(player.HighestJump),
                Coins = player.FishTaken,
                CoinsFromQuests = quests.CoinsFromQuestsInLastRun + completed.Sum(q => ((QuestWithAwardImplementation)q).GetAwardAmount()),
                LevelMultiplier = (quests.LevelAfter(unpaid.Count).Level - 1) * config.QuestsConfig.ScoreMultiplierPercentForLevel
                    + Mathf.Max(0, Manager<SkinManager>.Instance.SkinsBoughtCount - 1) * config.SkinsConfig.ScoreMultiplierPercentForSkin
            };
            score.TotalScore = Mathf.RoundToInt((score.Distance + score.Coins + score.CoinsFromQuests) * (100 + score.LevelMultiplier) / 100f);
            return score;
        }
    }
}
