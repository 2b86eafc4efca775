/*
 * Plays sound effects from a fixed pool of AudioSource children, which OnEnable builds and
 * OnDisable destroys; each source moves between an inactive list and an active list. Unity cannot
 * serialize the effect-to-clips dictionary, so it is flattened to parallel name and value lists
 * around serialization. A played effect's source is named after the effect, and StopSfx, IsPlaying
 * and PlaySfxOrChangeVolumeAndPitch search by that name. LateUpdate returns finished sources to
 * the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>, ISerializationCallbackReceiver
{
	public Dictionary<SoundEffect, SoundData> sounds = new Dictionary<SoundEffect, SoundData>();

	[SerializeField]
	[HideInInspector]
	List<string> soundKeys = new List<string>();

	[SerializeField]
	[HideInInspector]
	List<SoundData> soundValues = new List<SoundData>();

	public static bool IsSoundEnable
	{
		get
		{
			return _isSoundEnable;
		}
		set
		{
			// Mute is set on each pooled source, so a source keeps it across reuse.
			_isSoundEnable = value;
			foreach (AudioSource audioSource in SingletonMonoBehaviour<SoundManager>.instance.inactiveSourcesList)
			{
				audioSource.mute = !value;
			}
			foreach (AudioSource audioSource in SingletonMonoBehaviour<SoundManager>.instance.activeSourcesList)
			{
				audioSource.mute = !value;
			}
			if (SingletonMonoBehaviour<PlayerProfile>.instance)
			{
				SingletonMonoBehaviour<PlayerProfile>.instance.Sound = _isSoundEnable;
			}
		}
	}

	public void OnBeforeSerialize()
	{
		this.soundKeys.Clear();
		this.soundValues.Clear();
		// Every enum member is written in declaration order, so keys and values always have equal
		// length and matching indexes.
		foreach (object obj in Enum.GetValues(typeof(SoundEffect)))
		{
			SoundEffect soundEffect = (SoundEffect)obj;
			this.soundKeys.Add(soundEffect.ToString());
			if (!this.sounds.ContainsKey(soundEffect))
			{
				this.sounds.Add(soundEffect, new SoundData());
			}
			this.soundValues.Add(this.sounds[soundEffect]);
		}
	}

	public void OnAfterDeserialize()
	{
		this.sounds.Clear();
		// A name that no longer parses, a duplicate name or a short soundValues list makes Parse,
		// Add or the indexer throw; the entry is logged and skipped, and the loop goes on.
		for (int i = 0; i < this.soundKeys.Count; i++)
		{
			string value = this.soundKeys[i];
			try
			{
				SoundEffect key = (SoundEffect)Enum.Parse(typeof(SoundEffect), value);
				this.sounds.Add(key, this.soundValues[i]);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		for (int i = 0; i < this.audioSourcesPoolSize; i++)
		{
			GameObject gameObject = new GameObject("AudioSource", new Type[]
			{
				typeof(AudioSource)
			});
			AudioSource component = gameObject.GetComponent<AudioSource>();
			component.loop = false;
			component.playOnAwake = false;
			component.rolloffMode = AudioRolloffMode.Linear;
			gameObject.SetActive(false);
			gameObject.transform.parent = base.transform;
			this.inactiveSourcesList.Add(component);
		}
		// Applying the saved setting after the pool exists lets the setter mute the new sources
		// too.
		if (SingletonMonoBehaviour<PlayerProfile>.instance)
		{
			SoundManager.IsSoundEnable = SingletonMonoBehaviour<PlayerProfile>.instance.Sound;
		}
	}

	protected override void OnDisable()
	{
		// Reset moves every active source into the inactive list first, so the loop below reaches
		// the whole pool; OnEnable fills the emptied pool again.
		this.Reset();
		foreach (AudioSource audioSource in this.inactiveSourcesList)
		{
			UnityEngine.Object.DestroyImmediate(audioSource.gameObject);
		}
		this.inactiveSourcesList.Clear();
		base.OnDisable();
	}

	/// <summary>
	/// Deactivating a GameObject stops its AudioSource, so no Stop call is needed. Clearing
	/// flasherAudioSource lets the next SetPlayerCarFlasherState(true) start a new loop.
	/// </summary>
	public void Reset()
	{
		foreach (AudioSource audioSource in this.activeSourcesList)
		{
			audioSource.gameObject.SetActive(false);
			audioSource.transform.parent = base.transform;
			this.inactiveSourcesList.Add(audioSource);
		}
		this.activeSourcesList.Clear();
		this.flasherAudioSource = null;
	}

	public void SetPlayerCarFlasherState(bool isEnabled)
	{
		// AudioSource converts to bool as exists-and-not-destroyed, so this compares the wanted
		// state with whether a flasher loop is held, and repeating the same state does nothing.
		if (isEnabled != this.flasherAudioSource)
		{
			if (isEnabled)
			{
				this.flasherAudioSource = this.PlaySfx2D(SoundEffect.PlayerCarFlasher, true);
			}
			else
			{
				this.Deactivate(this.flasherAudioSource);
				this.flasherAudioSource = null;
			}
		}
	}

	public AudioSource PlaySfx(SoundEffect effect, GameObject parent, bool loop = false)
	{
		return this.PlaySfxInternal(effect, default(Vector3), parent.transform, 1f, loop);
	}

	public AudioSource PlaySfx(SoundEffect effect, Vector3 position)
	{
		// With no parent the source stays under the manager, so position is relative to the
		// manager's transform.
		return this.PlaySfxInternal(effect, position, null, 1f, false);
	}

	public AudioSource PlaySfx2D(SoundEffect effect, bool loop = false)
	{
		return this.PlaySfxInternal(effect, default(Vector3), null, 0f, loop);
	}

	public AudioSource PlaySfx2D(AudioClip clip, bool loop = false)
	{
		return this.PlaySfxInternal(clip, default(Vector3), null, 0f, loop);
	}

	/// <summary>
	/// Only the first matching active source changes; for example, volume 0.5 with mulVolume 1 and
	/// addVolume 0.1 becomes 0.6. If none is active, the effect starts as a 2D one-shot without the
	/// adjustment.
	/// </summary>
	public AudioSource PlaySfxOrChangeVolumeAndPitch(SoundEffect effect, float mulVolume = 1f, float addVolume = 0f, float mulPitch = 1f, float addPitch = 0f)
	{
		string effectName = effect.ToString();
		AudioSource audioSource = this.activeSourcesList.Find((AudioSource a) => a.name == effectName);
		if (audioSource)
		{
			audioSource.volume = audioSource.volume * mulVolume + addVolume;
			audioSource.pitch = audioSource.pitch * mulPitch + addPitch;
			return audioSource;
		}
		return this.PlaySfx2D(effect, false);
	}

	AudioSource PlaySfxInternal(SoundEffect effect, Vector3 localPosition = default(Vector3), Transform parent = null, float spatialBlend = 1f, bool loop = false)
	{
		// Logs and returns null when the effect has no entry or no clips, so callers must accept a
		// null source.
		if (!this.sounds.ContainsKey(effect))
		{
			Debug.LogError("Can't find data sound for effect " + effect.ToString());
			return null;
		}
		if (this.sounds[effect].sounds.Count == 0)
		{
			Debug.LogWarningFormat("No sound for effect {0}", new object[]
			{
				effect
			});
			return null;
		}
		SoundData soundData = this.sounds[effect];
		AudioSource audioSource = this.PlaySfxInternal(soundData.GetRandomSound(), localPosition, parent, spatialBlend, loop);
		if (audioSource)
		{
			// The effect name tags the source for name-based lookups; volume and pitch are reset
			// because pooled sources keep values from earlier uses.
			audioSource.name = effect.ToString();
			audioSource.volume = soundData.volume;
			audioSource.pitch = soundData.pitch;
		}
		else
		{
			Debug.LogError("PlaySfxInternal: can't find clip for " + effect.ToString() + " effect");
		}
		return audioSource;
	}

	AudioSource PlaySfxInternal(AudioClip clip, Vector3 localPosition = default(Vector3), Transform parent = null, float spatialBlend = 1f, bool loop = false)
	{
		if (!clip)
		{
			Debug.LogError("PlaySfxInternal clip is null");
			return null;
		}
		// With every source busy, the request is dropped and null returned.
		if (this.inactiveSourcesList.Count == 0)
		{
			return null;
		}
		AudioSource audioSource = this.inactiveSourcesList[0];
		this.inactiveSourcesList.RemoveAt(0);
		this.activeSourcesList.Add(audioSource);
		// Clip-only plays keep this generic name, so name-based lookups never find them; volume
		// and pitch stay as the reused source last had them.
		audioSource.name = "AudioSource";
		audioSource.clip = clip;
		if (parent != null)
		{
			// Attached sources move with the parent until Deactivate, Reset or OnDisable moves them
			// back under the manager.
			audioSource.transform.parent = parent;
		}
		audioSource.transform.localPosition = localPosition;
		audioSource.spatialBlend = spatialBlend;
		audioSource.loop = loop;
		audioSource.gameObject.SetActive(true);
		audioSource.Play();
		return audioSource;
	}

	public void StopSfx(SoundEffect effect)
	{
		string effectName = effect.ToString();
		int index = 0;
		// Deactivate removes the source and shifts later entries down, so index advances only when
		// nothing was removed. Matching sources that are not playing are left for LateUpdate.
		while (index < this.activeSourcesList.Count)
		{
			AudioSource audioSource = this.activeSourcesList[index];
			if (audioSource.name == effectName && audioSource.isPlaying)
			{
				audioSource.Stop();
				this.Deactivate(audioSource);
			}
			else
			{
				index++;
			}
		}
	}

	public bool IsPlaying(SoundEffect effect)
	{
		string effectName = effect.ToString();
		// Matches by name only, so a finished source counts until LateUpdate returns it.
		return this.activeSourcesList.Find((AudioSource a) => a.name == effectName) != null;
	}

	void Deactivate(AudioSource source)
	{
		if (source == null)
		{
			Debug.LogError("Deactivate source is NULL! It's very bad =(");
			return;
		}
		this.activeSourcesList.Remove(source);
		this.inactiveSourcesList.Add(source);
		source.gameObject.SetActive(false);
		source.transform.parent = base.transform;
	}

	private void LateUpdate()
	{
		int index = 0;
		// Any source not playing, paused ones included, returns to the pool each frame; looping
		// sources stay until stopped.
		while (index < this.activeSourcesList.Count)
		{
			AudioSource audioSource = this.activeSourcesList[index];
			if (!audioSource.isPlaying)
			{
				this.Deactivate(audioSource);
			}
			else
			{
				index++;
			}
		}
	}

	[SerializeField]
	int audioSourcesPoolSize = 64;

	List<AudioSource> inactiveSourcesList = new List<AudioSource>();

	List<AudioSource> activeSourcesList = new List<AudioSource>();

	private static bool _isSoundEnable = true;

	private AudioSource flasherAudioSource;

	[Serializable]
	public class SoundData
	{
		public AudioClip GetRandomSound()
		{
			if (this.sounds.Count == 0)
			{
				return null;
			}
			if (this.sounds.Count == 1)
			{
				return this.sounds[0];
			}
			// Integer Random.Range excludes its maximum, so next falls in 0..Count-2 and the bump
			// skips lastSound. Example: with three clips and lastSound 1, the draw is 0 or 1, and
			// 1 becomes 2, so clip 1 never plays twice in a row.
			int next = UnityEngine.Random.Range(0, this.sounds.Count - 1);
			if (next >= this.lastSound)
			{
				next++;
			}
			this.lastSound = next;
			return this.sounds[this.lastSound];
		}

		public List<AudioClip> sounds = new List<AudioClip>();

		public float volume = 1f;

		public float pitch = 1f;

		/// <summary>
		/// Not serialized, so it is -1 again after every load.
		/// </summary>
		int lastSound = -1;
	}
}
