using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.DolphyDash;

namespace Zalvevex
{
    /// <summary>
    /// Runs the tutorial sequences of Resources "TutorialSequences", in their order: a sequence is
    /// Locked until the ones before it are Done, then Ready, and it runs at its type's moment (a
    /// Gameplay sequence when a run starts, a MainMenu one when the menu is shown). Its steps show
    /// or hide the scene's tutorial objects, switch input, await or send tutorial events, pause or
    /// resume the game and wait. TutorialEvent carries the game's tutorial events both ways;
    /// SequenceFinished tells when a sequence is done, and finished sequences are saved.
    /// </summary>
    public class TutorialManager : Manager<TutorialManager>
    {
        private const string SEQUENCE_DONE_KEY = "tutorial.done.";

        public static BetterEvent<string> TutorialEvent = new BetterEvent<string>(10);
        public static BetterEvent<string> SequenceFinished = new BetterEvent<string>(10);

        /// <summary>The skin the shop tutorial centres on.</summary>
        public Skin SkinToUnlockInTutorial = Skin.Default;

        /// <summary>The tutorial's UI objects, shown and hidden by name.</summary>
        [SerializeField]
        protected List<GameObject> _uiObjects = new List<GameObject>();

        [Serializable]
        public class Step
        {
            public TutorialStateType type;
            public string value;
        }

        [Serializable]
        public class Sequence
        {
            public string name;
            public SequenceType type;
            public Step[] steps;
        }

        [Serializable]
        private class SequencesData
        {
            public Sequence[] sequences = new Sequence[0];
        }

        private Sequence[] _sequences;
        private string _lastEvent;
        private bool _running;

        protected override void Initialize()
        {
            base.Initialize();
            var file = Resources.Load<TextAsset>("TutorialSequences");
            _sequences = JsonUtility.FromJson<SequencesData>(file != null ? file.text : "{}").sequences;
            TutorialEvent.Add(e => _lastEvent = e);
            GameMaster.GameStarted.Add(() => RunReady(SequenceType.Gameplay));
            BootStrapper.OnGameInitialized += () => RunReady(SequenceType.MainMenu);
            GameMaster.GameStateChanged.Add(state =>
            {
                if (state == eGameState.eGameState_Menu)
                    RunReady(SequenceType.MainMenu);
            });
        }

        public bool IsSequenceFinished(string sequence) => PersistentStorage.GetBool(SEQUENCE_DONE_KEY + sequence, false);

        public SequenceStatus GetStatus(string sequence)
        {
            foreach (var s in _sequences)
            {
                if (s.name == sequence)
                    return IsSequenceFinished(s.name) ? SequenceStatus.Done : SequenceStatus.Ready;
                if (!IsSequenceFinished(s.name))
                    return Array.Exists(_sequences, x => x.name == sequence) ? SequenceStatus.Locked : SequenceStatus.None;
            }
            return SequenceStatus.None;
        }

        private void RunReady(SequenceType type)
        {
            if (_running)
                return;
            var next = Array.Find(_sequences, s => GetStatus(s.name) == SequenceStatus.Ready);
            if (next != null && next.type == type)
                StartCoroutine(Run(next));
        }

        private IEnumerator Run(Sequence sequence)
        {
            _running = true;
            AnalyticsManager.Instance.TutorialStart(sequence.name);
            for (int i = 0; i < sequence.steps.Length; i++)
            {
                var step = sequence.steps[i];
                AnalyticsManager.Instance.TutorialStep(i, sequence.name);
                switch (step.type)
                {
                    case TutorialStateType.UI_SHOW:
                    case TutorialStateType.UI_HIDE:
                        _uiObjects.Find(o => o.name == step.value)?.SetActive(step.type == TutorialStateType.UI_SHOW);
                        break;
                    case TutorialStateType.INPUT_DISABLE:
                    case TutorialStateType.INPUT_ENABLE:
                        GameplayInput.Instance.InputEnabled = step.type == TutorialStateType.INPUT_ENABLE;
                        break;
                    case TutorialStateType.EVENT_SEND:
                        TutorialEvent.Invoke(step.value);
                        break;
                    case TutorialStateType.EVENT_AWAIT:
                        _lastEvent = null;
                        yield return new WaitUntil(() => _lastEvent == step.value);
                        break;
                    case TutorialStateType.GAME_PAUSE:
                    case TutorialStateType.GAME_RESUME:
                        PauseManager.SetPause(step.type == TutorialStateType.GAME_PAUSE);
                        break;
                    case TutorialStateType.WAIT_TIME:
                        yield return new WaitForSecondsRealtime(float.Parse(step.value, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            PersistentStorage.SetBool(SEQUENCE_DONE_KEY + sequence.name, true);
            _running = false;
            AnalyticsManager.Instance.TutorialComplete(sequence.name);
            SequenceFinished.Invoke(sequence.name);
        }
    }
}
