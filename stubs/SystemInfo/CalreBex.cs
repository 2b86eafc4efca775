// Stand-in for the CalreBex device-info helper: device stand-in. The app version comes from the
// environment variable APP_VERSION (default "1.0"), as for JCSystemInfo.
using System;

namespace CalreBex
{
    public static class SystemInfo
    {
        public static string Version {
            get {
                string value = Environment.GetEnvironmentVariable("APP_VERSION");
                return string.IsNullOrEmpty(value) ? "1.0" : value;
            }
        }
    }
}
