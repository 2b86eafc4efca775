/*
 * Assembles the driving part of a scene. Car bodies come from Car and traffic entries go to a
 * TrafficGenerator along with three spawn-grid patterns. One donut prefab from Donut serves both
 * the DonutGenerator and the opponent, and the OpponentGenerator also gets its opponent and target
 * marker. A sparks prefab goes to the ParticleManager. The CarControllerSettings, TrafficSettings
 * and donut Collectible are each created once and reused, so every traffic car and the opponent
 * share one settings object and its flare prefab. Each prefab object is marked with
 * Engine.MarkPrefab once its components are in place.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // A run: traffic with its spawn patterns, donuts on the road, the opponent and the sparks.
        static partial void BuildRun() {
            // One settings instance for every car built below, the opponent included, so a change
            // to it reaches all of them.
            var settings = ScriptableObject.CreateInstance<CarControllerSettings>();
            var flare = Go("TrafficFlare", null, typeof(SelsarioFlare));
            Engine.MarkPrefab(flare);
            Set(settings, "flarePrefab", flare.GetComponent<SelsarioFlare>());
            // Likewise, one TrafficSettings is shared by all three traffic kinds.
            var trafficSettings = ScriptableObject.CreateInstance<TrafficSettings>();

            var entries = new List<TrafficGenerator.TrafficEntry>();
            // Each kind gets a body from Car, a Traffic component whose collision type is Punish,
            // and an entry with maxCount 10.
            foreach (var name in new[] { "sedan", "van", "truck" }) {
                var traffic = Car(name, settings).AddComponent<Traffic>();
                Set(traffic, "_settings", trafficSettings);
                Set(traffic, "_collisionType", Traffic.CollisionType.Punish);
                Engine.MarkPrefab(traffic.gameObject);
                entries.Add(new TrafficGenerator.TrafficEntry { traffic = traffic, maxCount = 10 });
            }
            var patterns = new List<ITrafficSpawnGrid>();
            // The cast requires each of the three grid types to implement ITrafficSpawnGrid, and
            // the list keeps this order: uniform, obstacle, slalom.
            foreach (var type in new[] { typeof(UniformSpawnGrid), typeof(ObstacleSpawnGrid), typeof(SlalomSpawnGrid) }) {
                var pattern = Go(type.Name, null, type);
                Engine.MarkPrefab(pattern);
                patterns.Add((ITrafficSpawnGrid)pattern.GetComponent(type));
            }
            var generator = Go("TrafficGenerator", null).AddComponent<TrafficGenerator>();
            Set(generator, "trafficPrefabs", entries);
            Set(generator, "spawnPatterns", patterns);

            // This same Collectible becomes the generator's donutPrefab here and the opponent's
            // collectiblePrefab below.
            var donut = Donut();
            var donuts = Go("DonutGenerator", null).AddComponent<DonutGenerator>();
            Set(donuts, "donutPrefab", donut);
            // Each pair is converted to ObscuredVector2 before it is handed to Set; for example,
            // collectibleSegment carries 100 and 200.
            Set(donuts, "collectibleSegment", (ObscuredVector2)new Vector2(100f, 200f));
            Set(donuts, "freeSegment", (ObscuredVector2)new Vector2(50f, 100f));
            Set(donuts, "distBetweenDonuts", (ObscuredVector2)new Vector2(8f, 12f));

            // The marker's SpriteRenderer sits on a "sprite" child, not on the marker object
            // itself.
            var marker = Go("TargetMarker", null).AddComponent<TargetMarker>();
            Set(marker, "sprite", Go("sprite", marker.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Engine.MarkPrefab(marker.gameObject);
            var opponent = Car("opponent", settings).AddComponent<Opponent>();
            Set(opponent, "collectiblePrefab", donut);
            Set(opponent, "targetMarker", marker);
            Engine.MarkPrefab(opponent.gameObject);
            var opponents = Go("OpponentGenerator", null).AddComponent<OpponentGenerator>();
            Set(opponents, "_opponentPrefab", opponent);
            Set(opponents, "_spawnDistance", -40f);
            Set(opponents, "_progressFirstSpawn", 10f);
            Set(opponents, "_progressBeforeNextSpawn", 30f);

            // The ParticleManager receives the ParticleSystem component of the sparks prefab, not
            // the object.
            var sparks = Go("CarSparks", null, typeof(ParticleSystem));
            Engine.MarkPrefab(sparks);
            Set(Go("ParticleManager", null).AddComponent<ParticleManager>(), "carSparks", sparks.GetComponent<ParticleSystem>());
        }

        // A car body that drives in its lane: rigidbody, box collider and lane controller.
        private static GameObject Car(string name, CarControllerSettings settings) {
            // The box is centred 0.6 up with height 1.2, so it spans y 0 to 1.2 and its bottom
            // sits at the car's origin; it is 1.8 wide and 4 long.
            var car = Go(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(CarController));
            var box = car.GetComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.6f, 0f);
            box.size = new Vector3(1.8f, 1.2f, 4f);
            Set(car.GetComponent<CarController>(), "_settings", settings);
            return car;
        }

        // A donut floating over the road: a trigger the player car picks up, which then flies to
        // the donut counter.
        private static Collectible Donut() {
            // Gravity is off so the donut keeps its height, and the sphere is a trigger, so cars
            // pass through it with trigger events instead of a collision; its centre is 0.6 up,
            // the same height as the car box centre.
            var go = Go("Donut", null, typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(MeshRenderer), typeof(DonutAnimation));
            go.GetComponent<Rigidbody>().useGravity = false;
            var sphere = go.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.center = new Vector3(0f, 0.6f, 0f);
            var collectible = go.AddComponent<Collectible>();
            Set(collectible, "_animator", go.GetComponent<Animator>());
            // The flight controller gets both the DonutAnimation on the same object and the
            // Collectible, tying the pickup to its flight.
            var flight = go.AddComponent<CollectibleDonutAnimationController>();
            Set(flight, "anim", go.GetComponent<DonutAnimation>());
            Set(flight, "collectibleDonuts", collectible);
            // The object is marked only after every component is set; callers use the returned
            // Collectible as the prefab.
            Engine.MarkPrefab(go);
            return collectible;
        }
    }
}
