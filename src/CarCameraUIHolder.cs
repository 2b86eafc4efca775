using System.Collections.Generic;

/// <summary>
/// Finds the CarCameraUI of each screen. Every CarCameraUI registers itself when it wakes, so Get
/// gives null for a type the scene does not have.
/// </summary>
public static class CarCameraUIHolder
{
    private static readonly Dictionary<CarCameraUI.ScreenType, CarCameraUI> _cameras = new Dictionary<CarCameraUI.ScreenType, CarCameraUI>();

    public static CarCameraUI Get(CarCameraUI.ScreenType type)
    {
        CarCameraUI result;
        _cameras.TryGetValue(type, out result);
        return result;
    }

    public static void Register(CarCameraUI carCameraUI)
    {
        _cameras[carCameraUI.screenType] = carCameraUI;
    }

    public static void Unregister(CarCameraUI carCameraUI)
    {
        if (ReferenceEquals(Get(carCameraUI.screenType), carCameraUI))
        {
            _cameras.Remove(carCameraUI.screenType);
        }
    }
}
