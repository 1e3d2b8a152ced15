/*
 * Base class whose virtual clear lets each UI logic object reset its own state.
 */
using CommonDataClass;
using Newtonsoft.Json.Linq;

namespace Coma.Data.UILogic
{
    public class UILogic
    {
        public virtual void clear()
        {
		}
    }
}
