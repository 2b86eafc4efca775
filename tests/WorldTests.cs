using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        private static EnvironmentSettings Theme { get { return EnvironmentManager.instance.currentSettings; } }

        // The active root objects whose name starts so: lamp posts, billboards.
        private static List<Transform> Standing(string prefix) {
            return Engine.LiveObjects().Where(go => go.activeInHierarchy && go.transform.parent == null && go.name.StartsWith(prefix)).Select(go => go.transform).ToList();
        }

        // The scenery tiles shown, with the tile each one draws.
        private static List<KeyValuePair<Transform, StaticSceneTile>> Scenery() {
            var tiles = ((StaticSceneTileLibrary)SceneBuilder.Get(StaticSceneGenerator.instance, "tileLibrary")).tiles;
            var shown = new List<KeyValuePair<Transform, StaticSceneTile>>();
            foreach (var r in StaticSceneGenerator.instance.GetComponentsInChildren<MeshRenderer>()) {
                if (!r.enabled) continue;
                var mesh = r.GetComponent<MeshFilter>().sharedMesh;
                shown.Add(new KeyValuePair<Transform, StaticSceneTile>(r.transform, tiles.First(t => t.leftMesh == mesh || t.rightMesh == mesh)));
            }
            return shown;
        }

        // A run ended by a crash, then the result screen's restart, as often as it takes for the
        // theme to be the wanted one.
        private static string RestartUntil(GameHost host, Func<EnvironmentSettings, bool> wanted) {
            for (int i = 0; i < 20; i++) {
                Play.Do(host, "tap TapToPlayButton", "wait 0.3");
                GamePlay.instance.NotifyTrafficAccident();
                GamePlay.instance.NotifyCarStopped();
                ScreenButton.SetScreen(ScreenType.MainAndRestart);
                var view = Play.Do(host, "wait 0.5");
                if (wanted(Theme)) return view;
            }
            throw new Exception("the theme never came");
        }

        // J30: during a run the road and landscape snap forward with the camera, the sky keeps its
        // distance, scenery tiles stand edge to edge on both sides from just behind the camera to
        // the spawn distance, and lamp posts alternate sides every 25 m, recycled behind.
        [Fact]
        public void TheWorldFollowsTheCar() {
            var host = Play.ToMainScreen();
            Play.Do(host, "tap TapToPlayButton", "wait 1");
            var road = RoadRenderer.instance.transform;
            float roadStart = road.position.z;
            var view = Play.Do(host, "wait 8");
            float z = Camera.main.transform.position.z;
            float tile = RoadRenderer.instance.tileHeight;
            // The renderers may have placed themselves before the camera's last move of the frame.
            Assert.InRange(road.position.z, z - tile - 1f, z);
            Assert.True(road.position.z > roadStart + 60f);
            Assert.InRange(LandscapeRenderer.instance.transform.position.z, z - tile - 1f, z);
            Assert.InRange(UnityEngine.Object.FindObjectOfType<Skyplane>().transform.position.z, z + 499f, z + 500f);

            var scenery = Scenery();
            float spawn = (float)SceneBuilder.Get(StaticSceneGenerator.instance, "spawnDistance");
            foreach (var side in new[] { -10f, 10f }) {
                var row = scenery.Where(s => s.Key.position.x == side).OrderBy(s => s.Key.position.z).ToList();
                Assert.True(row[0].Key.position.z + row[0].Value.length >= z - 11f);
                for (int i = 1; i < row.Count; i++) Assert.Equal(row[i - 1].Key.position.z + row[i - 1].Value.length, row[i].Key.position.z, 3);
                var last = row[row.Count - 1];
                Assert.InRange(last.Key.position.z, z + spawn - 1f - last.Value.length, z + spawn);
            }
            Assert.Equal(scenery.Count, scenery.Count(s => s.Value.name.StartsWith(Theme.prefix + "_") || s.Value.name.StartsWith("shared_")));
            Assert.Contains("scenery tiles " + scenery.Count + " ", view);

            var posts = Standing("LampPost_").OrderBy(p => p.position.z).ToList();
            Assert.Contains("lamp posts " + posts.Count + " ", view);
            Assert.InRange(posts.Count, 8, 9);
            Assert.True(posts[0].position.z >= z - 21f && posts[posts.Count - 1].position.z < z + 200f);
            for (int i = 1; i < posts.Count; i++) {
                Assert.Equal(25f, posts[i].position.z - posts[i - 1].position.z, 3);
                Assert.Equal(-posts[i - 1].position.x, posts[i].position.x);
                Assert.Equal(8.5f, Mathf.Abs(posts[i].position.x));
            }
            // The posts left behind came back ahead: no more were made than stand at once, and a spare.
            Assert.True(Engine.LiveObjects().Count(go => go.name == Theme.lamppost.name + "(Clone)") <= 10);
        }

        // J30: a restart picks a theme anew; its fog, lights' colours, road texture, scenery set,
        // lamp posts, background and snow take over, and the old theme's posts go back to the pool.
        [Fact]
        public void ANewThemeAfterARestartShows() {
            var host = Play.ToMainScreen();
            var old = Theme;
            Func<Texture> road = () => RoadRenderer.instance.GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
            Assert.Same(old.roadTexture, road());
            var view = RestartUntil(host, t => t != old);
            var theme = Theme;
            Assert.Contains(string.Format("world: theme {0} | fog {1:F2} {2:F2} {3:F2} |", theme.name, theme.fogColor.r, theme.fogColor.g, theme.fogColor.b), view);
            Assert.Equal(theme.fogColor, LocationRenderSettings.instance.fogColor);
            Assert.Equal(theme.lightSource2_color, LocationRenderSettings.instance.LightSource2.color);
            Assert.Same(theme.roadTexture, RoadRenderer.instance.roadTexture);
            Assert.Same(theme.roadTexture, road());
            Assert.All(Scenery(), s => Assert.True(s.Value.name.StartsWith(theme.prefix + "_") || s.Value.name.StartsWith("shared_")));
            Assert.Contains(Scenery(), s => s.Value.name.StartsWith(theme.prefix + "_"));
            var posts = Standing("LampPost_");
            Assert.True(posts.Count >= 8);
            Assert.All(posts, p => Assert.Equal(theme.lamppost.name + "(Clone)", p.name));
            Assert.Single(Standing("Background_"));
            Assert.Equal(theme.backgroundPrefab.name + "(Clone)", Standing("Background_")[0].name);
            Assert.Contains(theme.environmentParticlesType == EnvironmentParticlesType.Snow ? "| snow falling" : "| snow off", view);
        }

        // J31: in the snow theme snow falls on the listed screens, its camera only on those listed
        // for it; on other screens it stops and, a lifetime later, hides with its camera.
        [Fact]
        public void SnowFallsOnListedScreensInTheSnowTheme() {
            var host = Play.ToMainScreen();
            var controller = UnityEngine.Object.FindObjectOfType<ParticleUIlayerController>();
            var snow = (ParticleSystem)SceneBuilder.Get(controller, "_particleSystem");
            var camera = (Camera)SceneBuilder.Get(controller, "_camera");
            var view = RestartUntil(host, t => t.environmentParticlesType == EnvironmentParticlesType.Snow);
            Assert.Contains("screen: MainScreen", view);
            Assert.Contains("| snow falling", view);
            Assert.True(snow.isPlaying && camera.enabled);
            Assert.Equal(10, snow.gameObject.layer);

            view = Play.Do(host, "tap TapToPlayButton", "wait 1");
            Assert.Contains("| snow off", view);
            Assert.True(snow.gameObject.activeSelf && camera.enabled);
            Play.Do(host, "wait 1.5");
            Assert.False(snow.gameObject.activeSelf || camera.enabled);

            GamePlay.instance.NotifyTrafficAccident();
            GamePlay.instance.NotifyCarStopped();
            view = Play.Do(host, "wait 0.5");
            Assert.Contains("screen: BestScreen", view);
            Assert.Contains("| snow falling", view);
            Assert.False(camera.enabled);
            Assert.Equal(8, snow.gameObject.layer);
        }

        // J29: a friend handed to FriendDataLoader (as its loaders would fill it) gets a billboard
        // instead of the lamp post whose 25 m stretch from the run's start holds the friend's best
        // distance; a friend without a picture gets none.
        [Fact]
        public void FriendBillboardStandsAtTheFriendsBestDistance() {
            var host = Play.ToMainScreen();
            var loader = FriendDataLoader.instance ?? new GameObject("FriendDataLoader").AddComponent<FriendDataLoader>();
            var friends = (Dictionary<string, FriendData>)SceneBuilder.Get(((List<IFriendDataLoader>)SceneBuilder.Get(loader, "loaders"))[0], "friends");
            var ann = new FriendData { name = "Ann", icon = new Texture2D(8, 8), score = 260 };
            friends["ann"] = ann;
            friends["bob"] = new FriendData { name = "Bob", score = 310 };
            Play.Do(host, "tap TapToPlayButton");
            var lamps = LampPostGenerator.instance;
            string view = null;
            for (int i = 0; i < 20 && Standing("FriendBillboard").Count == 0; i++) view = Play.Do(host, "wait 1");
            float start = (float)SceneBuilder.Get(lamps, "_startOffset");

            var board = Standing("FriendBillboard").Single();
            Assert.Contains("| billboards 1 |", view);
            float distance = board.position.z - start;
            Assert.True(distance <= ann.distance && ann.distance < distance + 25f);
            Assert.Equal(8.5f, Mathf.Abs(board.position.x));
            Assert.Equal(-Mathf.Sign(board.position.x), board.localScale.x);
            Assert.Same(ann.icon, board.Find("Avatar_plane").GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
            Assert.DoesNotContain(Standing("LampPost_"), p => p.position.z == board.position.z);

            Play.Do(host, "wait 6");
            Assert.Single(Standing("FriendBillboard"));
            Assert.Contains(Standing("LampPost_"), p => p.position.z - start <= 310f && 310f < p.position.z - start + 25f);
        }

        // A mesh with the positions, both UV channels and the indices the codecs handle, in two
        // submeshes.
        private static Mesh Full(int vertexCount = 8, float shift = 0f) {
            var mesh = new Mesh();
            var v = new Vector3[vertexCount];
            var uv = new Vector2[vertexCount];
            var uv2 = new Vector2[vertexCount];
            for (int i = 0; i < vertexCount; i++) {
                v[i] = new Vector3(-0.3f + i * 0.37f % 2.9f + shift, (i * 1.3f) % 4f, 5f - i * 0.61f % 7.5f);
                uv[i] = new Vector2(i * 0.13f % 1f, 1f - i * 0.07f % 1f);
                uv2[i] = new Vector2(-0.5f + i * 0.25f % 3f, i * 0.5f % 2f);
            }
            mesh.vertices = v;
            mesh.uv = uv;
            mesh.uv2 = uv2;
            mesh.subMeshCount = 2;
            mesh.SetTriangles(new[] { 0, 1, 2, 2, 1, 3 }, 0);
            mesh.SetTriangles(new[] { 4, 5, 6, 6, 5, vertexCount - 1, 7, 4, 6 }, 1);
            return mesh;
        }

        // Positions come back exact uncompressed, and within half a 16-bit step of the
        // power-of-two box compressed; the box floors its minimum and spans a power of two.
        [Fact]
        public void PositionCodecRoundTrip() {
            var mesh = Full();
            var bounds = PositionCodec.ComputeBoundingVolume(mesh);
            Assert.Equal(new Vector3(-1f, 0f, 0f), bounds.min);
            Assert.Equal(new Vector3(7f, 8f, 8f), bounds.max);
            var compressed = PositionCodec.Encode(mesh, bounds, PositionCodec.Format.Compressed_48bit);
            Assert.Equal(1 + 6 * 8, compressed.Length);
            var decoded = PositionCodec.Decode(compressed, bounds);
            for (int i = 0; i < 8; i++) Assert.True((decoded[i] - mesh.vertices[i]).magnitude < 8f / 65536f);
            var raw = PositionCodec.Encode(mesh, bounds, PositionCodec.Format.Uncompressed_96bit);
            Assert.Equal(1 + 12 * 8, raw.Length);
            Assert.Equal(mesh.vertices, PositionCodec.Decode(raw, new Bounds()));

            var root = new GameObject("root");
            root.AddComponent<MeshFilter>().sharedMesh = Full(8, 10f);
            var child = new GameObject("part");
            child.transform.SetParent(root.transform);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;
            var all = PositionCodec.ComputeBoundingVolume(root);
            Assert.Equal(-1f, all.min.x);
            Assert.Equal(15f, all.max.x);
        }

        // Both UV channels come back within one 16-bit step (they truncate); no channel gives no
        // bytes and decodes to nothing.
        [Fact]
        public void TexcoordCodecRoundTrip() {
            var mesh = Full();
            foreach (var channel in new[] { 0, 1 }) {
                var data = TexcoordCodec.Encode(mesh, channel);
                Assert.Equal(16 + 4 * 8, data.Length);
                var decoded = TexcoordCodec.Decode(mesh, data);
                var source = channel == 0 ? mesh.uv : mesh.uv2;
                for (int i = 0; i < 8; i++) {
                    var d = source[i] - decoded[i];
                    Assert.True(d.x >= -1e-6f && d.y >= -1e-6f && d.magnitude < 8f / 65536f);
                }
            }
            var bare = new Mesh { vertices = mesh.vertices };
            Assert.Empty(TexcoordCodec.Encode(bare, 1));
            Assert.Null(TexcoordCodec.Decode(bare, new byte[0]));
        }

        // Indices take 8 bits up to 256 vertices, 12 (in pairs, an odd last one padded) up to
        // 4096, then 16; every submesh comes back; empty data leaves the mesh as it was.
        [Fact]
        public void IndexCodecRoundTrip() {
            // Three header bytes, then per submesh its count and the indices: 6 and 9 of them.
            foreach (var size in new[] { new[] { 8, 3 + 10 + 13 }, new[] { 300, 3 + 13 + 19 }, new[] { 5000, 3 + 16 + 22 } }) {
                var mesh = Full(size[0]);
                var data = IndexCodec.Encode(mesh);
                Assert.Equal(size[1], data.Length);
                var decoded = new Mesh { vertices = mesh.vertices };
                IndexCodec.Decode(decoded, data);
                Assert.Equal(2, decoded.subMeshCount);
                Assert.Equal(mesh.GetTriangles(0), decoded.GetTriangles(0));
                Assert.Equal(mesh.GetTriangles(1), decoded.GetTriangles(1));
            }
            var untouched = Full();
            IndexCodec.Decode(untouched, new byte[0]);
            Assert.Equal(Full().GetTriangles(1), untouched.GetTriangles(1));
        }

        // Every tile of the host's library decodes to its block on the left and the mirror on the
        // right; the filter keeps the theme's tiles and the shared ones.
        [Fact]
        public void LibraryTilesDecodeAndFilterByTheme() {
            Play.Start(Play.NewDataFolder());
            var library = (StaticSceneTileLibrary)SceneBuilder.Get(StaticSceneGenerator.instance, "tileLibrary");
            library.SetSegmentFilter("winter_");
            Assert.Equal(new[] { "winter_pine", "winter_hut", "shared_fence" }, library.tiles.Select(t => t.name));
            library.SetSegmentFilter("desert_");
            Assert.Equal(new[] { "shared_fence" }, library.tiles.Select(t => t.name));
            var fence = library.tiles[0].leftMesh.vertices;
            Assert.Equal(0.2f, -fence.Min(v => v.x), 3);
            Assert.Equal(1.5f, fence.Max(v => v.y), 3);
            Assert.Equal(10f, fence.Max(v => v.z), 3);
            foreach (var tile in (StaticSceneTile[])SceneBuilder.Get(library, "_data")) {
                var left = tile.leftMesh.vertices;
                Assert.Equal(8, left.Length);
                Assert.Equal(36, tile.leftMesh.GetTriangles(0).Length);
                Assert.Equal(tile.rightMesh.vertices.Select(v => -v.x), left.Select(v => v.x));
            }
        }

        // A tile is drawn by its priority band (High 55, Normal 30, Low 10, VeryLow 5 in 100); an
        // empty band falls back to Normal tiles, then to any tile.
        [Fact]
        public void TilePriorityDraw() {
            var high = ScriptableObject.CreateInstance<StaticSceneTile>();
            SceneBuilder.Set(high, "_priority", StaticSceneTile.Priority.High);
            var low = ScriptableObject.CreateInstance<StaticSceneTile>();
            SceneBuilder.Set(low, "_priority", StaticSceneTile.Priority.VeryLow);
            var tiles = new[] { high, low };
            int highs = Enumerable.Range(0, 4000).Count(_ => StaticSceneTileRandom.GetRandomTile(tiles) == high);
            Assert.InRange(highs / 4000f, 0.70f, 0.80f);
            var normal = ScriptableObject.CreateInstance<StaticSceneTile>();
            Assert.InRange(Enumerable.Range(0, 4000).Count(_ => StaticSceneTileRandom.GetRandomTile(new[] { high, normal }) == high) / 4000f, 0.50f, 0.60f);
        }
    }
}
