// Stand-in for the launch monitor's device link (not the device): the calls of the WiFi test
// screen. There is no device on this machine, so every request is checked, logged and answered
// as the link would answer it with no device connected.
using System;

namespace DalviRelWrapper
{
    public enum RIPEErrType
    {
        RIPE_ERR_SUCCESS,
        RIPE_ERR_FAIL_UNKNOWN,
        RIPE_ERR_INVALID_PARAM,
        RIPE_ERR_NO_DEVICE
    }

    public static class RIPEWrapper
    {
        /// <summary>Asks the device to join the router with this name and password.</summary>
        public static RIPEErrType JoinRouter(string routerName, string password)
        {
            var result = string.IsNullOrEmpty(routerName) ? RIPEErrType.RIPE_ERR_INVALID_PARAM : RIPEErrType.RIPE_ERR_NO_DEVICE;
            Console.Error.WriteLine("[device link] join router '" + routerName + "': " + result);
            return result;
        }
    }
}

namespace Security
{
    public class SecurityWrapperService
    {
        public static SecurityWrapperService Instance { get; } = new SecurityWrapperService();

        public bool IsDirectConnect { get; private set; }

        public void ForceDirectConnect()
        {
            IsDirectConnect = true;
            Console.Error.WriteLine("[device link] direct connect forced");
        }
    }
}
