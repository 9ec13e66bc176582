/*
 * Toggles interactable on this object's Button, found in Awake; does nothing if none exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;

public class DisableButton : MonoBehaviour
{
	Button _button;

	void Awake()
	{
		_button = GetComponent<Button>();
	}

	public void Enable()
	{
		if(_button != null)
			_button.interactable = true;
	}

	public void Disable()
	{
		if(_button != null)
			_button.interactable = false;
	}
}
