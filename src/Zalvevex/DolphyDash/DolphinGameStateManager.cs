/*
 * Counts gameplay as on only after the bootstrapper has finished and GameMaster is in its gameplay
 * state.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    public class DolphinGameStateManager : GameStateManager
    {
        public override bool IsGameplayOn()
        {
            return (BootStrapper.IsDone && Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay);
        }
    }

}
