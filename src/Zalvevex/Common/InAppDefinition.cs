#region Namespaces

using System;
using UnityEngine;

#endregion

namespace Zalvevex.Common
{
    /// <summary>
    /// Storage container for a single InApp purchase definition.
    /// </summary>
    [Serializable]
    public class InAppDefinition
    {
        #region Fields

        /// <summary>
        /// User friendly name - for inspectors.
        /// </summary>
        [Tooltip("User friendly name - for inspectors")]
        public string name;

        /// <summary>
        /// Editor only helper.
        /// </summary>
        [Tooltip("Editor only helper")]
        public int suggestedPrice;

        /// <summary>
        /// Product id for this InApp purchase.
        /// </summary>
        [Tooltip("Product id for this InApp purchase")]
        public string productId;

        /// <summary>
        /// Consumable products can be purchased many times (coin sacks);
        /// Non-consumables are bought once (remove ads).
        /// </summary>
        [Tooltip("Consumable products can be purchased many times (coin sacks); Non-consumables are bought once (remove ads)")]
        public bool isConsumable;
        #endregion
    }
}
