/*
 * Supplies the default customer info on macOS by returning whatever the GetDefaultUserInfo
 * AppleScript wrapper's Execute call produces.
 */
using Foundation;
using CALDATRO.Model;
using CALDATRO.Client;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
    public class PlatformOperations : IPlatformOperations
    {
        public Customer GetDefaultUserInfo()
        {
            return AppleScripts.GetDefaultUserInfo.Execute();
        }
    }
}
