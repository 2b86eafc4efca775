/*
 * Builds the road event system on one root object: the generator with its per-distance frequency
 * table and seven event managers, each given prefabs made here for big donuts, the capias car,
 * ducks, the galaxy, the pill, the tank and the UFO. A normal and a big camera shake and one
 * CarControllerSettings are created once and shared by several prefabs. Manager, OneTimeTraffic
 * and Tank hold the repeated wiring. The warning banner gets one icon per warning type through
 * WidgetSetup, and two area lines report the banner and what the running events have put on the
 * road, with lanes and metres from the player's car.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // The road events: one object with the generator, its frequency table and the seven
        // managers, each with the prefabs of its event; the warning banner's icons.
        static partial void BuildRoadEvents() {
            var go = Go("RoadEvents", null);
            var frequency = go.AddComponent<RoadEventFrequency>();
            // The first run may meet an event every 20 m from 20 m on, the second every 40 m, the
            // third every 60 m; past 600 m and from the fourth run on, one may come 3 to 6 s after
            // the last began. The generator waits for the end of each event but the pill.
            frequency.frequencies = new List<RoadEventFrequency.Frequency>();
            // d runs 20, 40, … 600, giving 30 entries; all are on the first run, the 15 divisible
            // by 40 on the second and the 10 divisible by 60 on the third, and 600 is on all
            // three.
            for (int d = 20; d <= 600; d += 20) {
                frequency.frequencies.Add(new RoadEventFrequency.Frequency { distance = d, onFirstSession = true, onSecondSession = d % 40 == 0, onThirdSession = d % 60 == 0 });
            }
            frequency.minDelaySeconds = 3f;
            frequency.maxDelaySeconds = 6f;
            // The generator reads its table through the private roadEventFrequency field.
            Set(go.AddComponent<RoadEventsGenerator>(), "roadEventFrequency", frequency);

            // shake keeps default values and is used for floor hits, duck deaths and tanks;
            // bigShake lasts 0.4 to 0.6 s at amplitude 0.3 to 0.5 and is used when a donut hits
            // the player and when the galaxy explodes.
            var shake = ScriptableObject.CreateInstance<PlayerCameraShake>();
            var bigShake = ScriptableObject.CreateInstance<PlayerCameraShake>();
            bigShake.timeMin = 0.4f;
            bigShake.timeMax = 0.6f;
            bigShake.ampMin = 0.3f;
            bigShake.ampMax = 0.5f;
            // This one settings asset, with the flare prefab set on it, is shared by every
            // car-like prefab below.
            var settings = ScriptableObject.CreateInstance<CarControllerSettings>();
            var flare = Go("EventFlare", null, typeof(SelsarioFlare));
            Engine.MarkPrefab(flare);
            Set(settings, "flarePrefab", flare.GetComponent<SelsarioFlare>());

            // Big donuts: 3 to 5, 40 m ahead, hopping low across the lanes.
            var donut = Go("BigDonut", null, typeof(Rigidbody), typeof(SphereCollider), typeof(BigDonutAnimationController), typeof(BigDonutController));
            var body = donut.GetComponent<Rigidbody>();
            // Kinematic with no gravity, the donut moves only as its scripts move it; the trigger
            // sphere of radius 1.5 centred 1.5 m up has its bottom at the object's origin.
            body.isKinematic = true;
            body.useGravity = false;
            var sphere = donut.GetComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 1.5f;
            sphere.center = new Vector3(0f, 1.5f, 0f);
            var hops = donut.GetComponent<BigDonutAnimationController>();
            // The start speed falls linearly from 8 at time 0 to 4 at time 20, so it is 6 at time
            // 10.
            Set(hops, "_startSpeedByTime", AnimationCurve.Linear(0f, 8f, 20f, 4f));
            Set(hops, "_halfOfGravity", 10f);
            Set(hops, "_minSpeed", 1f);
            Set(hops, "_startSpeedHalfDispersion", 1f);
            Set(hops, "_camerShakeOnFloorCollision", shake);
            Set(hops, "_camerShakeOnPlayerCollision", bigShake);
            Set(hops, "_minSpeedForMoveByX", 3f);
            Set(hops, "_maxLineMoveByOneJump", 1);
            Engine.MarkPrefab(donut);
            var bigDonuts = Manager<BigDonutRoadEventManager>(go, 1f);
            // Spawned donuts go under a BigDonuts child of the shared root.
            Set(bigDonuts, "_donutsSpawnContainer", Go("BigDonuts", go.transform).transform);
            Set(bigDonuts, "_bigDonutPrefab", donut.GetComponent<BigDonutController>());
            // The value is cast to the obscured type first because a reflective set does not apply
            // the implicit conversion from float.
            Set(bigDonuts, "_startSpawnY", (ObscuredFloat)6f);
            Set(bigDonuts, "_spawnDistance", 40f);
            Set(bigDonuts, "_distToDestroy", 10f);
            Set(bigDonuts, "_minSpawnCount", 3);
            Set(bigDonuts, "_maxSpawnCount", 6);
            Set(bigDonuts, "_delayBetweenObjectSpawnSeconds", 0.3f);

            // The capias car: a one-off traffic car that pays 10 donuts when rammed and drops
            // 5 donuts that fly to the counter.
            var capias = OneTimeTraffic("capias", settings, ScriptableObject.CreateInstance<TrafficSettings>(), Traffic.CollisionType.Reward);
            var markers = Resources.FindObjectsOfTypeAll<TargetMarker>();
            // The first loaded TargetMarker is used, or null when there is none.
            Set(capias.gameObject.AddComponent<CapiasController>(), "_targetMarker", markers.Length > 0 ? markers[0] : null);
            // The dropped donut is a renamed Donut; the five land at random offsets in the box
            // between (-1, 0.5, -1) and (1, 2, 1).
            var dropped = Donut();
            dropped.name = "DroppedDonut";
            var capiasEvent = Manager<CapiasRoadEventManager>(go, 1f);
            Set(capiasEvent, "_capiasPrefab", capias);
            // Cast to ObscuredInt for the same reason as the obscured floats above.
            Set(capiasEvent, "_donutsRewardCount", (ObscuredInt)10);
            Set(capiasEvent, "_droppedDonutPrefab", dropped);
            Set(capiasEvent, "_droppedDonutsCount", 5);
            Set(capiasEvent, "_droppedDonutsRandomSphereMin", new Vector3(-1f, 0.5f, -1f));
            Set(capiasEvent, "_droppedDonutsRandomSphereMax", new Vector3(1f, 2f, 1f));

            // Ducks: two kinds, each hop a lane wide (the jump clip's root motion, toward the
            // model's back as the cars' models face), from the road's edge 40 m ahead, for 20 to
            // 40 m.
            var ducks = new List<DuckController>();
            // Duck and goose are built the same way apart from the name.
            foreach (var kind in new[] { "duck", "goose" }) {
                var duck = Go(kind, null, typeof(BoxCollider), typeof(Animator), typeof(DuckController));
                var box = duck.GetComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = new Vector3(0f, 0.4f, 0f);
                // The trigger box is 1 by 0.8 by 1, centred 0.4 up, so its bottom sits at the
                // object's origin.
                box.size = new Vector3(1f, 0.8f, 1f);
                var animator = duck.GetComponent<Animator>();
                animator.applyRootMotion = true;
                // The jump state, entered through the jump parameter, lasts 0.4 s, moves the root
                // by (0, 0, -3) and then returns to idle.
                animator.runtimeAnimatorController = new RuntimeAnimatorController {
                    name = kind,
                    animationClips = new[] { new AnimationClip("Crossyguy_jump", 0.4f) },
                    states = new List<AnimatorStateSpec> {
                        new AnimatorStateSpec { name = "Crossyguy_idle" },
                        new AnimatorStateSpec { name = "Crossyguy_jump", parameter = "jump", length = 0.4f, next = "Crossyguy_idle", motion = new Vector3(0f, 0f, -3f) },
                    }
                };
                var controller = duck.GetComponent<DuckController>();
                Set(controller, "animator", animator);
                Set(controller, "shakeCameraOnDead", shake);
                Engine.MarkPrefab(duck);
                ducks.Add(controller);
            }
            var duckEvent = Manager<DucksRoadEventManager>(go, 1f);
            Set(duckEvent, "distanceEvent", (ObscuredVector2)new Vector2(20f, 40f));
            // Ducks spawn 4 to 10 m apart; every obscured field is given a value cast to its own
            // type.
            Set(duckEvent, "distanceToNextSpawn", (ObscuredVector2)new Vector2(4f, 10f));
            Set(duckEvent, "distanceOffset", (ObscuredFloat)40f);
            Set(duckEvent, "distanceToDestroy", (ObscuredFloat)20f);
            Set(duckEvent, "duckPrefabs", ducks);

            // The galaxy: a tank at a third of the player's speed, 20 m ahead, that explodes once
            // 25 m behind, before the traffic around it is removed.
            var galaxy = Tank<GalaxyController>("galaxy", settings, shake);
            Set(galaxy, "_maxDistanceBetweenPlayer", 25f);
            var boom = Go("GalaxyBoom", null, typeof(ParticleSystem));
            // The explosion's particles sit 2 m up, and the blast radius is 12.
            boom.transform.localPosition = new Vector3(0f, 2f, 0f);
            Engine.MarkPrefab(boom);
            Set(galaxy, "boomPrefab", boom);
            Set(galaxy, "boomRadius", 12f);
            Set(galaxy, "_boomCameraShake", bigShake);
            var galaxyEvent = Manager<GalaxyRoadEventManager>(go, 1f);
            Set(galaxyEvent, "galaxyPrefab", galaxy);
            Set(galaxyEvent, "_tankSpeedPercentOfPlayerSpeed", 0.3f);
            Set(galaxyEvent, "_tankSpawnShiftByZ", 20f);

            // The pill: a banner only; it never stops, so the generator does not wait for it.
            Manager<PillRoadEventManager>(go, 0f, false);

            // The tank: the two lanes it weaves over light up at the warning and go dark a second
            // after it comes, 30 m ahead at a third of the player's speed.
            var tank = Tank<TankController>("tank", settings, shake);
            var lane = Go("RoadLaneEffect", null, typeof(RoadLaneEffect), typeof(Animator), typeof(TankRoadLaneEffectAnimationController));
            // The lane effect uses its own shader with a translucent red-orange colour.
            Set(lane.GetComponent<RoadLaneEffect>(), "_material", new Material(Shader.Find("Selsario/RoadLaneEffect")));
            Set(lane.GetComponent<RoadLaneEffect>(), "_color", new Color(1f, 0.2f, 0.1f, 0.8f));
            var laneAnimator = lane.GetComponent<Animator>();
            // Show and hide are entered when On turns true or false; each lasts 0.5 s, sends its
            // message at the end and settles in shown or hidden.
            laneAnimator.runtimeAnimatorController = new RuntimeAnimatorController {
                name = "roadLaneEffect",
                states = new List<AnimatorStateSpec> {
                    new AnimatorStateSpec { name = "hidden" },
                    new AnimatorStateSpec { name = "show", parameter = "On", value = true, length = 0.5f, eventMessage = "onAnimationShowComplete", next = "shown" },
                    new AnimatorStateSpec { name = "shown" },
                    new AnimatorStateSpec { name = "hide", parameter = "On", value = false, length = 0.5f, eventMessage = "onAnimationHidecomplete", next = "hidden" },
                }
            };
            Set(lane.GetComponent<TankRoadLaneEffectAnimationController>(), "_animator", laneAnimator);
            Engine.MarkPrefab(lane);
            var tankEvent = Manager<TankRoadEventManager>(go, 1f);
            Set(tankEvent, "_tankPrefab", tank);
            Set(tankEvent, "_tankSpeedPercentOfPlayerSpeed", 0.3f);
            Set(tankEvent, "_tankSpawnShiftByZ", 30f);
            Set(tankEvent, "_roadLineEffectPrefab", lane.GetComponent<RoadLaneEffect>());
            // The tank appears 0.5 to 1.5 s after its warning.
            Set(tankEvent, "_delayBetweenWarningShowAndTankSpawnSecondsMin", 0.5f);
            Set(tankEvent, "_delayBetweenWarningShowAndTankSpawnSecondsMax", 1.5f);

            // The UFO: flies ahead at twice the player's speed, rises 40 m ahead and keeps there,
            // pulling up the traffic it meets, and goes 5 s later; one or two cows drop on the road.
            var ufo = Go("ufo", null, typeof(Rigidbody), typeof(BoxCollider), typeof(CarController), typeof(UFOController));
            ufo.GetComponent<Rigidbody>().useGravity = false;
            var beam = ufo.GetComponent<BoxCollider>();
            beam.isTrigger = true;
            beam.center = new Vector3(0f, 3f, 0f);
            beam.size = new Vector3(15f, 6f, 10f);
            Set(ufo.GetComponent<CarController>(), "_settings", settings);
            Go("CarRenderer", ufo.transform, typeof(CarRenderer), typeof(MeshRenderer));
            var additional = Go("UfoAdditional", ufo.transform).AddComponent<UfoAdditionalController>();
            // The beam particles and a magnet point 5 m up sit on a child object.
            additional.ParticleSystem = Go("Beam", additional.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            additional.TrafficMagnetTransform = Go("Magnet", additional.transform).transform;
            additional.TrafficMagnetTransform.localPosition = new Vector3(0f, 5f, 0f);
            var ufoAnimation = Go("Animation", ufo.transform, typeof(Animator), typeof(UfoAnimationController));
            var ufoAnimator = ufoAnimation.GetComponent<Animator>();
            // Each state is chosen by the State integer set to its UfoState value; Up and GoOut
            // last 1 s and send StateChangeComplete with their state, and RoadEventsLine reads
            // this same integer back.
            ufoAnimator.runtimeAnimatorController = new RuntimeAnimatorController {
                name = "ufo",
                states = new List<AnimatorStateSpec> {
                    new AnimatorStateSpec { name = "Normal", parameter = "State", value = (int)UfoState.Normal },
                    new AnimatorStateSpec { name = "Up", parameter = "State", value = (int)UfoState.Up, length = 1f, eventMessage = "StateChangeComplete", eventArgument = UfoState.Up },
                    new AnimatorStateSpec { name = "GoOut", parameter = "State", value = (int)UfoState.GoOut, length = 1f, eventMessage = "StateChangeComplete", eventArgument = UfoState.GoOut },
                }
            };
            Set(ufoAnimation.GetComponent<UfoAnimationController>(), "_animator", ufoAnimator);
            var ufoController = ufo.GetComponent<UFOController>();
            Set(ufoController, "_maxDistanceBetweenPlayer", 80f);
            Set(ufoController, "_distanceBetweenPlayerToTheUp", 40f);
            Set(ufoController, "_delayBeweenUpAngGoOut", 5f);
            Set(ufoController, "_animationController", ufoAnimation.GetComponent<UfoAnimationController>());
            // Scale falls linearly from 1 at 0 to 0.2 at 1, so it is 0.6 at 0.5.
            Set(ufoController, "_scaleByDistanceCurve", AnimationCurve.Linear(0f, 1f, 1f, 0.2f));
            Set(ufoController, "_rotateAngleSpeedRange", new RangeValue { min = 2f, max = 6f });
            Set(ufoController, "_magnetingSpeedMultipler", 2f);
            Set(ufoController, "_distanceBetweenPlayerAndStopMagnetic", 60f);
            Engine.MarkPrefab(ufo);
            // Cows get their own traffic settings with speeds from 0 to 3 and a collision type
            // that punishes.
            var cowSettings = ScriptableObject.CreateInstance<TrafficSettings>();
            cowSettings.minSpeed = 0f;
            cowSettings.maxSpeed = 3f;
            var ufoEvent = Manager<UfoRoadEventManager>(go, 1f);
            Set(ufoEvent, "_ufoPrefab", ufoController);
            Set(ufoEvent, "_speedPercentOfPlayerSpeed", 2f);
            Set(ufoEvent, "_cowPrefab", OneTimeTraffic("cow", settings, cowSettings, Traffic.CollisionType.Punish));
            // One or two cows, starting 1 s after the UFO begins to rise, which happens 0.5 to 1 s
            // after its warning.
            Set(ufoEvent, "_cowSpawnRange", new RangeInt { min = 1, max = 2 });
            Set(ufoEvent, "_delayBetweenStartUpAndStartCowSpawnSeconds", 1f);
            Set(ufoEvent, "_delayBetweenWarningShowAndUfoSpawnSeconds", new RangeValue { min = 0.5f, max = 1f });

            WidgetSetup.Add(WarningIcons);
            View.AreaLines.Add(WarningLine);
            View.AreaLines.Add(RoadEventsLine);
        }

        // A manager, with the delay between its warning and start, and whether the generator waits
        // for its end.
        private static T Manager<T>(GameObject go, float delay, bool wait = true) where T : RoadEventManagerAbstract {
            // Every manager is added to the shared root, which is also where the generator's
            // GetComponents finds them.
            var manager = go.AddComponent<T>();
            Set(manager, "_isNeedWaitCompleteBeforeNextEvent", wait);
            Set(manager, "_delaySecondsBetweenWarningMessageAndEventStart", delay);
            return manager;
        }

        private static Traffic OneTimeTraffic(string name, CarControllerSettings settings, TrafficSettings trafficSettings, Traffic.CollisionType type) {
            // Car builds the body with the shared settings, and the traffic component adds its own
            // settings, collision type and one-time flag before the whole object is marked as a
            // prefab.
            var traffic = Car(name, settings).AddComponent<Traffic>();
            Set(traffic, "_settings", trafficSettings);
            Set(traffic, "_collisionType", type);
            Set(traffic, "_isOneTimeSpawnedCar", true);
            Engine.MarkPrefab(traffic.gameObject);
            return traffic;
        }

        // A tank body as wide as it weaves, with its own audio source and hit clip.
        private static T Tank<T>(string name, CarControllerSettings settings, PlayerCameraShake shake) where T : TankController {
            var go = Car(name, settings);
            var box = go.GetComponent<BoxCollider>();
            // The box is 2.6 wide, 1.8 high and 6 long, raised 0.9 so that its bottom sits at the
            // object's origin.
            box.center = new Vector3(0f, 0.9f, 0f);
            box.size = new Vector3(2.6f, 1.8f, 6f);
            Go("body", go.transform, typeof(MeshRenderer));
            var audio = Go(name + "Audio", null, typeof(AudioSource));
            Engine.MarkPrefab(audio);
            var tank = go.AddComponent<T>();
            // These defaults apply to both tank and galaxy; a caller may overwrite any of them
            // afterwards, as the galaxy does with 25 m.
            Set(tank, "_maxDistanceBetweenPlayer", 40f);
            Set(tank, "_cameraShake", shake);
            Set(tank, "_delayBeetwenManeurMinSeconds", 1f);
            Set(tank, "_delayBeetwenManeurMaxSeconds", 2f);
            Set(tank, "_velocityForwardMultipler", 1.5f);
            Set(tank, "_velocityUpMultipler", 0.5f);
            Set(tank, "_velocitySideMultipler", 8f);
            Set(tank, "_addingAngleOnZ", 20f);
            Set(tank, "_delaySecondsBetwwenTankSpawnAndTankPassSfx", 1f);
            Set(tank, "audioSourcePrefab", audio);
            // One blank half-second hit clip: 22050 samples at 44100 Hz.
            Set(tank, "carHitClips", new[] { AudioClip.Create(name + "Hit", 22050, 1, 44100, false) });
            Engine.MarkPrefab(go);
            return tank;
        }

        // One icon per warning type, named after it; the banner hides 2.5 s after it shows.
        private static void WarningIcons(GameObject root) {
            // Passing true finds the banner even while it is inactive; each texture is named after
            // its type so that WarningLine can print it.
            var warning = root.GetComponentInChildren<WidgetWarning>(true);
            var icons = new List<WidgetWarningIconByType>();
            foreach (WidgetWarningType type in Enum.GetValues(typeof(WidgetWarningType))) {
                icons.Add(new WidgetWarningIconByType { WidgetWarningType = type, Texture = new Texture2D(64, 64) { name = type.ToString() } });
            }
            Set(warning, "_widgetWarningIconByType", icons.ToArray());
            Set(warning, "_hideDelay", 2.5f);
        }

        // The banner is up while its animator is on; it shows its icon.
        private static string WarningLine() {
            var warning = UnityEngine.Object.FindObjectOfType<WidgetWarning>();
            var animator = warning != null ? (Animator)Get(warning, "animWidget") : null;
            // No banner, no animator, or an animator whose on is false all give null, so the line
            // appears only while the banner is up.
            if (animator == null || !animator.GetBool("on")) return null;
            var icon = ((UITexture)Get(warning, "_iconUITexture")).mainTexture;
            return "warning: " + (icon != null ? icon.name : "?");
        }

        // The running events and what of theirs is on the road, with the lanes (0 to 4, left to
        // right) and the metres from the player's car.
        private static string RoadEventsLine() {
            var events = new List<string>();
            var generator = RoadEventsGenerator.instance;
            if (generator != null) {
                foreach (var m in generator.GetComponents<RoadEventManagerAbstract>()) {
                    // Each running manager is listed by its type name without RoadEventManager, so
                    // TankRoadEventManager gives Tank.
                    if (m.running) events.Add(m.GetType().Name.Replace("RoadEventManager", ""));
                }
            }
            var car = GamePlay.playerCar;
            // Distances are measured from the car's z; with no car they are plain world z.
            float z = car != null ? car.transform.position.z : 0f;
            // The lane is x divided by the lane width, plus 2, so x = 0 is lane 2; with lanes 3 m
            // wide, x = -6 gives lane 0.
            Func<Component, float> lane = c => c.transform.position.x / Road.instance.LaneWidth + 2f;
            // The format puts a sign in front: +30m ahead of the car, -5m behind.
            Func<Component, string> at = c => string.Format("{0:+0;-0;0}m", c.transform.position.z - z);
            var seen = new List<string>();
            var lit = new List<string>();
            foreach (var r in UnityEngine.Object.FindObjectsOfType<RoadLaneEffectRenderer>()) {
                // A renderer counts as lit when it is enabled and has an effect; the last
                // character of its name is used as the lane, and sorting gives e.g. "lanes lit 1
                // 2".
                if (r.enabled && Get(r, "effect") != null) lit.Add(r.name.Substring(r.name.Length - 1));
            }
            lit.Sort();
            if (lit.Count > 0) seen.Add("lanes lit " + string.Join(" ", lit));
            var donuts = UnityEngine.Object.FindObjectsOfType<BigDonutController>();
            if (donuts.Length > 0) {
                // Donuts are sorted by z, so they read from furthest back to furthest ahead.
                Array.Sort(donuts, (a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
                seen.Add("big donuts " + string.Join(", ", Array.ConvertAll(donuts, d => "lane " + Mathf.RoundToInt(lane(d)) + " " + at(d))));
            }
            var ducks = UnityEngine.Object.FindObjectsOfType<DuckController>();
            // A duck whose trigger box is disabled counts as squashed.
            if (ducks.Length > 0) seen.Add("ducks " + ducks.Length + ", squashed " + Array.FindAll(ducks, d => !d.GetComponent<BoxCollider>().enabled).Length);
            foreach (var c in UnityEngine.Object.FindObjectsOfType<CapiasController>()) seen.Add("capias lane " + Mathf.RoundToInt(lane(c)) + " " + at(c));
            foreach (var t in UnityEngine.Object.FindObjectsOfType<TankController>()) {
                bool galaxy = t is GalaxyController;
                // The floor of the lane position and the lane to its right are reported, so 1.6
                // gives lanes 1-2.
                int left = Mathf.FloorToInt(lane(t));
                seen.Add((galaxy ? "galaxy" : "tank") + " lanes " + left + "-" + (left + 1) + " " + at(t) + (galaxy && (bool)Get(t, "_startBoom") ? " boom" : ""));
            }
            foreach (var u in UnityEngine.Object.FindObjectsOfType<UFOController>()) {
                // The state comes from the State integer on the UFO's first child animator, and
                // "taking" counts its _magnetingTrafficList.
                var state = (UfoState)u.GetComponentInChildren<Animator>().GetInteger("State");
                seen.Add("ufo " + at(u) + " " + state + ", taking " + ((System.Collections.ICollection)Get(u, "_magnetingTrafficList")).Count);
            }
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Traffic>()) {
                // Only traffic whose object name starts with cow is reported.
                if (t.name.StartsWith("cow")) seen.Add("cow lane " + Mathf.RoundToInt(lane(t)) + " " + at(t));
            }
            // With no running event and nothing on the road there is no line; the car's lane and
            // flattening are added only after this check, so they never make a line on their own.
            if (events.Count == 0 && seen.Count == 0) return null;
            if (car != null && car.GetComponent<Animator>().GetInteger("Flatten") != 0) seen.Add("car flattened");
            if (car != null) seen.Insert(0, "car lane " + car.CurrentLaneIndex);
            // A result reads e.g. "road events: Tank | car lane 2 | tank lanes 1-2 +30m".
            return "road events: " + (events.Count > 0 ? string.Join(", ", events) : "none") + " | " + string.Join(" | ", seen);
        }
    }
}
