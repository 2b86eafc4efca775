/// <summary>
/// Gift source: availability, donut amount, Collect, and its timer as text.
/// </summary>
public interface IHaveGift
{
    bool isEnableGift { get; }
    int donutsGift { get; }
    void Collect();
    string ToStringTimer();
}
