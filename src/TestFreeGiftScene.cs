/*
 * When the scene starts, sets the player's free gift instance as the model of the free gift
 * screen.
 */
using UnityEngine;

public class TestFreeGiftScene : MonoBehaviour
{
	private void Start()
	{
		FreeGiftScreen.giftModel = PlayerFreeGift.instance;
	}
}
