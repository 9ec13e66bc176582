/*
 * Shows one currency balance and counts the displayed number toward each new balance with a
 * one-second tween. Awake publishes the icon's world position in a static field for the flying
 * icons and finds the text. Start subscribes to the matching change event, shows the current
 * balance, then builds the paused tween that SetScoreWithTweening restarts.
 */
using DG.Tweening;
using TMPro;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	public class CurrencyLabel : MonoBehaviour
	{
		[SerializeField]
		protected AnalyticsManager.CurrencyType currencyType;

		public static Vector3 HCPosition;

		public static Vector3 SCPosition;

		public const float TweenDuration = 1f;

		private TextMeshProUGUI _scoreText;

		private Tweener _tweenTo;

		private int _coinsTween;

		private int Coins
		{
			get
			{
				return _coinsTween;
			}
			set
			{
				// Every tween step goes through this setter, so the text redraws as the number
				// counts.
				_scoreText.SetText("{0}", value);
				_coinsTween = value;
			}
		}

		private void Awake()
		{
			if (currencyType == AnalyticsManager.CurrencyType.Premium)
			{
				// Needs a child named "Image". Any type other than Premium writes SCPosition.
				HCPosition = base.transform.Find("Image").transform.position;
			}
			else
			{
				SCPosition = base.transform.Find("Image").transform.position;
			}
			_scoreText = GetComponentInChildren<TextMeshProUGUI>();
		}

		private void Start()
		{
			if (currencyType == AnalyticsManager.CurrencyType.Soft)
			{
				CurrencyManager.SoftCurrencyChanged.Add(SetScoreWithTweening);
				SetCoins(Manager<CurrencyManager>.Instance.SoftCurrencyValue);
			}
			else
			{
				CurrencyManager.HardCurrencyChanged.Add(SetScoreWithTweening);
				SetCoins(Manager<CurrencyManager>.Instance.HardCurrencyValue);
			}
			// Auto-kill is off so this single tween can be restarted for every change.
			_tweenTo = DOTween.To(GetCoins, SetCoins, Coins, TweenDuration).SetAutoKill(autoKillOnCompletion: false).Pause();
		}

		private int GetCoins()
		{
			return Coins;
		}

		private void SetCoins(int newValue)
		{
			Coins = newValue;
		}

		public void SetScoreWithTweening(int value)
		{
			// The count resumes from the value on screen. If a count from 100 to 200 is showing
			// 140 and a new value of 250 arrives, it counts from 140 to 250 over one second.
			_tweenTo.ChangeStartValue(Coins).ChangeEndValue(value).Restart(includeDelay: true);
		}
	}
}
