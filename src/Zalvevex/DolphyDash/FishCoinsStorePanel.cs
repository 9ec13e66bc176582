/*
 * Fills a scrolled list with the fish-coin pack definitions from the game config when the
 * component wakes, after the base setup runs.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class FishCoinsStorePanel : ScrolledList<FishCoinsPackDef>
    {
        protected override void Awake()
        {
            base.Awake();
            LoadView(Manager<GameConfigManager>.Instance.FishcoinsInappConfig.PackDefinitions);
        }
    }
}
