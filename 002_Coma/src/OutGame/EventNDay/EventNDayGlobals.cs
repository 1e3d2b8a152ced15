/*
 * Shared event data instance read by the popup, items and request.
 */
namespace Coma.OutGame.EventNDay
{
    public class EventNDayGlobals
    {

        public static EventNDayData data = new EventNDayData();

    }
}
