/*
 * Drives a display-side panel UI from values received over NetworkLink and sends the player's
 * presses back as input values. After one frame, LoadRoutine reads screen size, position and
 * padding from a colon-separated config file, resizes the window and publishes the offset through
 * OffsetChanged. It then seeds the highscore lists and only after that subscribes to incoming
 * messages. OnReceiveFromServer maps each key to a score, jump or energy update, or to a switch
 * between the start, in-game and highscore panels. Update and HandleInput turn presses and
 * releases into inputs of 1 and 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    public class PanelInputManager : Manager<PanelInputManager>
    {

        // Input
        private const string CONFIG_NAME = "inputConfig.txt";
        /// <summary>
        /// Keys read from lines of the form key:value in the config file; lines with any other key
        /// are ignored.
        /// </summary>
        private const string KEY_SCREEN_RESOLUTION_X = "screenResolutionX";
        private const string KEY_SCREEN_RESOLUTION_Y = "screenResolutionY";
        private const string KEY_SCREEN_POSITION_X = "screenPositionX";
        private const string KEY_SCREEN_PADDING_TOP = "screenPaddingTop";
        private const string KEY_SCREEN_PADDING_BOT = "screenPaddingBot";
        
        // RECV
        private const string KEY_SCORE = "score";
        /// <summary>
        /// The float sent with start, initGame, restart and gameOver is ignored.
        /// </summary>
        private const string KEY_JUMP = "jump";
        private const string KEY_ENERGY = "energy";

        private const string KEY_START = "start";
        private const string KEY_INIT_GAME = "initGame";
        private const string KEY_RESTART = "restart";
        private const string KEY_GAMEOVER = "gameOver";

        /// <summary>
        /// Carries the window offset in pixels: screenPositionX times the x resolution, and
        /// screenPaddingTop times the y resolution.
        /// </summary>
        public static BetterEvent<Vector2> OffsetChanged = new BetterEvent<Vector2>(10);

        // SEND
        private const string KEY_INPUT = "input";

        [SerializeField]
        protected PanelHighscores _panelHighscores;
        [SerializeField]
        protected PanelIngame _panelIngame;
        [SerializeField]
        protected GameObject _panelStartGame;
        /// <summary>
        /// Clicks on this button also send input through HandleInput.
        /// </summary>
        [SerializeField]
        protected Button _inputArea;

        private float _highestJump = 0;
        private int _score = 0;

        private List<float> _scoreHighscores = new List<float>();
        private List<float> _jumpHighscores = new List<float>();

        private float _fuelLevel = 1.0f;
        
        /// <summary>
        /// Cleared by the start message and set again by gameOver.
        /// </summary>
        private bool _isPaused = true;

        /// <summary>
        /// While set, a press sends nothing, and the next release only clears the flag instead of
        /// sending 0.
        /// </summary>
        public bool inputLocked = false;

        void Start()
        {
            // The click listener is attached right away, before the config has been read.
            StartCoroutine(LoadRoutine());
            _inputArea.onClick.AddListener(HandleInput);
        }

        IEnumerator LoadRoutine()
        {
            yield return null;

            // Defaults apply to any key missing from the config. If reading fails partway, values
            // parsed before the failure are kept.
            int resolutionX = 1920;
            int resolutionY = 1080;
            float offsetX = 0.0f;

            float paddingTop = 0.0f;
            float paddingBot = 0.0f;

            try
            {
                using StreamReader reader = new StreamReader(CONFIG_NAME, System.Text.Encoding.Default);

                while (!reader.EndOfStream)
                {
                    // Each line is split on ':'. A known key with no value makes parts[1] throw,
                    // so the catch logs the error and reading stops there.
                    string[] parts = reader.ReadLine().Split(':');

                    if (parts[0] == KEY_SCREEN_RESOLUTION_X)
                    {
                        resolutionX = int.Parse(parts[1]);
                    }
                    else if (parts[0] == KEY_SCREEN_RESOLUTION_Y)
                    {
                        resolutionY = int.Parse(parts[1]);
                    }
                    else if (parts[0] == KEY_SCREEN_PADDING_TOP)
                    {
                        // The floats parse with the invariant culture, so '.' works as the decimal
                        // point whatever the system locale; the ints use the current culture.
                        paddingTop = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (parts[0] == KEY_SCREEN_PADDING_BOT)
                    {
                        paddingBot = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (parts[0] == KEY_SCREEN_POSITION_X)
                    {
                        offsetX = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                reader.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("FAILED TO READ CONFIG: " + e.ToString());
            }

            // The window height loses both paddings, e.g. 1080 with top 0.1 and bottom 0.05 gives
            // (int)(1080 × 0.85) = 918. false requests windowed mode.
            Screen.SetResolution(resolutionX, (int)(resolutionY * (1.0f - paddingTop - paddingBot)), false);
            
            OffsetChanged.Invoke(new Vector2(offsetX * resolutionX, paddingTop * resolutionY));

            // Fill fake highscores
            _jumpHighscores.Add(1.9f);
            _jumpHighscores.Add(1.7f);
            _jumpHighscores.Add(1.5f);
            _jumpHighscores.Add(1.3f);
            _jumpHighscores.Add(1.2f);

            _scoreHighscores.Add(57);
            _scoreHighscores.Add(53);
            _scoreHighscores.Add(48);
            _scoreHighscores.Add(42);
            _scoreHighscores.Add(40);

            // Subscribing last means nothing is handled here until the config is applied and the
            // lists are seeded.
            NetworkLink.ClientReceivedFromServer += OnReceiveFromServer;
        }

        private void OnReceiveFromServer(string key, float value)
        {
            if (key == KEY_SCORE)
            {
                // Score is truncated toward zero, e.g. 12.9 shows as 12.
                _score = (int)value;
                _panelIngame.SetScore(_score);
            }
            else if (key == KEY_JUMP)
            {
                _highestJump = value;
                _panelIngame.SetHighJump(_highestJump, true);
            }
            else if (key == KEY_ENERGY)
            {
                _fuelLevel = value;
                _panelIngame.SetEnergy(_fuelLevel);
            }
            else if (key == KEY_START)
            {
                _isPaused = false;
            }
            else if (key == KEY_INIT_GAME)
            {
                ShowPanelIngame();
            }
            else if (key == KEY_RESTART)
            {
                ShowPanelStartGame();
                
                // A restart puts score, jump and energy back to their starting values and pushes
                // them to the in-game panel.
                _fuelLevel = 1.0f;
                _score = 0;
                _highestJump = 0;

                _panelIngame.SetScore(_score);
                _panelIngame.SetHighJump(_highestJump, false);
                _panelIngame.SetEnergy(_fuelLevel);
            }
            else if (key == KEY_GAMEOVER)
            {
                _isPaused = true;

                // Each game over adds this game's results and sorts both lists high to low by
                // negating CompareTo. The lists keep growing; nothing is trimmed.
                _jumpHighscores.Add(_highestJump);
                _jumpHighscores.Sort(delegate(float a, float b)
                {
                    return -1 * a.CompareTo(b);
                });

                _scoreHighscores.Add(_score);
                _scoreHighscores.Sort(delegate(float a, float b)
                {
                    return -1 * a.CompareTo(b);
                });

                // The index highlights the first entry equal to the new value, so a tie marks the
                // earlier equal entry. For example, score 48 added to 57, 53, 48, 42, 40 gives
                // index 2.
                ShowPanelHighscores(
                    _scoreHighscores,
                    _scoreHighscores.FindIndex(delegate(float val)
                {
                    return (val == _score);
                }),
                    _jumpHighscores,
                    _jumpHighscores.FindIndex(delegate(float val)
                {
                    return (val == _highestJump);
                })
                );
            }
        }
        
        /// <summary>
        /// Hides the other two panels, then shows the highscores with each list and its index to
        /// highlight.
        /// </summary>
        private void ShowPanelHighscores(List<float> scoreHighscores, int scoreIndex, List<float> jumpHighscores, int jumpIndex)
        {
            _panelIngame.SetActive(false);
            _panelStartGame.SetActive(false);

            _panelHighscores.SetActive(true);
            _panelHighscores.SetScoreHighscores(scoreHighscores, scoreIndex);
            _panelHighscores.SetJumpHighscores(jumpHighscores, jumpIndex);
        }

        /// <summary>
        /// Each Show method hides the other two panels, so only one of the three is active.
        /// </summary>
        private void ShowPanelIngame()
        {
            _panelStartGame.SetActive(false);
            _panelHighscores.SetActive(false);

            _panelIngame.SetActive(true);
        }

        private void ShowPanelStartGame()
        {
            _panelHighscores.SetActive(false);
            _panelIngame.SetActive(false);

            _panelStartGame.SetActive(true);
        }

        void HandleInput()
        {
            // A tap's own click comes with its release, which Update has already sent.
            if (!Input.GetMouseButtonUp(0))
                NetworkLink.SendClientToServer(KEY_INPUT, 1);
        }

        void Update()
        {
			// A press sends 1 unless input is locked.
			if (Input.GetMouseButtonDown(0) && !inputLocked) {
				NetworkLink.SendClientToServer (KEY_INPUT, 1);
			}

			// A release either unlocks input and sends nothing, or sends 0.
			if (Input.GetMouseButtonUp (0)) {
				if (inputLocked) {
					inputLocked = false;
				} else {
					NetworkLink.SendClientToServer (KEY_INPUT, 0);
				}
			}

            // Sonar and Cancel send 1 and 0 regardless of the lock. Cancel is checked only when
            // Sonar was not pressed in the same frame.
            if (Input.GetButtonDown("Sonar"))
            {
                NetworkLink.SendClientToServer(KEY_INPUT, 1);
            }
            else if (Input.GetButtonDown("Cancel"))
            {
                NetworkLink.SendClientToServer(KEY_INPUT, 0);
            }
        }
    }
}
