/*
 * Abstract scene object for pickups; each subtype implements Collect, returning a bool.
 */
namespace Zalvevex.DolphyDash
{
  internal abstract class Pickup : SceneObject
  {
    public abstract bool Collect();
  }
}
