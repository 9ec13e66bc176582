/*
 * Pauses this object's AudioSource when the pause panel raises GamePaused and resumes it on
 * GameResumed; both handlers are added in Awake.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	[RequireComponent(typeof(AudioSource))]
	public class PauseSFX : MonoBehaviour
	{
		private AudioSource _source;

		private void Awake()
		{
			_source = GetComponent<AudioSource>();

			PausePanel.GamePaused.Add(GamePaused);
			PausePanel.GameResumed.Add(GameResumed);
		}

		private void GameResumed()
		{
			_source.UnPause();
		}

		private void GamePaused()
		{
			_source.Pause();
		}
	}
}
