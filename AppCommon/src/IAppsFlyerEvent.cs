/*
 * Contract for logging a named analytics event, one call per event.
 */
namespace AppCommon
{
    public interface IAppsFlyerEvent
    {
        void EventLog(string evantName);
    }
}
