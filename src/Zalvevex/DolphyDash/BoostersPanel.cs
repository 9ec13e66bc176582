/*
 * A Panel subclass that holds serialized references to booster slots and an in-game panel; its
 * Awake has an empty body.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
	public class BoostersPanel : Panel {
		[SerializeField]
		private BoosterSlot[] _boosterSlots;
		
		[SerializeField]
		private Panel _inGamePanel;
		private Button _buttonComponent;

		private void Awake() {

		}
	}

}
