/*
 * An empty marker component with no behaviour of its own.
 */
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	public class DisableInCarousel : MonoBehaviour {
	}
}
