/// <summary>
/// Achievement tied to a car id, with Unlock taking a car.
/// </summary>
public interface IAchievUnlockCar
{
    string carId { get; }
    void Unlock(string car);
}
