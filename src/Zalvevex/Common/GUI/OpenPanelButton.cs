/*
 * Connects the attached Button's click to opening a chosen Panel. PanelManager.TransitionsLocked
 * is the shared guard, so a click does nothing while it is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
	[RequireComponent(typeof(Button))]
	public class OpenPanelButton : MonoBehaviour
	{
		[SerializeField] protected Panel ToOpen;

		public void Start()
		{
			this.GetComponent<Button>().onClick.AddListener(this.Click);
		}

		public virtual void Click()
		{
			if (!PanelManager.TransitionsLocked)
			{
				PanelManager.TransitionsLocked = true;
				if (this.enabled && PanelManager.Current != null && PanelManager.Current.CurrentPanel != this.ToOpen)
				{
					this.ToOpen.Open();
				}
				else
				{
					// No transition starts on this path, so the lock is released here; when Open
					// runs, the lock stays set.
					PanelManager.TransitionsLocked = false;
				}
			}
		}
	}
}
