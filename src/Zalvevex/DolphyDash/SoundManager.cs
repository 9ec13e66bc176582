/*
 * Drives an AudioMixer's exposed parameters from game events: the menu versus gameplay music
 * crossfade, a gold-rush track swap, a payment sound, muting during ads, and an above/below-water
 * blend that follows the player's height. Start finds three child AudioSources by name, subscribes
 * the handlers and restores the music and SFX switches from PersistentStorage. Levels are in
 * decibels, where 0 is full and -80 silent, and changes are tweened with DOTween rather than set
 * at once. _ingameMusicVolume is shared state: the gameplay/menu tween moves it, and both
 * MusicTransitionUpdate and PlayerPositionChanged turn it into a decibel level.
 */
using DG.Tweening;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.Audio;

namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// Manager for music handling.
    /// </summary>
    public class SoundManager : Manager<SoundManager>
    {
        #region Inspector Settings

        [SerializeField]
        protected AudioMixer _masterMixer;

        /// <summary>
        /// Looked up by child name in Start, so children named Payment, Ingame and Goldrush must
        /// exist.
        /// </summary>
        protected AudioSource _paymentSound;
        protected AudioSource _ingameMusic;
        protected AudioSource _goldRush;

        #endregion Inspector Settings

        #region Custom Variables

        private float _waterAboveWaterVolume = 0f;
        private float _waterAboveWaterTargetVolume = 0f;
        private float _waterBelowWaterVolume;
        private float _waterBelowWaterTargetVolume;

        private float _cutoffFrequency;
        private float _cutoffFrequencyTarget;
        private float _resonance;
        private float _resonanceTarget;

        /// <summary>
        /// Position on a 0.._fadeVal scale, not decibels: 0 means menu music and _fadeVal means
        /// gameplay music.
        /// </summary>
        private float _ingameMusicVolume;
        private bool _enabledSfx;
        private bool _enabledMusic;

        #endregion Custom Variables

        #region const variables

        /// <summary>
        /// Added to the player's height before clamping, so the blend is centred half a unit above
        /// y = 0.
        /// </summary>
        private const float BLEND_HALF_WIDTH = 0.5f;

        private const string MusicEnablePrefsKey = "tbs.music.enabled";
        private const string SfxEnablePrefsKey = "tbs.sfx.enabled";

        #endregion const variables

        #region private variables

        /// <summary>
        /// Exponent of the fade curve; raising a distance on the 0.._fadeVal scale to this power
        /// spans 0 to 80 dB.
        /// </summary>
        private const float _fadePower = 4f;
        /// <summary>
        /// 80^(1/4) is about 2.99, so raising _fadeVal to the fourth power gives back 80, i.e. -80
        /// dB at the far end of the tween.
        /// </summary>
        private float _fadeVal = Mathf.Pow(80f, 1 / _fadePower);

        #endregion

        #region public variables

        float _timeStamp = 0f;

        #endregion

        #region Unity events

        private void Start()
        {
            _paymentSound = transform.Find("Payment").GetComponent<AudioSource>();
            _ingameMusic = transform.Find("Ingame").GetComponent<AudioSource>();
            _goldRush = transform.Find("Goldrush").GetComponent<AudioSource>();

            CurrencyManager.PurchaseMade.Add(PurchaseMade);
            PlayerPositionChanged(5f * Vector3.down); // Default underwater
            PlayerMovementComponent.PositionChanged.Add(PlayerPositionChanged);
            GameMaster.GameStateChanged.Add(GameStateChanged);

            GoldRushManager.GoldRushWillStart.Add(GoldRushWillStart);
            GoldRushManager.GoldRushStarted.Add(GoldRushStarted);
            GoldRushManager.GoldRushEnded.Add(GoldRushEnded);

            // Check if mute is true and switch off audio, disables ad audio sound
            AdController.AdvertisementAppeared.Add(() => FadeOutMusic());
            AdController.AdvertisementClosed.Add(() => FadeInMusic());

            _enabledMusic = PersistentStorage.GetBool(MusicEnablePrefsKey, true);
            _enabledSfx = PersistentStorage.GetBool(SfxEnablePrefsKey, true);

            // Starts in the menu mix: in-game and water groups silent, menu music full, matching
            // _ingameMusicVolume of 0.
            _masterMixer.SetFloat("IngameMusicVolume", EnabledToDecibels(false));
            _masterMixer.SetFloat("MenuMusicVolume", EnabledToDecibels(true));
            _masterMixer.SetFloat("VolumeAboveWater", EnabledToDecibels(false));
            _masterMixer.SetFloat("VolumeUnderWater", EnabledToDecibels(false));

            // Tweens the master music and SFX levels from the mixer's current values to 0 or -80
            // according to the saved switches.
            SetMusic(EnabledToDecibels(_enabledMusic), 0.2f);
            SetSfx(EnabledToDecibels(_enabledSfx));
        }

        private void GoldRushWillStart()
        {
            _ingameMusic.Stop();
        }

        private void GoldRushStarted()
        {
            _goldRush.Play();
        }

        private void GoldRushEnded()
        {
            // In-game music resumes one second after the rush ends, and StartGameMusic stops the
            // gold-rush track first.
            Timer.InvokeDelayed(1f, StartGameMusic);
        }

        private void StartGameMusic()
        {
            _goldRush.Stop();
            // The guard keeps the track from restarting at its beginning when gameplay is entered
            // while it already plays.
            if (!_ingameMusic.isPlaying)
                _ingameMusic.Play();
        }

        #endregion Unity events

        #region Listener methods

        private void PurchaseMade()
        {
            _paymentSound.Play();
        }

        private void GameStateChanged(eGameState aNewGameState)
        {
            if (aNewGameState == eGameState.eGameState_Gameplay)
            {
                StartGameMusic();
                // Moves _ingameMusicVolume to _fadeVal over 0.3 s, rewriting the four mixer
                // volumes on each update.
                DOTween.To(() => _ingameMusicVolume, x => _ingameMusicVolume = x, _fadeVal, 0.3f).
                        OnUpdate(MusicTransitionUpdate);
            }
            else if (aNewGameState == eGameState.eGameState_Menu)
            {
                DOTween.To(() => _ingameMusicVolume, x => _ingameMusicVolume = x, 0f, 0.3f).
                        OnUpdate(MusicTransitionUpdate);
            }
        }

        private void MusicTransitionUpdate()
        {
            // In-game and water groups get -(_fadeVal - v)^4 dB and menu music gets -v^4: at v = 0
            // they are -80 and 0, at v = _fadeVal the reverse, and halfway (about 1.5) both are
            // near -5 dB.
            _masterMixer.SetFloat("IngameMusicVolume", -Mathf.Pow(_fadeVal - _ingameMusicVolume, _fadePower));
            _masterMixer.SetFloat("VolumeAboveWater", -Mathf.Pow(_fadeVal - _ingameMusicVolume, _fadePower));
            _masterMixer.SetFloat("VolumeUnderWater", -Mathf.Pow(_fadeVal - _ingameMusicVolume, _fadePower));
            _masterMixer.SetFloat("MenuMusicVolume", -Mathf.Pow(_ingameMusicVolume, _fadePower));
        }

        #endregion Listener methods

        #region Custom methods

        public bool MusicIsEnabled
        {
            get { return _enabledMusic; }
            set
            {
                _enabledMusic = value;
                SetMusic(EnabledToDecibels(value));
                PersistentStorage.SetBool(MusicEnablePrefsKey, value);
            }
        }

        private void SetMusic(int value, float transitionTime = 0.2f)
        {
            // The getter reads the mixer's current MusicVolume so the tween starts from the actual
            // level.
            DOTween.To(delegate () { float volume; _masterMixer.GetFloat("MusicVolume", out volume); return volume; }, delegate (float x) { _masterMixer.SetFloat("MusicVolume", x); }, value, transitionTime);
        }

        public void FadeOutMusic(float transitionTime = 0.2f)
        {
            SetMusic(EnabledToDecibels(false), transitionTime);
        }

        public void FadeInMusic(float transitionTime = 0.2f)
        {
            // Restores music only when the user switch is on, so a closed ad cannot override a
            // muted setting.
            if (MusicIsEnabled)
                SetMusic(EnabledToDecibels(true), transitionTime);
        }

        public bool SfxIsEnabled
        {
            get { return _enabledSfx; }
            set
            {
                _enabledSfx = value;
                int newValue = EnabledToDecibels(value);
                SetSfx(newValue);
                PersistentStorage.SetBool(SfxEnablePrefsKey, value);
            }
        }

        /// <summary>
        /// Leaves the saved preference alone; with SFX switched off, unpausing still keeps the
        /// level at -80.
        /// </summary>
        public void PauseSFX(bool isPaused)
        {
            bool isEnabled = !isPaused;
            if (!SfxIsEnabled)
                isEnabled = false;

            int newValue = EnabledToDecibels(isEnabled);
            SetSfx(newValue);
        }

        private void SetSfx(int newValue)
        {
            // SetUpdate(true) runs the tween independently of Time.timeScale, so it completes even
            // when time is scaled to zero.
            DOTween.To(delegate () { float volume; _masterMixer.GetFloat("SfxVolume", out volume); return volume; }, delegate (float x) { _masterMixer.SetFloat("SfxVolume", x); }, newValue, 0.2f).SetUpdate(true);
        }

        private int EnabledToDecibels(bool aEnabled)
        {
            return aEnabled ? 0 : -80;
        }

        #region Through water effect

        private void PlayerPositionChanged(Vector3 aVec)
        {
            // With SFX off the water blend and filter are not touched.
            if (SfxIsEnabled)
            {
                // The blend value is y + 0.5 clamped to -1..1, and Lerp clamps it further to 0..1,
                // so y ≤ -0.5 is fully underwater and y ≥ 0.5 fully above. For example, y = 0
                // gives 0.5: about -40 dB on each side, a cutoff near 11514 Hz and a resonance of
                // 1.8.
                float blendParam = Mathf.Clamp(aVec.y + BLEND_HALF_WIDTH, -1f, 1f);
                // The music fade caps both water layers, so in the menu (v = 0) they stay at -80
                // wherever the player is.
                float musicVolume = -Mathf.Pow(_fadeVal - _ingameMusicVolume, _fadePower);
                _masterMixer.SetFloat("VolumeAboveWater",
                        Mathf.Min(Mathf.Lerp(-80, 0, blendParam), musicVolume)
                        );
                _masterMixer.SetFloat("VolumeUnderWater",
                        Mathf.Min(Mathf.Lerp(0, -80, blendParam), musicVolume)
                        );
                _masterMixer.SetFloat("CutoffFrequency",
                        Mathf.Lerp(1028, 22000, blendParam)
                        );
                _masterMixer.SetFloat("Resonance",
                        Mathf.Lerp(2.6f, 1, blendParam)
                        );
            }
        }

        #endregion Through water effect

        #endregion Custom methods
    }
}
