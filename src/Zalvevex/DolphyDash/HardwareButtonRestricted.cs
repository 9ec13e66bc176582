/*
 * A hardware button that runs its base Update only while GameMaster's state equals _workInState.
 */
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
	public class HardwareButtonRestricted : HardwareButton
	{
		public eGameState _workInState;

		protected override void Update()
		{
			if (Manager<GameMaster>.Instance.gameState == _workInState)
			{
				base.Update();
			}
		}
	}
}
