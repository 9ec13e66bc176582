/*
 * Briefly slows time as the player falls back toward the water after a high jump. A high enough
 * jump peak arms the effect, a later position update starts it once, and ClearSlomo undoes it
 * after a short delay or on dash, game start or game end.
 */
namespace Zalvevex.DolphyDash
{
	using Common;
	using UnityEngine;

	public class PlayerJumpInSlomoComponent : MonoBehaviour
	{
		const float _slomoPoint = 3f;
		const float _slomoMod = 0.15f;
		const float _slomoTime = 0.2f;

		bool _isSlomo;
		bool _isSlomoReady;

		Timer.Task _clearSlomoTask;

		void Awake()
		{
			PlayerMovementComponent.PositionChanged.Add(PlayerPositionChanged);
			DashManager.DashStarted.Add(ClearSlomo);
			GameMaster.GameStarted.Add(ClearSlomo);
			GameMaster.GameEnded.Add(ClearSlomo);
			PlayerMovementComponent.JumpPeak.Add(PrepareSlomo);
		}

		void PlayerPositionChanged(Vector3 newPosition)
		{
			// The trigger height rises with falling speed: velocityY = -10 gives 3 + 2.2 = 5.2, so
			// faster falls start the slow-down higher.
			if (_isSlomoReady
				&& !_isSlomo
				&& newPosition.y < _slomoPoint - 0.22f * PlayerMovementComponent.Instance.velocityY
				&& !Manager<DashManager>.Instance.IsDashing
				&& !PlayerMovementComponent.Instance.isSwimming)
			{
				_isSlomo = true;
				_isSlomoReady = false;

				Manager<TimeManager>.Instance.ApplySloMo(_slomoMod);
				_clearSlomoTask = Timer.InvokeDelayed(_slomoTime, ClearSlomo, false);
			}
		}

		void PrepareSlomo(float peakHeight)
		{
			// peakHeight arrives scaled and rounded by PlayerMovementComponent, so only peaks
			// above 5 arm the effect.
			_isSlomoReady = peakHeight > _slomoPoint + 2f;
		}

		void ClearSlomo()
		{
			// The flag pairs each RemoveSloMo with one ApplySloMo, so repeated clears do nothing.
			if (_isSlomo)
			{
				_isSlomo = false;
				Manager<TimeManager>.Instance.RemoveSloMo(_slomoMod);
			}
		}
	}
}
