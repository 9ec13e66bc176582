using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// The pause screen, pushed over the in-game panel by its pause button. Opening it stops the
    /// game's time and raises GamePaused; the resume button pops it, which starts the time again
    /// and raises GameResumed. While it is open the gameplay input is off and the effects are
    /// muted. It holds the music and sound switches.
    /// </summary>
    public class PausePanel : Panel
    {
        public static BetterEvent GamePaused = new BetterEvent(10);
        public static BetterEvent GameResumed = new BetterEvent(10);

        [SerializeField]
        protected Button _resumeButton;
        [SerializeField]
        protected Button _musicButton;
        [SerializeField]
        protected Button _soundButton;
        // Shown over a switch while it is off.
        [SerializeField]
        protected GameObject _musicOffMark;
        [SerializeField]
        protected GameObject _soundOffMark;

        private bool _isPaused;
        private bool _inputWasEnabled;

        protected override void Awake()
        {
            base.Awake();
            _resumeButton.onClick.AddListener(Resume);
            _musicButton.onClick.AddListener(SwitchMusic);
            _soundButton.onClick.AddListener(SwitchSound);
        }

        public override void OnOpen()
        {
            base.OnOpen();
            ShowSwitches();
            if (_isPaused)
                return;

            _isPaused = true;
            _inputWasEnabled = GameplayInput.Instance.InputEnabled;
            GameplayInput.Instance.InputEnabled = false;
            SoundManager.Instance.PauseSFX(true);
            PauseManager.SetPause(true);
            TrailParticles.SetPaused(true);
            GamePaused.Invoke();
        }

        public override void OnClose()
        {
            base.OnClose();
            if (!_isPaused)
                return;

            _isPaused = false;
            GameplayInput.Instance.InputEnabled = _inputWasEnabled;
            SoundManager.Instance.PauseSFX(false);
            PauseManager.SetPause(false);
            TrailParticles.SetPaused(false);
            GameResumed.Invoke();
        }

        private void Resume()
        {
            Pop();
        }

        private void SwitchMusic()
        {
            SoundManager.Instance.MusicIsEnabled = !SoundManager.Instance.MusicIsEnabled;
            ShowSwitches();
        }

        private void SwitchSound()
        {
            SoundManager.Instance.SfxIsEnabled = !SoundManager.Instance.SfxIsEnabled;
            ShowSwitches();
        }

        private void ShowSwitches()
        {
            _musicOffMark.SetActive(!SoundManager.Instance.MusicIsEnabled);
            _soundOffMark.SetActive(!SoundManager.Instance.SfxIsEnabled);
        }
    }
}
