using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoadEventTests
    {
        private static RoadEventManagerAbstract[] Managers {
            get { return RoadEventsGenerator.instance.GetComponents<RoadEventManagerAbstract>(); }
        }

        private static RoadEventManagerAbstract Running() {
            return Array.Find(Managers, m => m.running);
        }

        private static GameHost Run(int playedSessions = 0) {
            var host = Play.ToMainScreen();
            PlayerProfile.instance.playedSessions = playedSessions;
            Play.Do(host, "tap TapToPlayButton");
            return host;
        }

        // Plays in steps of 0.1 s until done or the time is up, doing each step's act first; a
        // shielded car is kept invulnerable, so the traffic cannot end the run meanwhile.
        private static bool Until(GameHost host, Func<bool> done, float seconds, bool shielded = true, Action act = null) {
            for (float t = 0f; t < seconds; t += 0.1f) {
                if (done()) return true;
                if (shielded && GamePlay.playerCar) GamePlay.playerCar.SetInvulnarability(1f);
                if (act != null) act();
                Play.Do(host, "wait 0.1");
            }
            return done();
        }

        // Lets the generator pick events until it picks T; an event of another kind is stopped as
        // soon as it starts, and the generator moves on to the next.
        private static T Meet<T>(GameHost host) where T : RoadEventManagerAbstract {
            var wanted = RoadEventsGenerator.instance.GetComponent<T>();
            Assert.True(Until(host, () => wanted.running, 60f, true, () => {
                foreach (var m in Managers) if (m != wanted && m.running) m.Stop();
            }));
            return wanted;
        }

        // One swipe toward the lane, unless the car is already bound there.
        private static void SteerTo(GameHost host, int lane) {
            float desired = GamePlay.playerCar.GetComponent<CarController>().DesiredLane;
            if (lane != desired) Play.Do(host, lane < desired ? "swipe left" : "swipe right");
        }

        // One swipe toward the lane of the nearest of the objects ahead of the car.
        private static void SteerTo(GameHost host, IEnumerable<Component> targets) {
            float z = GamePlay.playerCar.transform.position.z;
            Component nearest = null;
            foreach (var t in targets) {
                float dz = t.transform.position.z - z;
                if (dz > 0f && (nearest == null || dz < nearest.transform.position.z - z)) nearest = t;
            }
            if (nearest != null) SteerTo(host, Road.instance.ClampLaneIndex(Mathf.RoundToInt(nearest.transform.position.x / Road.instance.LaneWidth) + 2));
        }

        private static string Line(string view, string start) {
            foreach (var line in view.Split('\n')) if (line.StartsWith(start)) return line;
            return "";
        }

        [Fact]
        public void FirstEventComesAtTheFirstListedDistanceWithItsWarning() {
            var host = Run();
            Assert.True(Until(host, () => Running() != null, 5f));
            Assert.InRange(GamePlay.score, 20, 22);
            var view = host.Look();
            Assert.StartsWith("warning: ", Line(view, "warning:"));
            Assert.StartsWith("road events: " + Running().GetType().Name.Replace("RoadEventManager", ""), Line(view, "road events:"));
            // The banner hides by itself, and its widget goes off.
            Assert.True(Until(host, () => !host.Look().Contains("warning:"), 3f));
            Assert.DoesNotContain("WidgetWarning", Line(host.Look(), "widgets:"));
        }

        // The third run lists every 60 m; from the fourth run on, an event comes 3 to 6 s after the
        // run starts, whatever the distance.
        [Fact]
        public void LaterRunsListFewerDistancesThenUseRandomDelays() {
            var host = Run(2);
            Assert.True(Until(host, () => Running() != null, 8f));
            Assert.InRange(GamePlay.score, 60, 62);

            host = Run(3);
            float start = Time.time;
            Assert.True(Until(host, () => Running() != null, 7f));
            Assert.InRange(Time.time - start, 2.8f, 6.3f);
        }

        // Each event but the pill holds the next one back until it ends; the next one is another.
        [Fact]
        public void GeneratorWaitsForEachEventAndNeverRepeatsTheLast() {
            var host = Run();
            RoadEventManagerAbstract last = null;
            for (int i = 0; i < 6; i++) {
                Assert.True(Until(host, () => Running() != null, 3f));
                var current = Running();
                Assert.NotSame(last, current);
                last = current;
                if (current.IsNeedWaitCompleteBeforeNextEvent) {
                    // Past the next listed distance it still runs alone; once it ends, the next
                    // one starts at once.
                    int score = GamePlay.score;
                    Until(host, () => GamePlay.score > score + 25, 4f);
                    Assert.Single(Array.FindAll(Managers, m => m.running));
                    current.Stop();
                    Play.Do(host, "wait 0.1");
                    Assert.NotNull(Running());
                } else {
                    current.Stop();
                }
            }
        }

        [Fact]
        public void BigDonutsBounceAndFlattenTheCarTheyHit() {
            var host = Run();
            var donuts = Meet<BigDonutRoadEventManager>(host);
            Assert.Contains("warning: BigDonuts", host.Look());
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectsOfType<BigDonutController>().Length >= 3, 3f));
            var flatten = GamePlay.playerCar.GetComponent<Animator>();
            float y = UnityEngine.Object.FindObjectOfType<BigDonutController>().transform.position.y;
            // A hop from an edge lane toward the edge keeps the donut in a lane of the road.
            var lanes = new HashSet<int>();
            Assert.True(Until(host, () => flatten.GetInteger("Flatten") == 1, 8f, false, () => {
                SteerTo(host, UnityEngine.Object.FindObjectsOfType<BigDonutController>());
                foreach (var d in UnityEngine.Object.FindObjectsOfType<BigDonutAnimationController>()) lanes.Add((int)SceneBuilder.Get(d, "_currentLine"));
            }));
            Assert.All(lanes, l => Assert.InRange(l, 0, Road.LaneCount - 1));
            Assert.Contains("car flattened", Line(host.Look(), "road events:"));
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            // It dies 0.7 s later, which ends the run and the event.
            Play.Do(host, "wait 1");
            Assert.True(GamePlay.playerCar.IsDead);
            Assert.NotEqual(GamePlay.State.PlayingGame, GamePlay.state);
            Assert.False(donuts.running);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<BigDonutController>());
        }

        [Fact]
        public void CapiasCarRammedPaysDonutsAndTheEventEndsWhenItIsGone() {
            var host = Run();
            var capias = Meet<CapiasRoadEventManager>(host);
            Assert.Contains("warning: Capias", host.Look());
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectOfType<CapiasController>() != null, 30f));
            Assert.True(GamePlay.playerCar.siren);
            int donuts = PlayerProfile.instance.Donuts;
            var car = UnityEngine.Object.FindObjectOfType<CapiasController>();
            Assert.True(Until(host, () => PlayerProfile.instance.Donuts >= donuts + 10, 25f, true, () => SteerTo(host, new[] { car })));
            Assert.Contains("donuts " + PlayerProfile.instance.Donuts, host.Look());
            Assert.True(Until(host, () => !capias.running, 15f));
            Assert.False(car.gameObject.activeSelf);
            // The sparks lent to the car at the ram sit under its jitter node since; they come
            // back to their pool when the restart replaces the car, so the next crash has sparks.
            // The shield kept up above wears off first, or the brakes bring no penalty car.
            Play.Do(host, "wait 1");
            if (Play.Crash(host).Contains("screen: BestScreen")) Play.Do(host, "tap next");
            Play.Do(host, "tap restartBtn", "wait 0.5", "tap TapToPlayButton");
            Play.Crash(host);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void DucksHopAcrossTheRoadAndCarsSquashThem() {
            var host = Run();
            var ducks = Meet<DucksRoadEventManager>(host);
            Assert.Contains("warning: Ducks", host.Look());
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectOfType<DuckController>() != null, 3f));
            var duck = UnityEngine.Object.FindObjectOfType<DuckController>();
            float x = duck.transform.position.x;
            Assert.Equal(7.5f, Mathf.Abs(x), 2);
            Func<DuckController[]> alive = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<DuckController>(), d => d.GetComponent<BoxCollider>().enabled);
            // Every duck waits a while between its hops, never for ever.
            var waits = new List<float>();
            Action waiting = () => { foreach (var d in UnityEngine.Object.FindObjectsOfType<DuckController>()) waits.Add(d.TimeToThink); };
            Assert.True(Until(host, () => Array.Exists(UnityEngine.Object.FindObjectsOfType<DuckController>(), d => !d.GetComponent<BoxCollider>().enabled), 10f, true,
                () => { SteerTo(host, alive()); waiting(); }));
            Assert.True(Mathf.Abs(duck.transform.position.x) < 7.5f || !duck.gameObject.activeSelf);
            Assert.Matches("squashed [1-9]", Line(host.Look(), "road events:"));
            Assert.True(Until(host, () => !ducks.running, 10f, true, waiting));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<DuckController>());
            Assert.All(waits, w => Assert.True(float.IsFinite(w)));
        }

        [Fact]
        public void GalaxyIsOvertakenAndExplodesBehind() {
            var host = Run();
            var galaxy = Meet<GalaxyRoadEventManager>(host);
            Assert.Contains("warning: Galaxy", host.Look());
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectOfType<GalaxyController>() != null, 2f));
            var tank = UnityEngine.Object.FindObjectOfType<GalaxyController>();
            Assert.True(tank.transform.position.z > GamePlay.playerCar.transform.position.z + 15f);
            // A car drives by on the far side of the road just as the tank falls out of range.
            Assert.True(Until(host, () => tank.transform.position.z < GamePlay.playerCar.transform.position.z - 23f, 12f));
            int lane = tank.transform.position.x < 0f ? 3 : 1;
            TrafficGenerator.instance._trafficPool.Create(Traffic.CollisionType.Punish, new Vector3(Road.instance.GetLaneOffset(lane), 0f, tank.transform.position.z)).Init(lane, 0f);
            Assert.True(Until(host, () => Line(host.Look(), "road events:").Contains("boom"), 2f));
            Assert.True(tank.transform.position.z < GamePlay.playerCar.transform.position.z - 25f);
            // The blast pushes the traffic around it off its lanes.
            Assert.Contains(TrafficGenerator.instance.activeTrafficList, t => !t.GetComponent<CarController>().enabled && Vector3.Distance(t.transform.position, tank.transform.position) < 12f);
            Assert.NotNull(GameObject.Find("GalaxyBoom(Clone)"));
            Assert.True(Until(host, () => !galaxy.running, 2.5f));
            Assert.False(tank.gameObject.activeSelf);
            Assert.Null(GameObject.Find("GalaxyBoom(Clone)"));
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
        }

        // The pill only warns and never ends before the run does; the generator goes on at the next
        // listed distance.
        [Fact]
        public void PillOnlyWarnsAndTheGeneratorGoesOn() {
            var host = Run();
            var pill = Meet<PillRoadEventManager>(host);
            var view = host.Look();
            Assert.Contains("warning: Pill", view);
            Assert.Equal("road events: Pill | car lane " + GamePlay.playerCar.CurrentLaneIndex, Line(view, "road events:"));
            Assert.True(Until(host, () => Array.Exists(Managers, m => m != pill && m.running), 2.5f));
            Assert.True(pill.running);
            // The run's end stops it, also while the generator waits for the next distance.
            foreach (var m in Managers) if (m != pill) m.Stop();
            Play.Do(host, "wait 0.1");
            GamePlay.instance.NotifyTrafficAccident();
            Play.Do(host, "wait 0.1");
            Assert.False(pill.running);
        }

        [Fact]
        public void TankLightsItsLanesAndKillsTheCarInThem() {
            var host = Run();
            var tank = Meet<TankRoadEventManager>(host);
            var view = host.Look();
            Assert.Contains("warning: Tank", view);
            var lit = Array.FindAll(UnityEngine.Object.FindObjectsOfType<RoadLaneEffectRenderer>(), r => r.enabled);
            Assert.Equal(2, lit.Length);
            int lane = int.Parse(lit[0].name.Substring(lit[0].name.Length - 1));
            Assert.Contains("lanes lit " + lane + " " + (lane + 1), view);
            Until(host, () => GamePlay.playerCar.CurrentLaneIndex == lane, 2f, true, () => SteerTo(host, lane));
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectOfType<TankController>() != null, 3f));
            // The lanes go dark when their hide clip ends, a second after the tank comes.
            Assert.True(Until(host, () => !Line(host.Look(), "road events:").Contains("lanes lit"), 2f));
            Assert.True(Until(host, () => GamePlay.state == GamePlay.State.PlayingTrafficAccidentEffect, 6f, false));
            Assert.True(GamePlay.playerCar.IsDead);
            Assert.InRange(UnityEngine.Object.FindObjectOfType<TankController>().transform.position.z - GamePlay.playerCar.transform.position.z, -6f, 6f);
            Play.Do(host, "wait 0.1");
            Assert.False(tank.running);
        }

        [Fact]
        public void UfoTakesTheTrafficItMeetsAndDropsCows() {
            var host = Run();
            var ufo = Meet<UfoRoadEventManager>(host);
            Assert.Contains("warning: UFO", host.Look());
            Assert.True(Until(host, () => UnityEngine.Object.FindObjectOfType<UFOController>() != null, 2f));
            var saucer = UnityEngine.Object.FindObjectOfType<UFOController>();
            var beam = saucer.GetComponentInChildren<ParticleSystem>();
            bool taken = false;
            Action taking = () => taken |= System.Text.RegularExpressions.Regex.IsMatch(Line(host.Look(), "road events:"), "taking [1-9]");
            // The beam comes on when the Up clip ends, and the saucer leaves when GoOut ends.
            Assert.True(Until(host, () => beam.isPlaying, 6f, true, taking));
            Assert.Contains("Up", Line(host.Look(), "road events:"));
            Assert.True(Until(host, () => !saucer.gameObject.activeSelf, 7f, true, taking));
            Assert.True(taken);
            Assert.True(Until(host, () => !ufo.running, 40f));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Traffic>(), t => t.name.StartsWith("cow"));
        }
    }
}
