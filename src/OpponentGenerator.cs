  /*
   * Spawns an opponent car a set distance ahead of the player whenever game progress passes a
   * threshold, destroying any earlier opponent first. Update does nothing outside the playing
   * state; Reset removes the opponent and restores the first threshold.
   */
  using UnityEngine;

public class OpponentGenerator : SingletonMonoBehaviour<OpponentGenerator> {
	#region Member variables

	[SerializeField]
	Opponent _opponentPrefab;
  [SerializeField]
  float _spawnDistance;
  Opponent _opponent;

  // The time to spawn
  [SerializeField] float _progressFirstSpawn = 50;
  [SerializeField] float _progressBeforeNextSpawn = 100; 
  float _progressNextSpawn;

  #endregion


	#region Public Methods

  public void Reset () {
    if (_opponent) {
      DestroyImmediate(_opponent.gameObject);
    }

    _progressNextSpawn = _progressFirstSpawn;
  }

  #endregion


	#region Unity Events
  void Update () {
    // Only when playing
    if(GamePlay.state != GamePlay.State.PlayingGame) {
      return;
    }

    // Are we ready to spawn, then do it
		if(GamePlay.progress > _progressNextSpawn) {
			if(_opponent != null) {
				DestroyImmediate(_opponent.gameObject);
			}

      // Create an opponent around.
			_opponent = Instantiate(_opponentPrefab);
      _opponent.transform.position = GamePlay.playerCar.transform.position + Vector3.forward * _spawnDistance;
      _opponent.transform.rotation = Quaternion.Euler(0, 180, 0);

      // Stepping from the old threshold keeps spawns evenly spaced: the defaults 50 and 100 give
      // spawns after progress 50, 150, 250.
      _progressNextSpawn += _progressBeforeNextSpawn;
    }
  }

  #endregion
}
