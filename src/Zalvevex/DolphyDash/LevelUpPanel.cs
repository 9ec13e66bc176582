/*
 * Level-up panel that holds references to its quest container, next button, level panel and
 * labels; its Show method currently does nothing.
 */
using TMPro;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class LevelUpPanel : Base
    {
        [SerializeField]
        private Transform _questsContainer;
        [SerializeField]
        private Button _nextButton;
        [SerializeField]
        private LevelPanel _levelPanel;
        [SerializeField]
        private TextMeshProUGUI _levelLabel;
        [SerializeField]
        private Transform _scoreCumulatedLabel;

        public void Show(int newLevel)
        {
        }
    }
}
