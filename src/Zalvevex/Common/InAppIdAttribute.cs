/*
 * Unity property attribute that carries a single label string.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class InAppIdAttribute : PropertyAttribute
    {
	    #region Public Fields

		public string label;

	    #endregion

    }
}
