/*
 * An empty MonoBehaviour that declares no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    public class ScrolledPanel : MonoBehaviour
    {
    }
}
