namespace Host
{
    public class HostOptions
    {
        public string dataFolder = "./userdata";
        public bool printAnalytics;
        public bool printErrors;
        /// <summary>The device has no network: Application.internetReachability is NotReachable.</summary>
        public bool offline;
        /// <summary>The seed of Random at the start, so that the draws repeat; null keeps the engine's own,
        /// new at each launch.</summary>
        public int? randomSeed = 0;
        /// <summary>Fest windows "MM-DD..MM-DD" by fest name ("FestXMas"); fests not listed stay closed, so that
        /// nothing hangs on the calendar. Null gives each fest its season, as the start does by default.</summary>
        public System.Collections.Generic.Dictionary<string, string> festDates = new System.Collections.Generic.Dictionary<string, string>();
    }
}
