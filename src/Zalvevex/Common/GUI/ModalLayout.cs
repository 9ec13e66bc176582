/*
 * Holds the data for building a modal window. ButtonSetUp describes one button: its text, an
 * optional click callback and sprite, and two flags. ModalWindowPosition gives three TextAnchor
 * values for vertical placement. ModalLayout has no logic of its own and only holds references to
 * the window's text, icon, button prefab, close button and panels, which are public so they can be
 * set on the component.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
	public struct ButtonSetUp
	{
		/// <summary>
		/// Default is an "OK" button with both flags true and no callback or sprite. A bare new
		/// ButtonSetUp() is different: its Text is null and both flags are false.
		/// </summary>
		public readonly static ButtonSetUp Default = new ButtonSetUp()
		{
			Text = "OK",
			CloseOnClick = true,
			Interactable = true,
		};
		
		public ButtonSetUp(string text, Action onClick = null, Sprite customSprite = null,
			bool closeOnClick = true, bool interactable = true)
		{
			this.Text = text;
			this.OnClick = onClick;
			this.CustomSprite = customSprite;
			this.CloseOnClick = closeOnClick;
			this.Interactable = interactable;
		}
		
		public string Text { get; set; }

		public Action OnClick { get; set; }

		public Sprite CustomSprite { get; set; }

		public bool CloseOnClick { get; set; }

		public bool Interactable { get; set; }
	}
	
	public static class ModalWindowPosition
	{
	    public static TextAnchor Middle => TextAnchor.MiddleCenter;
	    public static TextAnchor Top => TextAnchor.UpperCenter;
	    public static TextAnchor Bottom => TextAnchor.LowerCenter;
	}

	public class ModalLayout : MonoBehaviour
	{
		public string _name;

		public TextMeshProUGUI _content;

		public TextMeshProUGUI _header;
		public Image _iconImage;

		public GameObject _buttonPrefab;

		public GameObject _closeButton;

		public HorizontalLayoutGroup _modalPanelObject;

		public Transform _buttonsPanelTransform;
	}
}
