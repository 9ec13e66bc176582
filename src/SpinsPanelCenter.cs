/*
 * On enable, shifts the panel right by half its parent's width minus height. For example, 1000×600
 * gives x = 200.
 */
using UnityEngine;

public class SpinsPanelCenter : MonoBehaviour {
    private void OnEnable() {
        Rect rect = transform.parent.GetComponent<RectTransform>().rect;
        GetComponent<RectTransform>().anchoredPosition = new Vector2((rect.width - rect.height) / 2, 0);
    }
}
