/*
 * Turns gameplay events into achievement unlocks and leaderboard reports, all sent through
 * GameCenterManager. Initialize subscribes every handler. OnGameStarted loads the lifetime
 * counters from PersistentStorage and snapshots them, so handlers can get a per-round count as
 * total minus start value. During a run, CompleteAchievement queues ids instead of sending them.
 * OnGameOver reports the score, checks the distance and coin thresholds, writes the counters back
 * and then sends the queue in the order the ids were earned. Booster counts are the exception:
 * they are read and written to storage immediately.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class AchievementManager : Manager<AchievementManager>
    {
        public const string BEST_SCORE_LEADERBOARD = "best_score";
        public const string BEST_JUMP_LEADERBOARD = "best_jump";

        private static string TOTAL_DISTANCE = "total_distance";
        private static string HEAD_STARTS = "head_starts";
        private static string FISH_MAGNETS = "fish_magnets";
        private static string NEAR_MISSES = "near_misses";
        private static string DASHED_ENEMIES = "dashed_enemies";
        private static string DASHED_ARMORED_ENEMIES = "dashed_armored_enemies";
        private static string GOLD_RUSH_COUNT = "goldrushes";
        private static string COIN_SETS_COLLECTED = "coin_sets_collected";

        /// <summary>
        /// Each pair holds the running lifetime total and the value loaded at game start. The
        /// totals live only in memory until OnGameOver writes them back.
        /// </summary>
        private int _nearMissesTotal;
        private int _nearMissesAtStart;

        private int _enemiesDashedTotal;
        private int _enemiesDashedAtStart;

        private int _armoredEnemiesDashedTotal;
        private int _armoredEnemiesDashedAtStart;

        private int _coinPickedUpRound;
        private int _coinSetsCollected;

        /// <summary>
        /// Holds achievement ids while _shouldCache is true, which is between OnGameStarted and
        /// OnGameOver. As a queue, it keeps the ids in the order they were earned.
        /// </summary>
        private System.Collections.Generic.Queue<string> _achievementsCache;
        private bool _shouldCache;

        protected override void Initialize()
        {
            //Register for the Level Up      //and check the level
            QuestManager.LevelUp.Add(OnLevelUp);
            
            //gold rushes                   //and how many gold rushes
            GoldRushManager.GoldRushStarted.Add(OnGoldRush);
            
            JumpOver.JumpedOver.Add(OnJumpOver);        //and if it was the ship
            NearMiss.NearMissed.Add(OnNearMissed);
            GameMaster.GameStarted.Add(OnGameStarted);  //Save the near-misses before game
            GameMaster.GameEnded.Add(OnGameOver);
            PlayerCollisionComponent.ObjectDashed.Add(OnDashedEnemy);
            CoinSet.Collected.Add(OnCoinSetCollected);
            PlayerScoreComponent.FishPickedUp.Add(OnCoinPickedUp);          //how many coins in one round
            ObjectManager.SharkAttackEnded.Add(OnAvoidedSharknado);
            BoostersManager.GameStartedWithBoosters.Add(OnGameStartedWithBoosters);
            SkinManager.NewSkinGained.Add(SkinBought);
            SkinManager.AllSkinsGained.Add(AllSkinsBought);

            _achievementsCache = new System.Collections.Generic.Queue<string>();
        }

        /// <summary>
        /// Counts each fish magnet and head start booster used at the start of a run, and unlocks
        /// Magnets or HeadStart at the 5th, 15th and 30th use. Only an exact match unlocks, so a
        /// counter already past 30 unlocks nothing more.
        /// </summary>
        private void OnGameStartedWithBoosters(System.Collections.Generic.List<Booster> usedBoosters)
        {
            for (int i = 0; i < usedBoosters.Count; i++)
            {
                if (usedBoosters[i].Type == BoosterType.BoosterFishMagnet)
                {
                    int amount = PersistentStorage.GetInt(FISH_MAGNETS);
                    amount++;
                    if (amount == 5 || amount == 15 || amount == 30)
                    {
                        CompleteAchievement("Magnets" + amount);
                    }
                    PersistentStorage.SetInt(FISH_MAGNETS, amount);
                }
                else if (usedBoosters[i].Type == BoosterType.BoosterHeadStart)
                {
                    int amount = PersistentStorage.GetInt(HEAD_STARTS);
                    amount++;
                    if (amount == 5 || amount == 15 || amount == 30)
                    {
                        CompleteAchievement("HeadStart" + amount);
                    }
                    PersistentStorage.SetInt(HEAD_STARTS, amount);
                }
            }
        }

        /// <summary>
        /// Reaching level 2 unlocks FirstLevel, and every multiple of five unlocks its own id. For
        /// example, level 15 gives Level15, while level 12 gives nothing.
        /// </summary>
        private void OnLevelUp(int newLevel)
        {
            if (newLevel == 2)
            {
                CompleteAchievement("FirstLevel");
            }
            if (newLevel >= 5 && newLevel%5 == 0)
            {
                CompleteAchievement("Level" + newLevel);
            }
        }

        /// <summary>
        /// Copies the loaded totals into the AtStart fields so per-round counts begin at zero.
        /// Turning caching on makes achievements earned mid-run wait for game over.
        /// </summary>
        private void OnGameStarted()
        {
            _nearMissesTotal = PersistentStorage.GetInt(NEAR_MISSES);
            _nearMissesAtStart = _nearMissesTotal;
            
            _enemiesDashedTotal = PersistentStorage.GetInt(DASHED_ENEMIES);
            _enemiesDashedAtStart = _enemiesDashedTotal;
            
            _armoredEnemiesDashedTotal = PersistentStorage.GetInt (DASHED_ARMORED_ENEMIES);
            _armoredEnemiesDashedAtStart = _armoredEnemiesDashedTotal;

            _coinSetsCollected = PersistentStorage.GetInt(COIN_SETS_COLLECTED);

            _coinPickedUpRound = 0;

            _shouldCache = true;
        }

        private void OnGameOver()
        {
            int distance = PlayerScoreComponent.Instance.Distance;

            Manager<GameCenterManager>.Instance.ReportScore(distance, BEST_SCORE_LEADERBOARD);
            
            // The thresholds are nested and strict. A run of 600 unlocks OneDistance200 and
            // OneDistance500, while a run of exactly 200 unlocks nothing.
            if (distance>200)
            {
                CompleteAchievement("OneDistance200");
                if (distance > 500)
                {
                    CompleteAchievement("OneDistance500");
                    if (distance > 1000)
                    {
                        CompleteAchievement("OneDistance1000");
                    }
                }
            }

            // The checks use greater-than on the saved lifetime total, so every later game sends
            // each tier already passed again. For example, a total of 12000 sends Distance1000 and
            // Distance10000 each game.
            int totalDistance = PersistentStorage.GetInt(TOTAL_DISTANCE) + distance;
            PersistentStorage.SetInt(TOTAL_DISTANCE, totalDistance);
            if (totalDistance > 1000)
            {
                CompleteAchievement("Distance1000");
                if (totalDistance > 10000)
                {
                    CompleteAchievement("Distance10000");
                    if (totalDistance > 100000)
                    {
                        CompleteAchievement("Distance100000");
                        if (totalDistance > 500000)
                        {
                            CompleteAchievement("Distance500000");
                        }
                    }
                }
            }
            // Checks the round's coin count again with strict thresholds, including OneCoin200,
            // which OnCoinPickedUp never sends. For example, 60 coins sends OneCoin5, OneCoin20
            // and OneCoin50.
            if (_coinPickedUpRound > 5)
            {
                CompleteAchievement("OneCoin5");
                if (_coinPickedUpRound > 20)
                {
                    CompleteAchievement("OneCoin20");
                    if (_coinPickedUpRound > 50)
                    {
                        CompleteAchievement("OneCoin50");
                        if (_coinPickedUpRound > 200)
                        {
                            CompleteAchievement("OneCoin200");
                            if (_coinPickedUpRound > 500)
                            {
                                CompleteAchievement("OneCoin500");
                            }
                        }
                    }
                }
            }
            // These four session totals are written to storage only here, at game over.
            PersistentStorage.SetInt(NEAR_MISSES, _nearMissesTotal);
            PersistentStorage.SetInt (DASHED_ENEMIES, _enemiesDashedTotal);
            PersistentStorage.SetInt (DASHED_ARMORED_ENEMIES, _armoredEnemiesDashedTotal);
            PersistentStorage.SetInt(COIN_SETS_COLLECTED, _coinSetsCollected);

            // The unlocks above were still queued because caching was on. Once caching is off,
            // later calls go straight to GameCenterManager, and the queue is then emptied.
            _shouldCache = false;
            PushCachedAchievements();
        }

        /// <summary>
        /// Example: with 18 near misses stored, the second miss of a run makes the total 20 and the
        /// round count 2, which unlocks NearMiss20 only.
        /// </summary>
        private void OnNearMissed(SceneObject aObj)
        {
            _nearMissesTotal ++;
            int nearMissesThisRound = _nearMissesTotal - _nearMissesAtStart;
            if (nearMissesThisRound == 5 || nearMissesThisRound == 10 ||
                nearMissesThisRound == 15 || nearMissesThisRound == 20 ||
                nearMissesThisRound == 25)
            {
                CompleteAchievement("OneNearMiss" + nearMissesThisRound);
            }
            if (_nearMissesTotal == 20 || _nearMissesTotal == 50 || _nearMissesTotal == 200 || _nearMissesTotal == 1000)
            {
                CompleteAchievement("NearMiss" + _nearMissesTotal);
            }
        }

        /// <summary>
        /// Counts fully collected coin sets over the player's lifetime. CoinSet only raises
        /// Collected when a set ends with no coin missed.
        /// </summary>
        private void OnCoinSetCollected()
        {
            _coinSetsCollected ++;
            if (_coinSetsCollected == 5 || _coinSetsCollected == 50 || _coinSetsCollected == 500)
            {
                CompleteAchievement("CoinSet" + _coinSetsCollected);
            }
        }

        /// <summary>
        /// Every dashed object counts toward OneDash (5, 10 or 30 per round) and Dash (50 up to
        /// 1000 lifetime). Objects marked Dashable.WithBooster count again toward the armored
        /// totals.
        /// </summary>
        private void OnDashedEnemy(SceneObject aObject)
        {
            _enemiesDashedTotal++;
            int enemiesDashedThisRound = _enemiesDashedTotal - _enemiesDashedAtStart;
            if (enemiesDashedThisRound == 30 || enemiesDashedThisRound == 10 || enemiesDashedThisRound == 5)
            {
                CompleteAchievement("OneDash" + enemiesDashedThisRound);
            }
            if (_enemiesDashedTotal == 1000 || _enemiesDashedTotal == 500 || _enemiesDashedTotal == 100 || _enemiesDashedTotal == 50)
            {
                CompleteAchievement("Dash" + _enemiesDashedTotal);
            }
            if (aObject.isDashable == Dashable.WithBooster)
            {
                _armoredEnemiesDashedTotal++;
                // Reuses the local variable for the armored per-round count, so the first armored
                // dash of a run unlocks OneArmorDash1.
                enemiesDashedThisRound = _armoredEnemiesDashedTotal - _armoredEnemiesDashedAtStart;
                if (enemiesDashedThisRound == 15 || enemiesDashedThisRound == 5 ||enemiesDashedThisRound == 1)
                {
                    CompleteAchievement("OneArmorDash" + enemiesDashedThisRound);
                }
                if (_armoredEnemiesDashedTotal == 1000 || _armoredEnemiesDashedTotal == 500 || _armoredEnemiesDashedTotal == 100 || _armoredEnemiesDashedTotal == 50)
                {
                    CompleteAchievement("ArmorDash" + _armoredEnemiesDashedTotal);
                }
            }
        }

        /// <summary>
        /// Sends OneCoin5, 20, 50 and 500 the moment the count reaches them. OneCoin200 is sent
        /// only by the game-over check.
        /// </summary>
        private void OnCoinPickedUp()
        {
            _coinPickedUpRound++;
            if (_coinPickedUpRound == 5 || _coinPickedUpRound == 20 ||  _coinPickedUpRound == 50 || _coinPickedUpRound == 500)
            {
                CompleteAchievement("OneCoin" + _coinPickedUpRound);
            }
        }

        private void SkinBought()
        {
            CompleteAchievement("NewSkin");
        }

        private void AllSkinsBought()
        {
            CompleteAchievement("AllSkins");
        }

        /// <summary>
        /// Only a jump over a ship earns an achievement.
        /// </summary>
        private void OnJumpOver(SceneObject aObj)
        {
            if (aObj.objectID == ObjectID.Ship)
            {
                CompleteAchievement("JumpShip");
            }
        }

        private void OnAvoidedSharknado()
        {
            CompleteAchievement("AvoidedSharknado");
        }

        /// <summary>
        /// Reads the lifetime gold rush count from GoldRushManager and unlocks at exactly 10, 50
        /// and 500.
        /// </summary>
        private void OnGoldRush()
        {
            int goldrushes = Manager<GoldRushManager>.Instance.GoldRushes;
            if (goldrushes == 10 || goldrushes == 50 || goldrushes == 500)
            {
                CompleteAchievement("GoldRush" + goldrushes);
            }
        }

        /// <summary>
        /// Routes every unlock: queued while a run is in progress, otherwise sent straight away.
        /// </summary>
        private void CompleteAchievement(string achievementId)
        {
            if (_shouldCache)
            {
                _achievementsCache.Enqueue(achievementId);
                return;
            }
            Manager<GameCenterManager>.Instance.CompleteAchievement(achievementId);
        }

        /// <summary>
        /// Sends queued ids oldest first and leaves the queue empty for the next run.
        /// </summary>
        private void PushCachedAchievements()
        {
            while (_achievementsCache.Count > 0)
            {
                Manager<GameCenterManager>.Instance.CompleteAchievement(_achievementsCache.Dequeue());
            }
        }

    }
}
