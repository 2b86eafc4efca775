/*
 * Holds one scenery tile as packed bytes for positions, UVs and indices, along with bounds,
 * materials, length and spawn priority. Warmup decodes the bytes into a left mesh and an
 * x-mirrored right mesh. Both meshes are null until then, since neither is serialized.
 */
using UnityEngine;

public class StaticSceneTile : ScriptableObject
{
    public enum Priority
    {
        High,
        Normal,
        Low,
        VeryLow,
        /// <summary>
        /// Not a real priority: the random picker loops over the values below it.
        /// </summary>
        Last
    }

    [HideInInspector, SerializeField]
    private Material[] _materials;

    [HideInInspector, SerializeField]
    public float _length;

    [SerializeField, HideInInspector]
    public float _width;

    public Bounds _bounds;

    private Mesh _leftMesh;
    private Mesh _rightMesh;

    [SerializeField]
    private Priority _priority = Priority.Normal;

    public byte[] _vertices = new byte[0];
    public byte[] _indices = new byte[0];
    public byte[] _uv0 = new byte[0];


    public Mesh leftMesh { get { return _leftMesh; } }
    public Mesh rightMesh { get { return _rightMesh; } }
    public Material[] materials { get { return _materials; }}
    public float length { get { return _length; } }
    public float width { get { return _width; } }
    public Priority priority { get { return _priority; } }

    public void Warmup() {
        _leftMesh = new Mesh();
        _leftMesh.name = name + "_left";
        _leftMesh.hideFlags = HideFlags.HideAndDontSave;

        _rightMesh = new Mesh();
        _rightMesh.name = name + "_right";
        _rightMesh.hideFlags = HideFlags.HideAndDontSave;

        Vector3[] leftVertices = PositionCodec.Decode(_vertices, _bounds);
        Vector3[] rightVertices = new Vector3[leftVertices.Length];

        for (int i = 0; i < leftVertices.Length; ++i) {
            // Mirroring negates x only.
            rightVertices[i].x = -leftVertices[i].x;
            rightVertices[i].y = leftVertices[i].y;
            rightVertices[i].z = leftVertices[i].z;
        }

        _leftMesh.vertices = leftVertices;
        _rightMesh.vertices = rightVertices;

        var decodedUv = TexcoordCodec.Decode(_leftMesh, _uv0);

        _leftMesh.uv = decodedUv;
        _rightMesh.uv = decodedUv;

        // The triangle lists this writes into the left mesh are read back below to build the
        // mirror.
        IndexCodec.Decode(_leftMesh, _indices);

        _rightMesh.subMeshCount = _leftMesh.subMeshCount;
        for (int i = 0; i < _leftMesh.subMeshCount; ++i) {
            int[] triangles = _leftMesh.GetTriangles(i);
            // Negating x flips the winding, so the second and third index of each triangle are
            // swapped to keep faces pointing the same way.
            for (int j = 0; j < triangles.Length; j += 3) {
                var tmpIndexA = triangles[j + 1];
                triangles[j + 1] = triangles[j + 2];
                triangles[j + 2] = tmpIndexA;
            }
            _rightMesh.SetTriangles(triangles, i);
        }

        // Passing true drops the CPU-side copy, so the triangles had to be read before this and
        // the meshes can't be read afterwards.
        _leftMesh.UploadMeshData(true);
        _rightMesh.UploadMeshData(true);

        MakeAlwaysVisible(_leftMesh);
        MakeAlwaysVisible(_rightMesh);
    }

    private void MakeAlwaysVisible(Mesh mesh) {
        if (mesh != null) {
            // A 10000-unit cube around the origin keeps the tile from being frustum-culled.
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(10000, 10000, 10000));
        }
    }
}
