namespace Host
{
    public class HostOptions
    {
        public string dataFolder = "./userdata";
        public bool printAnalytics;
        public bool printErrors;
    }
}
