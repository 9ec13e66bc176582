/*
 * Runs Init on every BaseInitializable found on this object or its children, inactive ones
 * included.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class Initializer : MonoBehaviour
    {
        public void Awake()
        {
           var initializables = GetComponentsInChildren<BaseInitializable>(true);

            foreach (var initializable in initializables)
            {
                initializable.Init();
            }
        }
    }
}
