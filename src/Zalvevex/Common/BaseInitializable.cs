/*
 * Extends Base with an abstract Init that each concrete subclass must implement.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public abstract class BaseInitializable : Base
    {
        public abstract void Init();
    }
}
