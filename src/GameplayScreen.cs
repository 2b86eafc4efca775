/*
 * Declares the gameplay screen, which adds nothing to IScreen.
 */
using UnityEngine;

public class GameplayScreen : IScreen
{
}
