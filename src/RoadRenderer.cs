/*
 * Draws the visible stretch of road as one strip mesh and builds a second strip that all the
 * lane-effect renderers share. Both meshes take their row count, row spacing and UV step from
 * GetTesselationInfo, which works them out from the texture's aspect ratio, the tile width and the
 * visible distances. They are rebuilt on Reset, when the texture size changes and, in the editor,
 * every frame. Each LateUpdate snaps the road to a whole tile behind the camera, publishes the
 * global CurveConst vector and passes the road mesh to ShadowReceiver.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadRenderer : SingletonMonoBehaviour<RoadRenderer>
{
    /// <summary>
    /// Describes the strip that both meshes share: subDivCount rows that start at zBase, each zStep
    /// long and spanning xLeft..xRight, with V rising by vStep per row.
    /// </summary>
    public struct TesselationInfo
    {
        public int subDivCount;
        public float zBase;
        public float zStep;
        public float xLeft;
        public float xRight;
        public float vStep;
    }

    [SerializeField]
    Texture2D _roadTexture;

    public Texture2D roadTexture
    {
        get { return _roadTexture; }
        set
        {
            if (value != _roadTexture)
            {
                // Reading the old texture's size requires a texture to be assigned already; only a
                // size change rebuilds the meshes.
                bool textureChanged = value.width != _roadTexture.width || value.height != _roadTexture.height;
                _roadTexture = value;

                if (textureChanged)
                {
                    ValidateRoadMesh();
                    ValidateRoadLaneEffectMesh();
                }
                if (_roadMaterial != null)
                    _roadMaterial.mainTexture = _roadTexture;
            }
        }
    }

    [SerializeField]
    Material roadMaterial;

    Material _roadMaterial;
    Mesh _roadMesh;

    MeshFilter _meshFilter;
    MeshRenderer _meshRenderer;

    [SerializeField]
    float visibleDistanceFront = 100f;

    [SerializeField]
    float visibleDistanceBack = 10f;

    [SerializeField, Range(-0.001f, 0.001f)]
    float curveFactor = 0.001f;

    [SerializeField]
    float tileWidth;

    float _tileHeight;

    public float tileHeight { get { return _tileHeight; } }

    [SerializeField]
    int subDivCount = 100;

    void Awake()
    {
        // The material is copied so that setting its texture leaves the shared asset unchanged;
        // DontSave keeps the copy out of saved scene data.
        _roadMaterial = Instantiate(roadMaterial);
        _roadMaterial.mainTexture = _roadTexture;
        _roadMaterial.hideFlags = HideFlags.DontSave;

        _meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
        _meshRenderer = gameObject.GetOrAddComponent<MeshRenderer>();

        // init lane effects objects
        // NOTE outside of Reset due to Reset not called on Cache Server
        if (Application.isPlaying)
        {
            // One lane-effect renderer is created per lane, only in play mode, and the lane
            // methods index this array directly.
            _roadLaneEffectRenderers = new RoadLaneEffectRenderer[Road.LaneCount];

            for (int i = 0; i < Road.LaneCount; i++)
            {
                GameObject laneObject = new GameObject("RoadLaneEffectRenderer" + i);
                laneObject.transform.parent = transform;
                _roadLaneEffectRenderers[i] = laneObject.AddComponent<RoadLaneEffectRenderer>();
            }
        }
    }

    /// <summary>
    /// Only destroys the material copy and the meshes in play mode; in the editor the DontSave flag
    /// keeps them from being written out.
    /// </summary>
    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            DestroyImmediate(_roadMaterial);
            if (_roadMesh != null)
                DestroyImmediate(_roadMesh);
            if (_roadLaneEffectMesh != null)
                DestroyImmediate(_roadLaneEffectMesh);
        }
    }

    /// <summary>
    /// Rebuilds both meshes. Lanes are deactivated only in play mode because the renderer array
    /// exists only then.
    /// </summary>
    public void Reset()
    {
        ValidateRoadMesh();
        ValidateRoadLaneEffectMesh();

        // reset lanes
        if (Application.isPlaying)
            DeactivateAllLaneEffects();
    }

    /// <summary>
    /// laneIndex must be in 0..Road.LaneCount-1 because it indexes the array with no clamping.
    /// </summary>
    public void ActivateLaneEffect(int laneIndex, RoadLaneEffect effect)
    {
        _roadLaneEffectRenderers[laneIndex].Activate(laneIndex, effect);
    }

    public void DeactivateLaneEffect(int laneIndex)
    {
        _roadLaneEffectRenderers[laneIndex].Deactivate();
    }

    public void DeactivateAllLaneEffects()
    {
        for (int i = 0; i < Road.LaneCount; i++)
            _roadLaneEffectRenderers[i].Deactivate();
    }

    void LateUpdate()
    {
        // With no main camera the whole frame is skipped, including the rebuild done in the
        // editor.
        if (Camera.main == null)
            return;

        // reset mesh
        if (!Application.isPlaying)
        {
            ValidateRoadMesh();
            ValidateRoadLaneEffectMesh();   
        }

        // set curve
        if (GamePlay.playerCar != null)
            Shader.SetGlobalVector("CurveConst", new Vector4(GamePlay.playerCar.transform.position.z, curveFactor, 0, 0));
        else
            Shader.SetGlobalVector("CurveConst", new Vector4(0, curveFactor, 0, 0));

        Vector3 cameraPosition = Camera.main.transform.position;
        // The road snaps down to a whole tile, e.g. a tile height of 4 and a camera z of 10.5 give
        // 8, so the texture, which repeats once per tile, stays aligned in world space.
        transform.position = new Vector3(0, 0, Mathf.Floor(cameraPosition.z / _tileHeight) * _tileHeight);

        if (ShadowReceiver.instance != null)
            ShadowReceiver.instance.RenderShadowReceiver(_roadMesh, transform.localToWorldMatrix);
    }

    public TesselationInfo GetTesselationInfo()
    {
        // The tile height keeps the texture's aspect ratio, e.g. a width of 8 with a 512x1024
        // texture gives 16; this also sets the tileHeight that LateUpdate uses.
        _tileHeight = tileWidth * _roadTexture.height / _roadTexture.width;

        float distance = visibleDistanceFront + visibleDistanceBack;
        // The rows cover a whole number of tiles, e.g. distances of 100 + 10 with tile 16 give
        // ceil(6.875) = 7, so with 100 subdivisions zStep is 1.12 and vStep is 0.07.
        int visibleTilesCount = Mathf.CeilToInt(distance / _tileHeight);

        TesselationInfo info;
        info.vStep = ((float)visibleTilesCount) / subDivCount;
        info.subDivCount = subDivCount;
        info.zBase = -visibleDistanceBack;
        info.zStep = _tileHeight * visibleTilesCount / subDivCount;
        info.xLeft = -tileWidth * 0.5f;
        info.xRight = tileWidth * 0.5f;

        return info;
    }

    /// <summary>
    /// The previous mesh is destroyed first, so rebuilding every frame in the editor does not pile
    /// up meshes.
    /// </summary>
    void ValidateRoadMesh()
    {
        if (_roadMesh != null)
            DestroyImmediate(_roadMesh);

        _roadMesh = new Mesh();
        _roadMesh.name = "road.segment";
        _roadMesh.hideFlags = HideFlags.DontSave;

        // subDivCount rows need subDivCount+1 edges of two vertices each, and each row uses two
        // triangles, which take six indices.
        var vertices = new Vector3[(subDivCount + 1)*2];
        var uvs = new Vector2[(subDivCount + 1)*2];
        var triangles = new int[6*subDivCount];

        TesselationInfo info = GetTesselationInfo();

        for (int i = 0; i < info.subDivCount + 1; i++)
        {
            vertices[i*2] = new Vector3(-tileWidth*0.5f, 0f, info.zBase + i*info.zStep);
            vertices[i*2 + 1] = new Vector3(tileWidth*0.5f, 0f, info.zBase + i*info.zStep);

            uvs[i*2] = new Vector2(0f, i*info.vStep);
            uvs[i*2 + 1] = new Vector2(1f, i*info.vStep);
        }

        for (int i = 0; i < info.subDivCount; i++)
        {
            // Row i joins near vertices 2i and 2i+1 to far vertices 2i+2 and 2i+3, e.g. row 0
            // gives (0,2,1) and (1,2,3).
            triangles[i*6] = i*2;
            triangles[i*6 + 1] = i*2 + 2;
            triangles[i*6 + 2] = i*2 + 1;

            triangles[i*6 + 3] = i*2 + 1;
            triangles[i*6 + 4] = i*2 + 2;
            triangles[i*6 + 5] = i*2 + 3;
        }

        _roadMesh.vertices = vertices;
        _roadMesh.uv = uvs;
        _roadMesh.triangles = triangles;

        // Passing true frees the CPU-side copy, so the mesh cannot be read back; each change
        // builds a new mesh instead.
        _roadMesh.UploadMeshData(true);
        
        _meshFilter.sharedMesh = _roadMesh;
        _meshRenderer.sharedMaterial = _roadMaterial;
    }

    Mesh _roadLaneEffectMesh;
    RoadLaneEffectRenderer[] _roadLaneEffectRenderers;

    void ValidateRoadLaneEffectMesh()
    {
        if (_roadLaneEffectMesh != null)
            DestroyImmediate(_roadLaneEffectMesh);

        _roadLaneEffectMesh = new Mesh();
        _roadLaneEffectMesh.name = "road.lane.effect";
        _roadLaneEffectMesh.hideFlags = HideFlags.DontSave;

        var vertices = new Vector3[(subDivCount + 1) * 2];
        var triangles = new int[6 * subDivCount];

        TesselationInfo info = GetTesselationInfo();
        
        // Unlike the road mesh, x runs from 0 to 1 so that every lane can share this mesh, and y
        // runs from 0 to 1 from the first row to the last; the mesh has no UVs.
        float vStep = 1.0f/info.subDivCount;
        for (int i = 0; i < info.subDivCount + 1; i++)
        {
            vertices[i * 2] = new Vector3(0f, i * vStep, info.zBase + i * info.zStep);
            vertices[i * 2 + 1] = new Vector3(1f, i * vStep, info.zBase + i * info.zStep);
        }

        for (int i = 0; i < info.subDivCount; i++)
        {
            triangles[i * 6] = i * 2;
            triangles[i * 6 + 1] = i * 2 + 2;
            triangles[i * 6 + 2] = i * 2 + 1;

            triangles[i * 6 + 3] = i * 2 + 1;
            triangles[i * 6 + 4] = i * 2 + 2;
            triangles[i * 6 + 5] = i * 2 + 3;
        }

        _roadLaneEffectMesh.vertices = vertices;
        _roadLaneEffectMesh.triangles = triangles;

        _roadLaneEffectMesh.UploadMeshData(true);

        // The array is null in edit mode, so only the mesh itself is rebuilt there.
        if (_roadLaneEffectRenderers != null)
        {
            for (int i = 0; i < _roadLaneEffectRenderers.Length; i++)
            {
                _roadLaneEffectRenderers[i].UpdateMesh(_roadLaneEffectMesh);
            }
        }
    }
}
