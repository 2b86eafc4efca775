/*
 * Streams scenery tiles along both sides of the road. Each side keeps its placed segments in
 * increasing z, plus a running zOffset where its next tile begins. Every LateUpdate, Process
 * returns segments the camera has passed by more than killDistance to a pool of renderers made in
 * Awake. It then appends random tiles from the library until the side reaches spawnDistance past
 * the camera. Reset sends every segment back to the pool and starts both sides again at z 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticSceneGenerator : SingletonMonoBehaviour<StaticSceneGenerator>
{
    [SerializeField]
    private StaticSceneTileLibrary tileLibrary;

    [SerializeField]
    private float xOffset = 10.0f;

    [SerializeField]
    private float spawnDistance = 500.0f;

    [SerializeField]
    private float killDistance = 10.0f;

    [SerializeField]
    private int renderersCount = 200;

    private class Side
    {
        public float zOffset;
        /// <summary>
        /// Kept in the order tiles were appended, which is increasing z.
        /// </summary>
        public List<Segment> segments = new List<Segment>();
    }

    private struct Segment
    {
        public StaticSceneTile tileData;
        /// <summary>
        /// A struct copy, but its GameObject and components are shared references, so changing them
        /// through any copy changes the pooled object.
        /// </summary>
        public SegmentRenderer renderer;
        public float zOffset;
    }

    private struct SegmentRenderer
    {
        public MeshFilter meshFilter;
        public MeshRenderer meshRenderer;
        public GameObject gameObject;
    }

    private List<SegmentRenderer> inactiveRenderers = new List<SegmentRenderer>();

    private Side[] _sides = new Side[] {new Side(), new Side()};
    private Side leftSide {
        get { return _sides[0]; }
    }

    private Side rightSide {
        get { return _sides[1]; }
    }

    /// <summary>
    /// Affects only tiles chosen afterwards; segments already placed stay.
    /// </summary>
    public void SetSegmentFilter(string prefix) {
        tileLibrary.SetSegmentFilter(prefix);
    }

    public void Reset() {
        foreach (Side side in _sides) {
            // Fade out rendering and return renderers to inactive pool
            foreach (Segment segment in side.segments) {
                segment.renderer.meshRenderer.enabled = false;
                inactiveRenderers.Add(segment.renderer);
            }
            side.segments.Clear();
            // Both sides restart at z 0, and Process refills them at once.
            side.zOffset = 0.0f;
        }
        Process();
    }

    void Awake() {
        int i;
        for (i = 0; i < renderersCount; ++i) {
            SegmentRenderer pooled;
            pooled.gameObject = new GameObject();
            pooled.gameObject.name = "StaticSceneSegment";
            pooled.meshFilter = pooled.gameObject.AddComponent<MeshFilter>();
            pooled.meshRenderer = pooled.gameObject.AddComponent<MeshRenderer>();
            pooled.meshRenderer.enabled = false;
            pooled.gameObject.transform.parent = transform;
            inactiveRenderers.Add(pooled);
        }
        // Tile meshes are decoded only in play mode.
        if (tileLibrary != null && Application.isPlaying) {
            tileLibrary.Warmup();
        }
    }

    private void Start() {
        Reset();
    }

    void LateUpdate() {
        Process();
    }

    private void Process() {
        if (Camera.main == null)
            return;

        // Only the camera's z is used; its x and y are ignored.
        float distanceToGo = Camera.main.transform.position.z;

        for (int i = 0; i < _sides.Length; ++i) {
            Side side = _sides[i];
            bool left = (i == 0);

            // Disable and return far off renderers till dies into inactive pool.
            for (int j = 0; j < side.segments.Count;) {
                // Removes only from the front and stops at the first segment still in range.
                // Example: a tile at z 100 with length 20 ends at 120 and, with killDistance 10,
                // is removed once the camera passes z 130.
                if (distanceToGo - killDistance > side.segments[j].zOffset + side.segments[j].tileData.length) {
                    var segment = side.segments[j];
                    segment.renderer.meshRenderer.enabled = false;
                    inactiveRenderers.Add(side.segments[j].renderer);
                    side.segments.RemoveAt(j);
                } else {
                    break;
                }
            }

            // Generate new tiles it needed.
            while (side.zOffset < distanceToGo + spawnDistance) {
                // Take first available renderer
                var renderer = inactiveRenderers[0];
                // The first pooled renderer was just taken; with an empty pool that indexing
                // throws, so renderersCount has to cover every segment in range on both sides.
                inactiveRenderers.RemoveAt(0);
                var random = GetRandomTile();

                // Config tile data
                Segment segment;
                segment.zOffset = side.zOffset;
                segment.tileData = random;
                segment.renderer = renderer;
                side.segments.Add(segment);

                // Setup renderers
                renderer.gameObject.transform.position = left ?
                    new Vector3(-xOffset, 0, side.zOffset) :
                    new Vector3(xOffset, 0, side.zOffset);
                // Left tiles sit at -xOffset with the left mesh; right tiles sit at +xOffset with
                // the mirrored right mesh.
                renderer.meshFilter.sharedMesh = left ? random.leftMesh : random.rightMesh;
                renderer.meshRenderer.sharedMaterials = random.materials;
                renderer.meshRenderer.enabled = true;

                // Increment offset for next tile.
                side.zOffset += random.length;
            }
        }
    }

    private StaticSceneTile GetRandomTile() {
        return StaticSceneTileRandom.GetRandomTile(tileLibrary.tiles);
    }
}
