/*
 * Hooks a click handler onto a Button at Start; the handler has an empty body, so clicks have no
 * effect.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.GUI;
using UnityEngine;
using UnityEngine.UI;
using PanelManager = Zalvevex.Common.GUI.PanelManager;

namespace Zalvevex.DolphyDash {
	[RequireComponent(typeof(Button))]
	public class BoostersPanelBackButton : MonoBehaviour {
		private Button _buttonComponent;

		private void Start() {
			// GetComponentInChildren checks this object before its children, so it finds the
			// Button that RequireComponent puts on this object.
			_buttonComponent = GetComponentInChildren<Button>();
			_buttonComponent.onClick.AddListener(() => { ButtonClicked();});
		}

		private void ButtonClicked() {

		}
	}

}
