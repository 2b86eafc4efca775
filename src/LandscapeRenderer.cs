/*
 * Draws the flat ground beside the road as one mesh of six strips, three stacked outward from each
 * road edge, sized from RoadRenderer's tessellation. The mesh is built in Start. Each LateUpdate
 * moves the object along z in steps of the road tile height to follow the main camera, then passes
 * the mesh to ShadowReceiver when one exists. In edit mode the mesh and colors are rebuilt every
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LandscapeRenderer : SingletonMonoBehaviour<LandscapeRenderer>
{
    public Color color0, color1, color2;

    [SerializeField]
    private Material material;
    private Material _material;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private Mesh _mesh;

    [SerializeField]
    private float stripeWidth = 5.0f;

    [SerializeField]
    private int horzStripePeriod = 9;

    [SerializeField, Range(0.0f, 1.0f)]
    private float horzStripeContrast = 0.1f;

    private void Awake() {
        _meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
        _meshRenderer = gameObject.GetOrAddComponent<MeshRenderer>();
        // Color changes go to this private copy, not to the shared material asset.
        _material = Object.Instantiate(material);
        _material.hideFlags = HideFlags.DontSave;
    }

    /// <summary>
    /// Only destroys the material copy and the mesh in play mode; in the editor the DontSave flag
    /// keeps them from being written out.
    /// </summary>
    void OnDestroy() {
        if (Application.isPlaying) {
            Object.DestroyImmediate(_material);
            if (_mesh != null) {
                Object.DestroyImmediate(_mesh);
            }
        }
    }

    private void Start() {
        ValidateMesh();
    }

    public void Reset() {
        // Color slots are filled in mirrored order, 2,1,0 then 0,1,2, and FillStripe writes each
        // stripe's index into its v coordinate.
        _material.SetColor("_Color0", color2);
        _material.SetColor("_Color1", color1);
        _material.SetColor("_Color2", color0);

        _material.SetColor("_Color3", color0);
        _material.SetColor("_Color4", color1);
        _material.SetColor("_Color5", color2);
    }

    void LateUpdate()
    {
        if (Camera.main == null) {
            // Not much to do frankly.
            return;
        }

        if (!Application.isPlaying) {
            ValidateMesh();
            Reset();
        }

        Vector3 cameraPos = Camera.main.transform.position;
        // Snapping example: tileHeight 10 and camera z 37 place the mesh at z 30; x and y stay 0.
        float tileHeight = SingletonMonoBehaviour<RoadRenderer>.instance.tileHeight;

        // Snap to grid.
        transform.position = new Vector3(
            0,
            0,
            Mathf.Floor(cameraPos.z / tileHeight) * tileHeight);

        // Only render receiver when shadow shader available.
        if (SingletonMonoBehaviour<ShadowReceiver>.instance != null) {
            SingletonMonoBehaviour<ShadowReceiver>.instance.RenderShadowReceiver(
                _mesh, transform.localToWorldMatrix);
        }
    }


    private void ValidateMesh() {
        // Each call builds a fresh mesh, so the previous one is destroyed first.
        if (_mesh != null) {
            Object.DestroyImmediate(_mesh);
        }

        _mesh = new Mesh();
        _mesh.name = "landscape";
        _mesh.hideFlags = HideFlags.DontSave;

        RoadRenderer.TesselationInfo info = SingletonMonoBehaviour<RoadRenderer>.instance.GetTesselationInfo();
        int subdivs = info.subDivCount;

        // Each stripe has subdivs+1 rows of two vertices and subdivs quads of six indices; with 4
        // subdivisions the mesh holds 60 vertices and 144 indices.
        Vector3[] vertices = new Vector3[12 * (subdivs + 1)];
        Vector2[] texcoord = new Vector2[12 * (subdivs + 1)];
        int[] triangles = new int[6 * 6 * subdivs];

        // The outer strips reach 1000 units out; strips 2 and 3 border xLeft and xRight, and the
        // road between them gets no geometry.
        FillStripe(ref info, 0, info.xLeft - 1000.0f, info.xLeft - stripeWidth * 2.0f, vertices, texcoord, triangles);
        FillStripe(ref info, 1, info.xLeft - stripeWidth * 2.0f, info.xLeft - stripeWidth, vertices, texcoord, triangles);
        FillStripe(ref info, 2, info.xLeft - stripeWidth, info.xLeft, vertices, texcoord, triangles);
        FillStripe(ref info, 3, info.xRight, info.xRight + stripeWidth, vertices, texcoord, triangles);
        FillStripe(ref info, 4, info.xRight + stripeWidth, info.xRight + stripeWidth * 2.0f, vertices, texcoord, triangles);
        FillStripe(ref info, 5, info.xRight + stripeWidth * 2.0f, info.xRight + 1000.0f, vertices, texcoord, triangles);

        _mesh.vertices = vertices;
        _mesh.uv = texcoord;
        _mesh.triangles = triangles;

        _meshFilter.sharedMesh = _mesh;
        _meshRenderer.sharedMaterial = _material;
    }

    void FillStripe(ref RoadRenderer.TesselationInfo info, int stripeIndex, float xLeft, float xRight,
                    Vector3[] vertices, Vector2[] texcoord, int[] triangles) {
        // Stripe k starts at vertex 2*(subdivs+1)*k and index 6*subdivs*k, so the six stripes
        // never overlap in the shared arrays.
        int vertexBase = (info.subDivCount + 1) * 2 * stripeIndex;
        int indexBase = info.subDivCount * 6 * stripeIndex;

        float blackContrast = 1.0f - horzStripeContrast;
        float whiteContrast = 1.0f;
        // Rows whose index modulo the period is below half get the darker u. With period 9 and
        // contrast 0.1, half is 4, so rows 0-3 get 0.9 and rows 4-8 get 1.0.
        int half = horzStripePeriod / 2;

        float texcoordOffset = (float)stripeIndex;

        for (int i = 0; i <= info.subDivCount; ++i) {
            var index = vertexBase + i * 2;

            // Rows run along z from zBase in zStep steps, all at height 0.
            vertices[index + 0] = new Vector3(xLeft,  0.0f, info.zBase + i * info.zStep);
            vertices[index + 1] = new Vector3(xRight, 0.0f, info.zBase + i * info.zStep);

            float texU = (i % horzStripePeriod < half) ? blackContrast : whiteContrast;
            texcoord[index + 0] = new Vector2(texU, texcoordOffset);
            texcoord[index + 1] = new Vector2(texU, texcoordOffset);
        }

        for (int i = 0; i < info.subDivCount; ++i) {
            var index = indexBase + i * 6;
            var v = vertexBase + i * 2;

            // Two triangles per quad join row i's pair to row i+1's pair: (0,2,1) and (1,2,3)
            // relative to v.
            triangles[index + 0] = v + 0;
            triangles[index + 1] = v + 2;
            triangles[index + 2] = v + 1;

            triangles[index + 3] = v + 1;
            triangles[index + 4] = v + 2;
            triangles[index + 5] = v + 3;
        }
    }
}
