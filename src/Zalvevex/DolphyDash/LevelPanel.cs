/*
 * Shows the player's level number and a row of quest stars, and builds animations for filling
 * them. SetLevel rebuilds the stars from pooled prefabs, lighting one per completed quest.
 * AddStarTween returns a sequence that lights the next star; when that star completes the level,
 * the sequence also plays a level-up animation that raises the number, rebuilds the stars for the
 * new level and resets the progress. _currQuests and _currQuestsRequired hold that progress
 * between calls.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.DolphyDash;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
	/// <summary>
	/// This class represents UI LevelPanel.
	/// </summary>
	public class LevelPanel : MonoBehaviour {
		[SerializeField]
		protected TextMeshProUGUI LevelValue;
		[SerializeField]
		protected Transform StarsContainer;
		[SerializeField]
		private QuestStar _questStarPrefab;
		[SerializeField]
		private ParticleSystem _levelUpParticle;
		[SerializeField]
		private AudioSource _sound;
		[SerializeField]
		private AudioSource _starSound;

		/// <summary>
		/// -1 until SetLevel runs; while _currQuestsRequired is not positive, AddStarTween returns
		/// an empty sequence.
		/// </summary>
		private int _currQuests = -1;
		private int _currQuestsRequired = -1;
		private int currLevel;
		private List<GameObject> _stars;

		private void Awake() {
			// Removes a QuestStar already placed under the container, so only stars created by
			// SetSlider are shown.
			QuestStar questStar = StarsContainer.GetComponentInChildren<QuestStar>();
			if (questStar != null) {
				Destroy(questStar.gameObject);
			}
		}

		/// <summary>
		/// Setter for level data
		/// </summary>
		/// <param name="aLevelData">level data</param>
		public void SetLevel(LevelData aLevelData) {
			SetSlider(aLevelData.QuestsDone, aLevelData.QuestsNeeded);
			currLevel = aLevelData.Level;
			LevelValue.text = aLevelData.Level.ToString();
		}

		/// <summary>
		/// creates tween for a particular star
		/// </summary>
		/// <param name="bLevelChanged">out bool</param>
		/// <returns></returns>
		public Sequence AddStarTween(out bool bLevelChanged) {
			bLevelChanged = false;
			Sequence seq = DOTween.Sequence();
			if (_currQuestsRequired > 0) {

				// With 3 stars required and 2 done, this star completes the level.
				if (_currQuests + 1 == _currQuestsRequired) {
					seq.Append(_stars[_currQuests].GetComponent<QuestStar>().SetAsActiveTween(_starSound));
					seq.Append(LevelValue.DOScale(2.5f, 1.5f).SetEase(Ease.InExpo)).Insert(0.5f, LevelValue.transform.DOShakePosition(1f, 3f, 20, 90, false, true).SetEase(Ease.OutBack)).AppendCallback(
						() => {
							LevelValue.SetText("{0}", ++currLevel);
							// The new star count is 2 + level / 5 in integer division, so reaching
							// level 7 gives 2 + 1 = 3 stars.
							SetSlider(0, 2 + currLevel / 5);
							_currQuests = 0;
							_levelUpParticle.Play();
							_sound.Play();
						})
					.Append(LevelValue.DOScale(1f, 0.5f).SetEase(Ease.OutExpo));
					bLevelChanged = true;
					// Reset at once as well as in the callback, so calls made before the sequence
					// plays count from the first star.
					_currQuests = 0;
				} else {
					seq.Append(_stars[_currQuests].GetComponent<QuestStar>().SetAsActiveTween(_starSound));
					// The star at the old count is lit, then the count advances; with 1 done, star
					// index 1 lights and the count becomes 2.
					_currQuests++;
				}
			}
			return seq;
		}

		private void SetSlider(int currentQuests, int questsRequired) {
			ClearStars();
			// A star is lit when its index is below the completed count; 2 done of 3 lights
			// indices 0 and 1.
			for (int i = 0; i < questsRequired; i++) {
				GameObject star = ObjectPoolManager.CreatePooled(_questStarPrefab.gameObject);
				_stars.Add(star);
				star.transform.SetParent(StarsContainer, false);
				star.GetComponent<QuestStar>().SetAsActive(i < currentQuests);
			}
			_currQuests = currentQuests;
			_currQuestsRequired = questsRequired;
		}

		/// <summary>
		/// Returns each star to the pool and empties the list, or creates the list on the first
		/// call.
		/// </summary>
		private void ClearStars() {
			if(_stars != null) {
				foreach (GameObject go in _stars) {
					if (go != null) {
						ObjectPoolManager.DestroyPooled(go);
					}
				}
				_stars.Clear();
			} else {
				_stars = new List<GameObject>();
			}
		}
	}
}
