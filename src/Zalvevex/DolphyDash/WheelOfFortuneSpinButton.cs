/*
 * Keeps the spin button interactable only while spins remain, and dims its label to half alpha
 * otherwise. The state is read from the manager's count on each enable and follows
 * SpinCountChanged events in between.
 */
using TMPro;
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class WheelOfFortuneSpinButton : MonoBehaviour
    {
        private Button _button;
        private TextMeshProUGUI _text;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _text = GetComponentInChildren<TextMeshProUGUI>();
            
            // The subscription is made once in Awake, so count changes reach this handler even
            // while the object is disabled.
            WheelOfFortuneManager.SpinCountChanged.Add(SpinCountChanged);
        }

        private void OnEnable()
        {
            EnableButton(Manager<WheelOfFortuneManager>.Instance.SpinCount > 0);
        }

        private void SpinCountChanged(int count)
        {
            EnableButton(count > 0);
        }

        private void EnableButton(bool isEnabled)
        {
            _button.interactable = isEnabled;
            Color c = _text.color;
            // The same alpha rule applies on both paths. A count of 0 gives 0.5, and any positive
            // count gives 1.
            c.a = isEnabled ? 1 : 0.5f;
            _text.color = c;
        }
    }
}
