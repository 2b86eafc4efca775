/*
 * Spawns donut pickups ahead of the player car during play, alternating free stretches with
 * collectible stretches along z. The Start coroutine waits for the playing state and resets. Each
 * frame it tests a look-ahead point offsetDistance ahead of the car against the next segment and
 * donut marks. Update releases donuts that fell behind. Spawning turns the car's siren on and
 * releasing one turns it off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DonutGenerator : SingletonMonoBehaviour<DonutGenerator> {
    [SerializeField] Collectible donutPrefab = null;

    float nextSegmentPoint = 0;
    float nextDonutPoint = 0;

    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat offsetDistance = 200.0f;
    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2 collectibleSegment = new Vector2(50000.0f, 50000.0f);
    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2 freeSegment = new Vector2(5000, 10000.0f);
    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2 distBetweenDonuts = new Vector2(10000.0f, 10000.0f);
    [SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat distDestroy = 50.0f;

    float carDistance {
        get {
            return GamePlay.playerCar ? GamePlay.playerCar.transform.position.z : 0;
        }
    }

    int GetLaneRoadIdx() {
        return UnityEngine.Random.Range(0, Road.LaneCount);
    }

    public bool working {
        get; protected set;
    }

    List<Collectible> donuts = new List<Collectible>();

    /// <summary>
    /// Begins with a free stretch: working goes false, the first boundary is one free length ahead
    /// of the car, and leftover donuts return to the pool.
    /// </summary>
    void Restart() {
        nextSegmentPoint = carDistance + MathUtils.GetRandomRage(freeSegment);
        nextDonutPoint = nextSegmentPoint;
        working = false;
        foreach (var i in donuts) {
            GameObjectPool.Destroy(i);
        }
        donuts.Clear();
    }

    IEnumerator Start() {
        while (true) {
            while(GamePlay.state != GamePlay.State.PlayingGame) {
                yield return null;
            }

            Restart();
            while(GamePlay.state == GamePlay.State.PlayingGame) {
                var _interestingPoint = carDistance + offsetDistance;

                // Crossing a boundary toggles the mode and adds a length from the new mode's
                // range. Resetting the donut mark makes a collectible stretch spawn its first
                // donut at once. Example: with the car at 0 and a free length of 7000, the
                // boundary reached at 7000 is crossed when the car is at 6800.
                if (_interestingPoint >= nextSegmentPoint) {
                    working = !working;
                    nextSegmentPoint += MathUtils.GetRandomRage(working ? collectibleSegment : freeSegment);
                    nextDonutPoint = _interestingPoint;
                }

                if (working && _interestingPoint >= nextDonutPoint) {
                    nextDonutPoint += MathUtils.GetRandomRage(distBetweenDonuts);

                    var xarg = Road.instance.GetLaneOffset(GetLaneRoadIdx());
                    var donut = GameObjectPool.Create<Collectible>(donutPrefab);
                    
                    donut.transform.parent = transform;
                    donut.PlaceOnGround(xarg, _interestingPoint);
                    donut.GetComponent<Rigidbody>().useGravity = false;
                    donuts.Add(donut);
                    GamePlay.playerCar.siren = true;
                }

                yield return null;
            }
        }
    }

    void Update(){
        var i = 0;
        // The index only advances when nothing was removed, since RemoveAt shifts the rest down;
        // entries destroyed elsewhere compare equal to null and are dropped.
        while (i < donuts.Count) {
            if (donuts[i] == null) {
                donuts.RemoveAt(i);
            } else if (donuts[i].transform.position.z < carDistance - distDestroy) {
                GamePlay.playerCar.siren = false;
                GameObjectPool.Destroy(donuts[i]);
                donuts.RemoveAt(i);
            } else {
                ++i;
            }
        }
    }
}
