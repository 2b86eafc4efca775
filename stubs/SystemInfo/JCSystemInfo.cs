// Stand-in for the JCSystemInfo device-info helper: device stand-in. The app version and device id
// come from the environment variables APP_VERSION (default "1.0") and DEVICE_ID (default
// "standin-device").
using System;

namespace JCSystemInfo
{
    public static class SystemInfo
    {
        public static string Version { get { return Setting("APP_VERSION", "1.0"); } }
        public static string DeviceId { get { return Setting("DEVICE_ID", "standin-device"); } }

        private static string Setting(string name, string fallback) {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
