/// <summary>
/// The seven kinds of warning a widget can show.
/// </summary>
public enum WidgetWarningType
{
    BigDonuts,
    Capias,
    Ducks,
    Galaxy,
    Pill,
    Tank,
    UFO
}
