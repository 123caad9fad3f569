/*
 * Debug logging contract: a plain message, or a message with an object.
 */
namespace CALDATRO.Client
{
    public interface IDebugLog
    {
        void LogMessage(string message);

        void LogObject(string message, object objectToLog);
    }
}
