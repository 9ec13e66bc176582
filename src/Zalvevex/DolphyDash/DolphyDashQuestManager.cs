/*
 * Tracks quests for each run. Initialization records active quests already at their goal and
 * subscribes to game state changes. Quests are filled at once if the tutorial sequence is done;
 * otherwise filling waits for that sequence to finish and then for the next state change.
 * UpdateQuests adds random quests and re-arms itself on a delayed timer. Complete only records a
 * quest for the run, AwardGiven pays and removes it, and ClearGivenAwards sums the run's rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    public class DolphyDashQuestManager : QuestManager
    {
        public static new DolphyDashQuestManager Instance
        {
            // Null if the registered QuestManager is not this subclass.
            get { return Manager<QuestManager>.Instance as DolphyDashQuestManager; }
        }

        public int CoinsFromQuestsInLastRun { get; private set; }
        public List<QuestImplementation> QuestsCompletedInRun;
        
        private bool _initQuestsOnStateChange;
        private const string TAP_RIGHT_TO_DASH = "TAP_RIGHT_TO_DASH";

        
        protected override void Initialize()
        {
            base.Initialize();
            
            // Quests already at their goal count as completed in this run, so their rewards join
            // the next ClearGivenAwards total.
            QuestsCompletedInRun = new List<QuestImplementation>();
            foreach (var implementation in ActiveQuests)
            {
                if (implementation.CurrentProgress >= implementation.GoalProgress)
                {
                    QuestsCompletedInRun.Add(implementation);
                }
            }
            GameMaster.GameStateChanged.Add(GameStateChanged);
            
            CommandHandlers.RegisterCommandHandlers(typeof(DolphyDashQuestManager));

            if (Manager<TutorialManager>.Instance.IsSequenceFinished(TAP_RIGHT_TO_DASH))
            {
                UpdateQuests();
            }
            else
            {
                TutorialManager.SequenceFinished.Add(OnTutorialSequenceFinished);
            }
        }

        private void Load()
        {
        }
        
        private void GameStateChanged(eGameState newState)
        {
            // Entering gameplay zeroes the previous run's coin total until ClearGivenAwards sets
            // it again.
            if (newState == eGameState.eGameState_Gameplay)
                CoinsFromQuestsInLastRun = 0;
            
            if (!_initQuestsOnStateChange)
                return;
            UpdateQuests();
            // Clearing the flag makes the deferred update run only once.
            _initQuestsOnStateChange = false;
        }

        private void OnTutorialSequenceFinished(string sequenceName)
		{
			if (sequenceName == TAP_RIGHT_TO_DASH)
			{
				_initQuestsOnStateChange = true;
				// Unsubscribing after the matching sequence keeps later tutorial sequences from
				// re-arming the flag.
				TutorialManager.SequenceFinished.Remove(OnTutorialSequenceFinished);
			}
		}
        
        private void UpdateQuests()
        {
            // A stored time of zero means no random quest has been handed out yet, so the list is
            // filled up to maxQuestNumber at once.
            if (_questsData.LastRandomQuestTime == 0L)
            {
                for (int i = 0; i < maxQuestNumber; ++i)
                {
                    AddRandomQuest(string.Empty);
                }
            }
            else if (TimeForNewQuest())
            {
                DateTime lastRandomQuestDateTime = new DateTime(_questsData.LastRandomQuestTime);
                TimeSpan timeSpan = new TimeSpan(0, QuestsTimeSpan, 0);
                DateTime now = UnbiasedTime.Instance.Now();
                // Adds one quest for each full interval that has elapsed since the last random
                // quest. With a 30-minute interval and the last quest 100 minutes ago, quests are
                // added at the 30, 60 and 90 minute marks, and the loop stops because 120 is in
                // the future.
                while (lastRandomQuestDateTime + timeSpan < now)
                {
                    AddRandomQuest(string.Empty);
                    lastRandomQuestDateTime += timeSpan;
                    timeSpan = new TimeSpan(0, QuestsTimeSpan, 0);
                }
            }
            if (!IsMaxQuestNumber())
            {
                Manager<NotificationManager>.Instance.RegisterNotification(NextRandomQuestTime(), "Quests");
            }
            // The delay is measured from the stored LastRandomQuestTime plus one interval, so
            // UpdateQuests runs again when the next quest becomes due.
            Timer.InvokeDelayed((float)(new DateTime(_questsData.LastRandomQuestTime).AddMinutes(QuestsTimeSpan) - UnbiasedTime.Instance.Now()).TotalSeconds, UpdateQuests);
        }
        
        public void DisableQuests()
        {
        }

        public void EnableQuests()
        {
        }

        public void GetNextQuestForVideo()
        {
            Manager<AnalyticsManager>.Instance.AdStart(rewarded: true, Manager<AdController>.Instance.CurrentProvider.ToString(), "NewQuest");
            // The callback's success flag picks which analytics event is logged, and a quest is
            // added only on success.
            Manager<AdvertisingFlowController>.Instance.ShowIncentivizedAd(delegate (bool isSuccess)
            {
                if (isSuccess)
                {
                    Manager<AnalyticsManager>.Instance.AdComplete(rewarded: true, Manager<AdController>.Instance.CurrentProvider.ToString(), "NewQuest");
                    AddRandomQuest(string.Empty);
                }
                else
                {
                    Manager<AnalyticsManager>.Instance.AdFailed(rewarded: true, Manager<AdController>.Instance.CurrentProvider.ToString(), "NewQuest");
                }
            });
        }

        public override void Complete(QuestImplementation implementation)
        {
            // Only records the quest for the run; removal and payout happen later in AwardGiven.
            QuestsCompletedInRun.Add(implementation);
        }

        public void AwardGiven(QuestImplementation implementation)
        {
            // Removes the quest, marks it completed and pays its award, then calls UpdateQuests to
            // refill the list and reschedule.
            RemoveQuest(implementation);
            MarkAsCompleted(implementation, false);

            (implementation as QuestWithAwardImplementation).GiveAward();

            UpdateQuests();
        }

        public void ClearGivenAwards()
        {
            // Sums every quest recorded this run, so an empty list gives zero coins.
            CoinsFromQuestsInLastRun = QuestsCompletedInRun.Select((x) => (x as QuestWithAwardImplementation).GetAwardAmount()).Sum();
            
            QuestsCompletedInRun.Clear();
        }

        [CommandHandler]
        public static void SetLevel(int aNewLevel)
        {
            // Each level below the target needs 2 + level / 5 completed quests. Level 4 needs 2 + 2
            // + 2 = 6, and level 1 or lower needs 0. The list is then padded with placeholder
            // entries or trimmed from the front to that count.
            int level = 1;
            int completedNeeded = 0;
            while (level < aNewLevel)
            {
                completedNeeded += 2 + level / 5;
                level++;
            }
            while (Instance._questsData.Completed.Count < completedNeeded)
            {
                Instance._questsData.Completed.Add("fake");
            }
            while (Instance._questsData.Completed.Count > completedNeeded)
            {
                Instance._questsData.Completed.RemoveAt(0);
            }
        }

        [CommandHandler]
        public static void AddRandomQuestCmd()
        {
            Instance.AddRandomQuest(string.Empty);
        }

        [CommandHandler]
        public static void ClearQuests()
        {
            // Handlers are removed before the list is cleared, so the dropped quests stop
            // receiving events.
            foreach (QuestImplementation questImplementation in Instance._questsData.Active)
            {
                questImplementation.RemoveHandlers();
            }
            Instance._questsData.Active.Clear();
        }
        
        [CommandHandler]
        public static void CompleteQuest(int count)
        {
            // Completes quests from the front of the active list, so count must not exceed the
            // number of active quests.
            for (int i = 0; i < count; i++)
            {
                Instance.Complete(Instance._questsData.Active[i]);
            }
        }
    }
}
