/*
 * Opens the panel assigned to shopPanel when clicked and logs a highscores screen event, guarded
 * by PanelManager's shared transition lock.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    [RequireComponent(typeof(Button))]
    public class OpenHighscoresButton : MonoBehaviour
    {
        [SerializeField]
        protected Panel shopPanel;

        public void Start()
        {
            GetComponent<Button>().onClick.AddListener(Click);
        }

        public virtual void Click()
        {
            if (PanelManager.TransitionsLocked)
                return;

            PanelManager.TransitionsLocked = true;

            // The lock is taken before this check and released here only when nothing opens: the
            // component is disabled, there is no current manager, or the target panel is already
            // showing.
            if (enabled && PanelManager.Current != null && PanelManager.Current.CurrentPanel != shopPanel)
            {
                shopPanel.Open();
                Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.SCREEN_HIGHSCORES);
            }
            else
                PanelManager.TransitionsLocked = false;
        }
    }
}
