/*
 * Runs the ducks road event. A coroutine spawns ducks at the road edge a fixed distance ahead of
 * the player over a random stretch of road, tunes each duck's jump timing to the player's speed,
 * and culls ducks that fall behind. Either all ducks start from one side or, when Any is drawn,
 * each duck picks its own side. Stopping ends the coroutine and returns all ducks to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DucksRoadEventManager : RoadEventManagerAbstract
{
	private enum DucksStartPos
	{
		Any = 0,
		Left = -1,
		Right = 1
	}

	[Header ("Event Data")]
	[SerializeField]
	private ObscuredVector2 distanceEvent = new Vector2(500, 2000);
	[SerializeField]
	private ObscuredVector2 distanceToNextSpawn = new Vector2(2.0f, 30.0f);
	[SerializeField]
	private ObscuredFloat distanceOffset = 300;
	[SerializeField]
	private ObscuredFloat distanceToDestroy = 50;
	
	[Header ("Duck Data")]
	[SerializeField]
	private List<DuckController> duckPrefabs = new List<DuckController>();

	private List<DuckController> ducks = new List<DuckController>();

	private float offsetToCenter;
	
    protected override StatisticsAction statisticsAction
    {
        get
        {
            return StatisticsAction.MeetingDucks;
        }
    }

	private float playerPos
	{
		get
		{
			return GamePlay.playerCar.transform.position.z;
		}
	}

	private float interestingPoint
	{
		get
		{
			return playerPos + distanceOffset;
		}
	}

	private void Start()
	{
		// Half the total lane width; for example, four lanes of width 3 give 6. Ducks start this
		// far to the left or right of zero.
		offsetToCenter = Road.instance.LaneWidth * Road.LaneCount / 2;
	}

	protected override void OnEventStart ()
	{
		StopCoroutine ("Run");
		StartCoroutine ("Run");
	}

    protected override void OnWarningMessage()
    {
        SoundManager.instance.PlaySfx2D(SoundEffect.WarningDucks);
        WidgetWarning.Show(WidgetWarningType.Ducks);
    }

	private DucksStartPos GetRandomDucksStartPos(bool withoutAny = false)
	{
		List<DucksStartPos> values = new List<DucksStartPos> ();
		foreach (DucksStartPos value in System.Enum.GetValues(typeof(DucksStartPos)))
		{
			if (withoutAny && value == DucksStartPos.Any)
				continue;

			values.Add (value);
		}

		return values[Random.Range(0, values.Count)];
	}

	private DuckController GetRandomDuckPrefab()
	{
		// Only prefabs with a free pooled object are candidates; with none, the spawn is skipped.
		List<DuckController> currentDucks = duckPrefabs.FindAll (a => GameObjectPool.GetFreeObjectNum (a) > 0);
		if (currentDucks.Count == 0)
			return null;

		return currentDucks[Random.Range(0, currentDucks.Count)];
	}
	
	private void TrySpawnDuck(float z, DucksStartPos startPos)
	{
		DuckController duck = GetRandomDuckPrefab ();
		if (duck == null)
			return;

		if (startPos == DucksStartPos.Any)
		{
			startPos = GetRandomDucksStartPos (true);
		}

		DuckController instance = GameObjectPool.Create (duck);
		// The enum value is the side's sign, so Left starts at -offsetToCenter facing -90 degrees
		// and Right starts at +offsetToCenter facing 90.
		instance.transform.position = new Vector3 ((int)startPos * offsetToCenter, 0, z);
		instance.transform.rotation = Quaternion.Euler (0, (int)startPos * 90, 0);

        // Seconds until the player reaches the duck; for example, 300 ahead at 30 m/s gives 10 s.
        float time = (instance.transform.position.z - playerPos) / GamePlay.playerCar.SpeedInMs;
        float jumpTime = 5 * instance.jumpTime;

        // For example, a 1 s clip and 10 s give 5/10 = 0.5; animation never runs below half speed.
        instance.animatorSpeed = Mathf.Max(0.5f, jumpTime / time);
		int jumpsCount = UnityEngine.Random.Range (1, 6);
		// Spreads the remaining time over 1 to 5 pauses; with a 1 s clip, 10 s and 2 jumps, each
		// pause is 4 s.
		instance.TimeToThink = (time - jumpsCount * instance.jumpTime) / jumpsCount;
        
		ducks.Add (instance);
	}

	private void CheckDucksToDelete()
	{
		float posToDelete = playerPos - distanceToDestroy;

		// Iterating backwards keeps RemoveAt from shifting entries that have not been visited yet.
		for (int i = ducks.Count - 1; i >= 0; --i)
		{
			if (ducks[i].transform.position.z <= posToDelete)
			{
				DuckController duck = ducks[i];
                ducks.RemoveAt (i);
				GameObjectPool.Destroy(duck);
            }
        }
	}

	private IEnumerator Run()
	{
		float startPosition = interestingPoint;
		float endPosition = startPosition + Random.Range (distanceEvent.x, distanceEvent.y);

		DucksStartPos ducksStartPos = GetRandomDucksStartPos ();

		float nextSpawn = 0.0f;
		while (interestingPoint >= startPosition && interestingPoint < endPosition)
		{
			CheckDucksToDelete ();

			// A new duck spawns once the spawn point has moved nextSpawn past the last duck's z,
			// with a new gap drawn each time.
			if (ducks.Count == 0 || interestingPoint - ducks[ducks.Count - 1].transform.position.z >= nextSpawn)
			{
				nextSpawn = Random.Range(distanceToNextSpawn.x, distanceToNextSpawn.y);
				TrySpawnDuck(interestingPoint, ducksStartPos);
			}

			yield return null;
		}

		//Waiting while all ducks will be died
		while (playerPos < endPosition)
		{
			CheckDucksToDelete ();

			yield return null;
		}

		Stop ();
	}

	protected override void OnEventStoped ()
	{
		StopCoroutine ("Run");
		ducks.ForEach (a =>
		{
			GameObjectPool.Destroy(a);
		});
		ducks.Clear ();

    }
}
