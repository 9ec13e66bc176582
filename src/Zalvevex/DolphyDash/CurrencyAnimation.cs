/*
 * Plays the feedback for gained currency: a popping amount label, a sound, a particle burst and,
 * on high quality, pooled icons that fly out and then home in on the currency label. Init
 * activates the object and publishes it as the static Instance that the debug command calls
 * through. Awake builds one paused, reusable sequence per currency text, and CurrencyAdded
 * restarts the matching sequence each time. Amounts above one get the label, sound, burst and a
 * ring of icons. Amounts of one or less get only a single dimmed icon and the sound, and only on
 * high quality.
 */
using DG.Tweening;
using Opencoding.CommandHandlerSystem;
using TMPro;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	public class CurrencyAnimation : BaseInitializable
	{
		/// <summary>
		/// Assigned in Init, not Awake, so it stays null until Init has run.
		/// </summary>
		public static CurrencyAnimation Instance;

		[SerializeField]
		private GameObject _hardCurrencyPrefab;

		[SerializeField]
		private GameObject _softCurrencyPrefab;

		[SerializeField]
		private ParticleSystem _particles;

		[SerializeField]
		private TextMeshProUGUI _softCurrencyText;

		[SerializeField]
		private TextMeshProUGUI _hardCurrencyText;

		[SerializeField]
		private AudioSource _softCurrencySound;

		[SerializeField]
		private AudioSource _hardCurrencySound;

		/// <summary>
		/// Scales the soft label up from zero over 0.8 s with OutCubic and fades it out from 0.5 s
		/// to 1.0 s.
		/// </summary>
		private Sequence _softCurrencyTween;

		private Sequence _hardCurrencyTween;

		public override void Init()
		{
			gameObject.SetActive(value: true);
			Instance = this;
		}

		protected override void Awake()
		{
			CommandHandlers.RegisterCommandHandlers(typeof(CurrencyAnimation));
			_softCurrencyTween = DOTween.Sequence();
			_softCurrencyTween.Append(_softCurrencyText.transform.DOScale(0f, 0.8f).From().SetEase(Ease.OutCubic));
			_softCurrencyTween.Insert(0.5f, _softCurrencyText.DOFade(0f, 0.5f));
			// Auto-kill is off so the sequence survives completion and can be restarted for each
			// gain; it stays paused until CurrencyAdded restarts it.
			_softCurrencyTween.SetAutoKill(autoKillOnCompletion: false).Pause();
			_hardCurrencyTween = DOTween.Sequence();
			_hardCurrencyTween.Append(_hardCurrencyText.transform.DOScale(0f, 0.8f).From().SetEase(Ease.OutCubic));
			_hardCurrencyTween.Insert(0.5f, _hardCurrencyText.DOFade(0f, 0.5f));
			_hardCurrencyTween.SetAutoKill(autoKillOnCompletion: false).Pause();
		}

		/// <summary>
		/// Any type other than Soft takes the hard-currency label, sound and prefab.
		/// </summary>
		public void CurrencyAdded(int amount, Vector2 position, AnalyticsManager.CurrencyType aType, int particleCount = 0, bool playSound = true)
		{
			if (amount > 1)
			{
				if (particleCount == 0)
				{
					// Zero means use the default of five icons.
					particleCount = 5;
				}
				// A random start angle rotates the ring so that repeated bursts do not line up.
				float angleOffset = Random.Range(0f, Mathf.PI * 2f);
				_particles.Play();
				_particles.transform.position = position;
				if (aType == AnalyticsManager.CurrencyType.Soft)
				{
					_softCurrencyText.transform.position = position;
					_softCurrencyText.SetText(amount.ToString());
					_softCurrencyTween.Restart(includeDelay: true);
					if (playSound)
					{
						_softCurrencySound.Play();
					}
				}
				else
				{
					_hardCurrencyText.transform.position = position;
					_hardCurrencyText.SetText(amount.ToString());
					_hardCurrencyTween.Restart(includeDelay: true);
					if (playSound)
					{
						_hardCurrencySound.Play();
					}
				}
				// Below high quality the method ends here, so only the label, burst and sound are
				// shown.
				if (!QualityManager.HasLevel(QualityManager.QualityLevel.HIGH))
				{
					return;
				}
				for (int i = 0; i < particleCount; i++)
				{
					GameObject particle = ((aType == AnalyticsManager.CurrencyType.Soft) ? ObjectPoolManager.CreatePooled(_softCurrencyPrefab, position, Quaternion.identity) : ObjectPoolManager.CreatePooled(_hardCurrencyPrefab, position, Quaternion.identity));
					// Reparenting to this object and resetting local scale makes the icon draw
					// under this object at unit scale, whatever parent the pool gave it.
					particle.transform.SetParent(base.transform);
					particle.transform.localScale = Vector3.one;
					// Icons are spaced evenly on a circle at speed 400. With five icons and offset
					// 0, icon 0 gets (0, 400) and icon 1 gets about (380, 124), which is 72
					// degrees further round.
					particle.GetComponent<CurrencyAnimationParticle>().SetVelocity(new Vector2(Mathf.Sin(2 * i * Mathf.PI / particleCount + angleOffset) * 400f, Mathf.Cos(2 * i * Mathf.PI / particleCount + angleOffset) * 400f));
				}
			}
			else
			{
				// Here sound also depends on quality, because the return comes before the sound
				// call.
				if (!QualityManager.HasLevel(QualityManager.QualityLevel.HIGH))
				{
					return;
				}
				GameObject particle = ObjectPoolManager.CreatePooled((aType == AnalyticsManager.CurrencyType.Soft) ? _softCurrencyPrefab : _hardCurrencyPrefab, position, Quaternion.identity);
				particle.GetComponent<CurrencyAnimationParticle>().SetAlpha(0.5f);
				particle.transform.SetParent(base.transform);
				particle.transform.localScale = Vector3.one;
				if (playSound)
				{
					((aType == AnalyticsManager.CurrencyType.Soft) ? _softCurrencySound : _hardCurrencySound).Play();
				}
			}
		}

		[CommandHandler]
		public static void AddHCAnimation()
		{
			// Debug command that plays a 100-unit premium gain at the screen centre; the halves
			// use integer division.
			Instance.CurrencyAdded(100, new Vector2(Screen.width / 2, Screen.height / 2), AnalyticsManager.CurrencyType.Premium);
		}
	}
}
