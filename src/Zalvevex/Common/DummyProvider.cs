/*
 * An AdProvider subclass whose only override is ToString, describing itself as null.
 */
namespace Zalvevex.Common
{
    public class DummyProvider : AdProvider
    {
        public override string ToString()
        {
            return "Null current ad provider";
        }
    }
}
