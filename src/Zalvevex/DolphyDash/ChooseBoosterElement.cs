/*
 * A shop entry for one booster that mirrors the inventory's state for it and changes that state
 * when clicked. Awake hooks the button, localizes the description, sets the booster's Value from
 * Booster.GetEffectOf for its Type, and draws the entry; OnEnable draws it again. A click first
 * raises ChooseBoosterElementClicked, then unequips, equips or buys and equips depending on the
 * current state, and redraws from BoosterInventoryManager. The description follows language
 * changes through a subscription that OnDestroy removes.
 */
using System;
using Zalvevex.Common;
using Zalvevex.DolphyDash;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
	/// <summary>
	/// This class represents each of elements of Booster Shop
	/// User can click on each of the elements, and will buy proper booster or add it to inventory.
	/// If the booster is added to the inventory, it will also be added to the character, which will be used during the gameplay
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class ChooseBoosterElement : MonoBehaviour {

		public static BetterEvent ChooseBoosterElementClicked = new BetterEvent(10);

		/// <summary>
		/// Formatted with the booster's Codename, so a codename of shield gives the localization
		/// key shield_desc.
		/// </summary>
		private const string BOOSTER_DESC_LOCCODE_PATTERN = "{0}_desc";
		private const string BOOSTER_NAME_LOCCODE_PATTERN = "{0}_name";

		[SerializeField]
		private Booster _boosterConfig;
		[SerializeField]
		private TextMeshProUGUI _inventoryCount;
		[SerializeField]
		private GameObject _inventoryCountObject;
		[SerializeField]
		private GameObject _canBeSelectedBackground;
		[SerializeField]
		private GameObject _selectedGlow;
		[SerializeField]
		private TextMeshProUGUI _descLabel;
		[SerializeField]
		private TextMeshProUGUI _nameLabel;
		[SerializeField]
		private GameObject _tickObject;
		[SerializeField]
		private GameObject _costObject;
		[SerializeField]
		private GameObject _selectedTick;
		[SerializeField]
		private TextMeshProUGUI _costLabel;
		public bool Selected {
			get;
			private set;
		}

		public int Count {
			get;
			private set;
		}

		private Button _buttonComponent;

		private void Awake() {
			_buttonComponent = GetComponent<Button>();
			_buttonComponent.onClick.AddListener(ButtonClicked);
			RefreshDescriptionLoc();
			_boosterConfig.Value = Booster.GetEffectOf(_boosterConfig.Type);
			SetCostAndTick();
			LocalizationManager.OnLanguageChange += RefreshDescriptionLoc;
		}

		private void OnDestroy() {
			LocalizationManager.OnLanguageChange -= RefreshDescriptionLoc;
		}

		private void RefreshDescriptionLoc() {
			_descLabel.SetText(LocalizationManager.GetLocalizedText(
				string.Format(BOOSTER_DESC_LOCCODE_PATTERN, _boosterConfig.Codename)));
		}

		/// <summary>
		/// Reads Selected and Count from the inventory and shows one of three looks: equipped
		/// (glow, tick and selected tick), owned but not equipped (tick and count) or neither (cost
		/// with price). For example, Selected false and Count 0 hides the tick and count and shows
		/// the price.
		/// </summary>
		private void SetCostAndTick() {
			Selected = Manager<BoosterInventoryManager>.Instance.IsEquipped(_boosterConfig);
			Count = Manager<BoosterInventoryManager>.Instance.GetPossessedBoostersCount(_boosterConfig);

			_tickObject.SetActive(Selected || Count > 0);

			_canBeSelectedBackground.SetActive(Selected || Count > 0);
			_selectedGlow.SetActive(Selected);

			_costObject.SetActive(!Selected && Count == 0);
			_inventoryCountObject.SetActive(Count > 0);
			// The count text is written even when its object is hidden, so it is already current
			// when Count becomes positive.
			_inventoryCount.SetText("{0}", Count);
			if (!Selected && Count == 0) {
				_costLabel.SetText("{0}", _boosterConfig.Price);
			}

			_selectedTick.SetActive(Selected);
		}

		/// <summary>
		/// Redraws on each enable so the entry reflects inventory changes made while it was
		/// inactive.
		/// </summary>
		private void OnEnable() {
			Selected = Manager<BoosterInventoryManager>.Instance.IsEquipped(_boosterConfig);
			SetCostAndTick();
		}

		private void ButtonClicked() {
			// Raised before the inventory changes, so listeners see the state from before the
			// click.
			ChooseBoosterElementClicked.Invoke();
			if (Selected) {
				Manager<BoosterInventoryManager>.Instance.Unequip(_boosterConfig);
			} else {
				if (Count > 0) {
					Manager<BoosterInventoryManager>.Instance.Equip(_boosterConfig);
				} else {
					// Buy and Equip run in sequence; the redraw below reads the inventory
					// afterwards, so the entry shows whatever state those calls left.
					Manager<BoosterStore>.Instance.Buy(_boosterConfig);
					Manager<BoosterInventoryManager>.Instance.Equip(_boosterConfig);
				}
			}
			SetCostAndTick();
		}

	}
}
