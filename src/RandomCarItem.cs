/// <summary>
/// Store item that makes every run start with a random unlocked car, then goes back to the main
/// menu with a new car, as choosing a car does.
/// </summary>
public class RandomCarItem : Store3DItem
{
    public override void OnClickItem()
    {
        PlayerProfile.instance.UseRandomCar(true);

        ScreenController.instance.EnableBackButtonInput(true);
        GamePlay.instance.Restart();
        ScreenController.instance.SelectScreen<MainScreen>();
    }
}
