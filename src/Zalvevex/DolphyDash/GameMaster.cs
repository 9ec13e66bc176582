/*
 * Drives the game's state machine: menu, booster screen, gameplay and continue. A startup
 * coroutine waits half a second, measures the camera's visible area at the player's depth into
 * shared gameplay parameters, raises ConfigRead, enters the menu and then subscribes to player
 * death and continue-countdown events. Every transition goes through ChangeGameState, which fires
 * analytics, static events, music rewinds and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
	public class GameMaster : Manager<GameMaster>
	{
		public eGameState gameState;

		public static BetterEvent GameStarted = new BetterEvent (10);
		public static BetterEvent BoosterScreenShowed = new BetterEvent (10);
		public static BetterEvent GameEnded = new BetterEvent (10);
		public static BetterEvent ConfigRead = new BetterEvent (10);
		public static BetterEvent<eGameState> GameStateChanged = new BetterEvent<eGameState> (10);

		void Start ()
		{
			StartCoroutine (LoadRoutine ());
		}

		IEnumerator LoadRoutine ()
		{
			yield return new WaitForSeconds (.5f);
			float distanceFromCamera = PlayerMovementComponent.Instance.transformCached.position.z - Camera.main.transform.position.z;
			// The view range is scaled by (1 - dolphinDistanceFromEdge), so a config value of 0.1
			// keeps 90% of the measured span.
			Consts.GameplayParameters.viewRange = Mathf.Abs ((Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.width, distanceFromCamera)) - Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, distanceFromCamera))).y) * (1 - GameConfigManager.Instance.GameplayConfig.dolphinDistanceFromEdge);
			Consts.GameplayParameters.viewHeight = Mathf.Abs ((Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height, distanceFromCamera)) - Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, distanceFromCamera))).y);
			ConfigRead.Invoke ();
			RewindAudio.Rewind (AudioType.Menu);
			ChangeGameState (eGameState.eGameState_Menu);

			// These subscriptions are made only after the first switch to the menu.
			PlayerHealthComponent.Died.Add (PlayerDied);
			ContinueManager.ContinueCountdownEnded.Add (Continued);
		}

		void ShowContinuePanel ()
		{
			if (gameState != eGameState.eGameState_Menu)
				UIManager.Instance.ShowContinue ();
		}

		public void PlayerDied ()
		{
			TrailParticles.SetEnabled (false);
			ChangeGameState (eGameState.eGameState_Continue);
			// The panel is shown after 1.6 seconds only if the state has not returned to the menu
			// by then.
			Timer.InvokeDelayed (1.6f, ShowContinuePanel, false);
		}

		void Continued ()
		{
			ChangeGameState (eGameState.eGameState_Gameplay);
		}

		public void GameOver ()
		{
			FirstRunManager.Instance.SetAsDone ();
			CumulativeScore finalScore = ScoreCalculator.CalculateFinalScore ();
			AnalyticsHelper.LogScore (finalScore);			

			// These updates come before the switch to the menu, so the save in ChangeGameState
			// runs after them.
			UserManager.Instance.UpdateHighscore (new SecureInt(finalScore.TotalScore));
			UserManager.Instance.UpdateBestDistance (new SecureInt(finalScore.Distance));
			BoostersManager.ResetBoosters ();
			ChangeGameState (eGameState.eGameState_Menu);
		}

		public void StartGame ()
		{
			ChangeGameState (eGameState.eGameState_Gameplay);
		}

		public void ShowBoosters ()
		{
			ChangeGameState (eGameState.eGameState_BoosterScreen);
		}

		void ChangeGameState (eGameState aNewGameState)
		{
			if (gameState != aNewGameState) {
				if (aNewGameState == eGameState.eGameState_Gameplay) {
					// Returning to gameplay from Continue resumes the run, so start analytics,
					// GameStarted and the music rewind are skipped.
					if (gameState != eGameState.eGameState_Continue) {
						AnalyticsManager.Instance.GameStart (null);
						GameStarted.Invoke ();
						RewindAudio.Rewind (AudioType.Ingame);
					}
				} else if (aNewGameState == eGameState.eGameState_Menu) {
					AnalyticsManager.Instance.GameOver (null, null);
					GameEnded.Invoke ();
					RewindAudio.Rewind (AudioType.Menu);
					PersistentStorage.Save ();
				} else if (aNewGameState == eGameState.eGameState_BoosterScreen) {
					BoosterScreenShowed.Invoke ();
				}
				// The state is assigned before GameStateChanged fires, so listeners already read
				// the new value.
				gameState = aNewGameState;
				GameStateChanged.Invoke (gameState);
			}
			// This runs even when the state is unchanged, so multitouch is on only during
			// gameplay.
			Input.multiTouchEnabled = (gameState == eGameState.eGameState_Gameplay);
		}
	}
}
