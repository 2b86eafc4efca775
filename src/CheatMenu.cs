/*
 * Holds the state of a debug menu: a serialized camera, visibility and god-mode flags, the
 * selected window, font size, button height and screen position.
 */
using UnityEngine;

public class CheatMenu : MonoBehaviour
{
	
	[SerializeField]
	private Camera cam;
	
	bool visible;   
	bool godMode;   
	 
	private enum CheatWindow
	{
		Main,
		Vk,		
		Vk2,
		RoadEvents,		
		Chartboost,
	}
	private CheatWindow _cheatWindow;   
 
	private bool clicked;
   
	private GameObject trafficGenerator;

	private int cheatMenuFontSize = 10;
   
	GUILayoutOption buttonHeight = GUILayout.Height(17);
 
	
	private Vector2 position = new Vector2(160, 120);
}
