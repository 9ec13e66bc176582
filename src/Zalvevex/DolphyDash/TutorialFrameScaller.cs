/*
 * On enable, sizes this frame to fit half the parent's width and its full height in whole 44-unit
 * steps plus 84. With a parent width of 600, (300 - 82) / 44 truncates to 4, giving 4 * 44 + 84 =
 * 260.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class TutorialFrameScaller : MonoBehaviour
    {
        void OnEnable()
        {
            Rect myRect = transform.parent.GetComponent<RectTransform>().rect;
            Vector2 myDelta = GetComponent<RectTransform>().sizeDelta;
            myDelta.x = ((int)((myRect.width / 2f - 82f) / 44f)) * 44 + 84;
            myDelta.y = ((int)((myRect.height - 82f) / 44f)) * 44 + 84;
            GetComponent<RectTransform>().sizeDelta = myDelta;
        }
    }
}
