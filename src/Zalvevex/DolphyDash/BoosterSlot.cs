/*
 * An empty MonoBehaviour component that adds no fields or behaviour beyond its base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash {
	public class BoosterSlot: MonoBehaviour {
	}
}
