/*
 * Picks one environment settings asset, pushes its values into the scene's render singletons and
 * spawns its background, in both the editor and play mode. In play mode Reset picks a random entry
 * unless debug is on inside the editor, where the serialized index is kept. Outside play mode
 * OnEnable calls Reset, so edits show at once.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EnvironmentManager : SingletonMonoBehaviour<EnvironmentManager>
{
	[SerializeField] bool _debug;
	[SerializeField] List<EnvironmentSettings> _settings = new List<EnvironmentSettings>();
	[SerializeField] int _currentSettingsIndex;
		
	GameObject _background;

	public EnvironmentSettings currentSettings
	{
		get
		{
			if (_settings.Count == 0)
				return null;

			return _settings[_currentSettingsIndex];
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if (!Application.isPlaying)
			Reset();
	}

	protected override void OnDisable()
	{
		DestroyBackground();
		base.OnDisable();
	}

	public void Reset()
	{
		if (Application.isPlaying)
		{
			if (!_debug || !Application.isEditor)
				_currentSettingsIndex = Random.Range(0, _settings.Count);
		}

		DestroyBackground();

		if (currentSettings != null)
		{
			currentSettings.Write();
			
			if (SingletonMonoBehaviour<LocationRenderSettings>.instance != null)
				SingletonMonoBehaviour<LocationRenderSettings>.instance.Reset();

			if (SingletonMonoBehaviour<LandscapeRenderer>.instance != null)
				SingletonMonoBehaviour<LandscapeRenderer>.instance.Reset();

			// The filter is the prefix plus an underscore, so a prefix "desert" gives "desert_".
			if (SingletonMonoBehaviour<StaticSceneGenerator>.instance != null)
				SingletonMonoBehaviour<StaticSceneGenerator>.instance.SetSegmentFilter(currentSettings.prefix + "_");

			CreateBackground();
		}
	}

	void CreateBackground()
	{
		if (currentSettings.backgroundPrefab != null)
		{
			_background = Object.Instantiate(currentSettings.backgroundPrefab);
		}
	}

	void DestroyBackground()
	{
		if(_background != null)
		{
			// DestroyImmediate is used so removal also works in edit mode, where Destroy may not
			// be called.
			DestroyImmediate(_background);
		}
	}

}
