/*
 * Base class for ad providers: subclasses supply warm-up, availability and showing, and instance
 * creates one persistent GameObject with a T component on first access. Name derives a display
 * name from the object's name.
 */
using UnityEngine;

public abstract class RewardedVideoProvider<T> : MonoBehaviour, IRewardedVideoProvider where T : MonoBehaviour
{
	private static T _instance;

	public abstract void WarmUp();

	public abstract bool IsVideoAvailable { get; }

	public abstract bool ShowVideo(OnRewardedVideoFinished onVideoFinished);

	#region Instance control

	#region Singleton

	public static T instance
	{
		get
		{
			if (RewardedVideoProvider<T>._instance == null)
			{
				GameObject gameObject = new GameObject();
				DontDestroyOnLoad(gameObject);
				gameObject.name = typeof (T).Name;
				RewardedVideoProvider<T>._instance = gameObject.AddComponent<T>();
			}
			return RewardedVideoProvider<T>._instance;
		}
	}
	#endregion

	#endregion

	public string Name
	{
		// For an object named "SampleProvider" this gives "Sample"; objects made by instance carry
		// typeof(T).Name.
		get { return name.Replace("Provider", string.Empty); }
	}
}
