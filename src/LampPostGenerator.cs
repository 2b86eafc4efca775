/*
 * Places roadside props along the track in play mode, alternating left and right, ahead of the
 * main camera's z position, and returns them to GameObjectPool once they fall behind the camera.
 * Each LateUpdate calls Process, which first destroys entries more than distanceToKill behind the
 * camera and then fills slots every distanceBetween up to distanceToSpawn ahead of it. For each
 * slot it asks FriendDataLoader for a friend within that slot's distance range, measured from
 * _startOffset. A match gives a billboard showing the friend's icon, otherwise a lamp. Reset pools
 * every instance and starts again from z 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LampPostGenerator : SingletonMonoBehaviour<LampPostGenerator> {
	public Transform lamppost {
		get { return prefabLamp; }
		set { prefabLamp = value; }
	}
	[SerializeField] Transform prefabLamp;
	[SerializeField] Transform prefabFriendBillboard;
	[SerializeField] float distanceToCenter;
	[SerializeField] float distanceBetween;
	[SerializeField] float distanceToSpawn;
	[SerializeField] float distanceToKill;

	/// <summary>
	/// Read by CreateLamp and CreateFriendBillboard and flipped only after the prop is placed, so
	/// the first prop goes on the right and later ones alternate.
	/// </summary>
	bool _isLeft;
	/// <summary>
	/// World z of the next slot to fill, advanced by distanceBetween after each spawn.
	/// </summary>
	float _nextSpawnPosition;
	/// <summary>
	/// Camera z when play starts, subtracted so friend lookups use distance travelled since then
	/// rather than absolute z.
	/// </summary>
	float _startOffset;

	struct Entry {
		public float zOffset;
		public Transform inst;
	}

	List<Entry> _entries = new List<Entry>();

	void Start() {
		GamePlay.OnChangeState += OnChangeGamePlayState;
	}

	void OnDestroy() {
		GamePlay.OnChangeState -= OnChangeGamePlayState;
	}

	void OnChangeGamePlayState(GamePlay.State state) {
		if (state == GamePlay.State.PlayingGame) {
			if (Camera.main) {
				_startOffset = Camera.main.transform.position.z;
			}
		}
	}

	void LateUpdate() {
		// ExecuteInEditMode also runs LateUpdate in the editor, and this guard keeps the editor
		// from spawning pooled objects.
		if (!Application.isPlaying) {
			return;
		}

		Process();
	}

	public void Reset() {
		if (!Application.isPlaying) {
			return;
		}

		_entries.ForEach(e => GameObjectPool.Destroy(e.inst));
		_entries.Clear();
		_nextSpawnPosition = 0;
		_startOffset = 0;

		Process();
	}

	void Process() {
		if (Camera.main == null) {
			return;
		}

		var z = Camera.main.transform.position.z;

		// Remove old entries and recycle _objects
		{
			var i = 0;
			while (i < _entries.Count) {
				if (_entries[i].zOffset < z - distanceToKill) {
					GameObjectPool.Destroy(_entries[i].inst);
					_entries.RemoveAt(0);
				} else {
					++i;
				}
			}
		}

		// Example: camera z 100, distanceToSpawn 50, distanceBetween 10, next slot 120 gives props
		// at 120, 130 and 140, then stops because 150 is not below 150.
		while (_nextSpawnPosition < z + distanceToSpawn) {
			FriendData friendData = null;
			if (FriendDataLoader.instance) {
				// With _startOffset 20 and a slot at 120, the friend query covers distance 100 to
				// 110.
				var zA = _nextSpawnPosition - _startOffset;
				var zB = zA + distanceBetween;
				friendData = FriendDataLoader.instance.GetFriendDataByDistance(zA, zB, true);
			}

			// A lamp is used when there is no loader or no friend in the range.
			var trans = friendData == null ? CreateLamp() : CreateFriendBillboard(friendData);

			_isLeft = !_isLeft;
			_entries.Add(new Entry {
				zOffset = _nextSpawnPosition,
				inst = trans
			});

			_nextSpawnPosition += distanceBetween;
		}
	}

	Transform CreateLamp() {
		Transform trans = GameObjectPool.Create(prefabLamp);

		if (_isLeft) {
			trans.transform.position = new Vector3(-distanceToCenter, 0f, _nextSpawnPosition);
			trans.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		} else {
			trans.transform.position = new Vector3(distanceToCenter, 0f, _nextSpawnPosition);
			trans.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		}
		return trans;
	}

	Transform CreateFriendBillboard(FriendData friendData) {
		var trans = GameObjectPool.Create(prefabFriendBillboard);

		trans.position = new Vector3(_isLeft ? -distanceToCenter : distanceToCenter, 0, _nextSpawnPosition);

		var scale = trans.localScale;
		// The right-side billboard is mirrored with a negative x scale, not rotated like the lamp.
		scale.x = _isLeft ? 1 : -1;
		trans.transform.localScale  = scale;

        Transform plane = trans.transform.FindChild("Avatar_plane");
        if (plane != null) {
            MeshRenderer meshRenderer = plane.GetComponent<MeshRenderer>();
            if (meshRenderer != null) {
                // Renderer.material gives this renderer its own material instance, so the icon
                // does not change other billboards.
                meshRenderer.material.SetTexture("_MainTex", friendData.icon);
            }
        }
        return trans;
	}
}
