/*
 * Builds the world around the road as scene objects: lights and fog range, road, landscape, sky,
 * shadow receiver, flare batch, a scenery tile library handed to a generator, two themes handed to
 * EnvironmentManager, a lamp post generator with a friend billboard template, and the snow layer.
 * Objects are made with Go, and private fields are filled through Set and Get. The flare batch
 * needs the PlayerCamera that Build creates first. The snow layer's screen lists are filled later
 * by a WidgetSetup action, once screens exist. WorldLine is added to View.AreaLines so every
 * render reports the current world state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // Screens where the theme's snow falls, and those of them where its camera draws it.
        private static readonly string[] SnowScreens = { "MainScreen", "CarSelectScreen", "SlotMashine", "BestScreen", "ResultScreen" };
        /// <summary>
        /// Both arrays are matched exactly against screen object names in the WidgetSetup action
        /// below, and a name that no screen has adds nothing.
        /// </summary>
        private static readonly string[] SnowCameraScreens = { "MainScreen", "CarSelectScreen" };

        // The world around the road: two themes (the second with snow), the road, landscape and
        // sky, the scenery tiles made with the codecs from plain blocks, lamp posts and friend
        // billboards, flares, shadows and the snow layer.
        static partial void BuildWorld() {
            // Fog is linear from 50 to 250 units, and the generator's spawnDistance below is set
            // to the same 250.
            var lights = Go("LocationRenderSettings", null).AddComponent<LocationRenderSettings>();
            lights.linearFogBegin = 50f;
            lights.linearFogEnd = 250f;
            // Three directional lights sit under the settings object; each theme gives them their
            // rotation, colour and intensity through its lightSource1, lightSource2 and
            // shadowLightSource fields.
            lights.LightSource1 = DirectionalLight("Light1", lights.transform);
            lights.LightSource2 = DirectionalLight("Light2", lights.transform);
            lights.ShadowLightSource = DirectionalLight("ShadowLight", lights.transform);

            // This texture is shared: the road renderer gets it here, and the city theme below
            // uses it as its road texture.
            var roadTexture = new Texture2D(64, 128) { name = "road" };
            var road = Go("RoadRenderer", null).AddComponent<RoadRenderer>();
            Set(road, "_roadTexture", roadTexture);
            Set(road, "roadMaterial", new Material(Shader.Find("Selsario/Road")));
            Set(road, "tileWidth", 15f);
            Set(Go("LandscapeRenderer", null).AddComponent<LandscapeRenderer>(), "material", new Material(Shader.Find("Selsario/Landscape")));
            Go("Skyplane", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Skyplane));
            Set(Go("ShadowReceiver", null).AddComponent<ShadowReceiver>(), "_shadowMaterial", new Material(Shader.Find("Selsario/Shadow")));
            var flares = Go("SelsarioFlareBatch", null).AddComponent<SelsarioFlareBatch>();
            // Index 0 throws if no PlayerCamera exists yet, so Build must create the main camera
            // before BuildWorld runs.
            Set(flares, "_associatedCamera", Resources.FindObjectsOfTypeAll<PlayerCamera>()[0].GetComponent<Camera>());
            Set(flares, "_texture", new Texture2D(16, 16) { name = "flare" });

            var scenery = new Material(Shader.Find("Selsario/Scenery"));
            var library = ScriptableObject.CreateInstance<StaticSceneTileLibrary>();
            // Tile names begin with the theme prefixes used below ("city", "winter") or with
            // "shared". Each Block's width becomes the tile width: city_house is 6 wide and 10
            // deep but has a tile length of 14.
            Set(library, "_data", new[] {
                Tile("city_house", Block(6f, 8f, 10f), 14f, StaticSceneTile.Priority.High, scenery),
                Tile("city_tower", Block(10f, 24f, 16f), 20f, StaticSceneTile.Priority.Low, scenery),
                Tile("winter_pine", Block(3f, 9f, 3f), 10f, StaticSceneTile.Priority.High, scenery),
                Tile("winter_hut", Block(5f, 4f, 6f), 14f, StaticSceneTile.Priority.Normal, scenery),
                Tile("shared_fence", Block(0.2f, 1.5f, 10f), 10f, StaticSceneTile.Priority.VeryLow, scenery),
            });
            var generator = Go("StaticSceneGenerator", null).AddComponent<StaticSceneGenerator>();
            Set(generator, "tileLibrary", library);
            // Tiles up to the fog's end.
            Set(generator, "spawnDistance", 250f);

            // The first theme in the manager's list; Theme derives its vertical fog, second light
            // and landscape colours from this fog colour.
            var city = Theme("city", new Color(0.55f, 0.65f, 0.8f, 0.8f), EnvironmentParticlesType.None, roadTexture);
            // The snowy road's texture is finer, of the same aspect, so its tiles are as long.
            var winter = Theme("winter", new Color(0.9f, 0.92f, 0.96f, 0.9f), EnvironmentParticlesType.Snow, new Texture2D(128, 256) { name = "road_snow" });
            // The list keeps the order city, then winter.
            Set(Go("EnvironmentManager", null).AddComponent<EnvironmentManager>(), "_settings", new List<EnvironmentSettings> { city, winter });

            var lamps = Go("LampPostGenerator", null).AddComponent<LampPostGenerator>();
            // The generator starts with the city theme's lamp post template.
            lamps.lamppost = city.lamppost;
            // The billboard template is a root object named "FriendBillboard"; WorldLine counts
            // active root objects whose names start with that.
            var billboard = Go("FriendBillboard", null, typeof(MeshFilter), typeof(MeshRenderer));
            var avatar = Go("Avatar_plane", billboard.transform, typeof(MeshFilter), typeof(MeshRenderer));
            avatar.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            Engine.MarkPrefab(billboard);
            Set(lamps, "prefabFriendBillboard", billboard.transform);
            Set(lamps, "distanceToCenter", 8.5f);
            Set(lamps, "distanceBetween", 25f);
            // Posts spawn 200 units away, inside the 250-unit fog end set above.
            Set(lamps, "distanceToSpawn", 200f);
            Set(lamps, "distanceToKill", 20f);

            var snow = Go("ParticleUIlayer", null).AddComponent<ParticleUIlayerController>();
            var particles = Go("Snow", snow.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // Particles live 2 seconds normally and 0.5 seconds once the system is being disabled.
            particles.startLifetime = 2f;
            // The Snow object and its camera start off, so WorldLine reports snow as "off" until
            // the layer turns them on.
            particles.gameObject.SetActive(false);
            var snowCamera = Go("SnowCamera", snow.transform, typeof(Camera)).GetComponent<Camera>();
            snowCamera.enabled = false;
            Set(snow, "_particleSystem", particles);
            Set(snow, "_camera", snowCamera);
            Set(snow, "_particleLifeTimeOnParticleSystemDisabling", 0.5f);
            // The screens exist once the screen prefabs are built, just before the widgets.
            WidgetSetup.Add(root => {
                foreach (var screen in Resources.FindObjectsOfTypeAll<IScreen>()) {
                    // Get returns the controller's own lists, so Add fills them in place. A screen
                    // named in both arrays goes into both lists.
                    if (System.Array.IndexOf(SnowScreens, screen.name) >= 0) ((List<IScreen>)Get(snow, "_screensWithEnvPartcles")).Add(screen);
                    if (System.Array.IndexOf(SnowCameraScreens, screen.name) >= 0) ((List<IScreen>)Get(snow, "_screensWithParticlesCamera")).Add(screen);
                }
            });

            // View.Render calls this on each render and skips the line when it returns null.
            View.AreaLines.Add(WorldLine);
        }

        private static Light DirectionalLight(string name, Transform parent) {
            var light = Go(name, parent).AddComponent<Light>();
            light.type = LightType.Directional;
            return light;
        }

        /// <summary>
        /// Each call makes a new settings asset plus two templates named with the prefix, such as
        /// "Background_winter" and "LampPost_winter". Multiplying a Color scales alpha too: city
        /// fog (0.55, 0.65, 0.8, 0.8) × 0.9 gives a vertical fog of (0.495, 0.585, 0.72, 0.72).
        /// </summary>
        private static EnvironmentSettings Theme(string prefix, Color fog, EnvironmentParticlesType particles, Texture2D roadTexture) {
            var theme = ScriptableObject.CreateInstance<EnvironmentSettings>();
            theme.name = prefix;
            theme.prefix = prefix;
            theme.fogEnabled = true;
            theme.fogColor = fog;
            theme.verticalFogColor = fog * 0.9f;
            theme.ambient = new Color(0.3f, 0.3f, 0.35f);
            theme.lightSource1_rotation = Quaternion.Euler(50f, -30f, 0f);
            theme.lightSource1_color = Color.white;
            theme.lightSource1_intensity = 1f;
            theme.lightSource2_rotation = Quaternion.Euler(30f, 150f, 0f);
            theme.lightSource2_color = fog;
            theme.lightSource2_intensity = 0.4f;
            theme.shadowLightSource_rotation = Quaternion.Euler(60f, 20f, 0f);
            theme.shadowColor = new Color(0f, 0f, 0f, 0.5f);
            // The landscape colours darken in steps of 0.8, 0.6 and 0.4; winter fog red 0.9
            // becomes 0.72, 0.54 and 0.36.
            theme.landscapeColor0 = fog * 0.8f;
            theme.landscapeColor1 = fog * 0.6f;
            theme.landscapeColor2 = fog * 0.4f;
            theme.roadTexture = roadTexture;
            theme.environmentParticlesType = particles;
            var background = Go("Background_" + prefix, null, typeof(MeshFilter), typeof(MeshRenderer));
            Engine.MarkPrefab(background);
            theme.backgroundPrefab = background;
            // A lamp post: the lamp, its light flare, and the shadow it casts.
            var lamp = Go("LampPost_" + prefix, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(ShadowCaster));
            var flare = Go("Flare", lamp.transform).AddComponent<SelsarioFlare>();
            // The flare sits 6 units up and 1.5 units toward -x from the post's origin.
            flare.transform.localPosition = new Vector3(-1.5f, 6f, 0f);
            flare.color = new Color(1f, 0.9f, 0.6f);
            Engine.MarkPrefab(lamp);
            theme.lamppost = lamp.transform;
            return theme;
        }

        // A block beside the road, reaching outward (to -x) from the tile's edge; the right side
        // shows its mirror.
        private static Mesh Block(float width, float height, float depth) {
            var vertices = new Vector3[8];
            var uv = new Vector2[8];
            for (int i = 0; i < 8; i++) {
                // Bits of i pick each corner: bit 0 sets x to -width, bit 1 sets y to height, and
                // bit 2 sets z to depth. For example, i = 5 (binary 101) gives (-width, 0, depth).
                // The UV takes bits 0 and 1, so i = 3 maps to (1, 1).
                vertices[i] = new Vector3((i & 1) != 0 ? -width : 0f, (i & 2) != 0 ? height : 0f, (i & 4) != 0 ? depth : 0f);
                uv[i] = new Vector2(i & 1, (i >> 1) & 1);
            }
            var mesh = new Mesh { vertices = vertices, uv = uv };
            // Vertices must be assigned before triangles, because Unity rejects indices beyond the
            // vertex count. The 36 indices form 12 triangles, two per face of the box, and the 8
            // corners are shared by all the faces.
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            return mesh;
        }

        // A scenery tile kept as the codecs' compact bytes, as the tile asset would hold them.
        private static StaticSceneTile Tile(string name, Mesh mesh, float length, StaticSceneTile.Priority priority, Material material) {
            var tile = ScriptableObject.CreateInstance<StaticSceneTile>();
            tile.name = name;
            // Bounds come first because Encode quantizes positions relative to them into the
            // 48-bit format.
            tile._bounds = PositionCodec.ComputeBoundingVolume(mesh);
            tile._vertices = PositionCodec.Encode(mesh, tile._bounds, PositionCodec.Format.Compressed_48bit);
            tile._uv0 = TexcoordCodec.Encode(mesh, 0);
            tile._indices = IndexCodec.Encode(mesh);
            tile._length = length;
            // Width comes from the mesh's x extent, e.g. 6 for Block(6, 8, 10), while the length
            // is passed in separately.
            tile._width = mesh.bounds.size.x;
            Set(tile, "_materials", new[] { material });
            Set(tile, "_priority", priority);
            return tile;
        }

        // The theme, its fog, and what stands around the car: scenery tiles shown, lamp posts and
        // billboards standing, and whether snow falls.
        private static string WorldLine() {
            var environment = EnvironmentManager.instance;
            var theme = environment != null ? environment.currentSettings : null;
            // Null when there is no manager or no current theme, so the line is left out.
            if (theme == null) return null;
            int tiles = 0, posts = 0, billboards = 0;
            // This counts enabled renderers on active children, not tiles, so a tile with several
            // renderers counts more than once.
            foreach (var renderer in StaticSceneGenerator.instance.GetComponentsInChildren<MeshRenderer>()) {
                if (renderer.enabled) tiles++;
            }
            foreach (var go in Engine.LiveObjects()) {
                // Only active root objects are counted. "LampPost_" matches the posts of both
                // themes.
                if (!go.activeInHierarchy || go.transform.parent != null) continue;
                if (go.name.StartsWith("LampPost_")) posts++;
                else if (go.name.StartsWith("FriendBillboard")) billboards++;
            }
            var fog = LocationRenderSettings.instance.fogColor;
            // Snow counts as falling only while the Snow object itself is active and its system is
            // playing. Fog channels print with two decimals, e.g. 0.55.
            var snow = (ParticleSystem)Get(Object.FindObjectOfType<ParticleUIlayerController>(), "_particleSystem");
            return string.Format("world: theme {0} | fog {1:F2} {2:F2} {3:F2} | scenery tiles {4} | lamp posts {5} | billboards {6} | snow {7}",
                theme.name, fog.r, fog.g, fog.b, tiles, posts, billboards, snow.gameObject.activeSelf && snow.isPlaying ? "falling" : "off");
        }
    }
}
