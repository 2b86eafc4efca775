/// <summary>
/// The names of the steps whose timing can be reported.
/// </summary>
public enum StatisticsTimingName
{
    Init,
    Encrypt,
    ValidateOnServer
}
