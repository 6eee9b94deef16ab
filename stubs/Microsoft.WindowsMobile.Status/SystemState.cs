// Stand-in for the Windows Mobile SDK's system state: the phone's roaming and network states come
// from the settings PHONE_ROAMING, CELLULAR_EVDO and CELLULAR_1XRTT ("1" or "true"); unset is false.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public static class SystemState
    {
        public static bool PhoneRoaming
        {
            get { return isSet("PHONE_ROAMING"); }
        }

        public static bool CellularSystemAvailableEvdo
        {
            get { return isSet("CELLULAR_EVDO"); }
        }

        public static bool CellularSystemAvailable1xrtt
        {
            get { return isSet("CELLULAR_1XRTT"); }
        }

        private static bool isSet(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return value == "1" || "true".Equals(value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
