/*
 * Toggles the game-over highscores panel. Opening refreshes the server list, shows the panel and
 * may ask for a username. _highscoresOpened records the state that TopPlayersClicked switches on.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
	public class GameOverHighscoresPanel : Base
	{
		[SerializeField]
		private ServerHighscoreList _list;

		private bool _highscoresOpened;

		protected override void Awake()
		{
			base.Awake();
		}

		public void Init()
		{
			Close();
		}

		public void Open()
		{
			_list.Refresh();
			gameObjectCached.SetActive(value: true);
			_highscoresOpened = true;
			SetUsernameManager.ShowIfNeeded();
		}

		public void Close()
		{
			gameObjectCached.SetActive(value: false);
			_highscoresOpened = false;
		}

		public void TopPlayersClicked()
		{
			if (_highscoresOpened)
			{
				Close();
			}
			else
			{
				Open();
			}
		}
	}
}
