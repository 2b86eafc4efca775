/*
 * Draws every registered flare as a camera-facing quad in one batched mesh, for a single
 * associated camera. Flares are kept in a static list that all batches share. OnEnable builds the
 * material, a fixed index buffer, the scratch vertex arrays and three meshes, then subscribes to
 * Camera.onPreCull. Just before that camera culls, each flare is placed in view space, faded by
 * its optional angle and distance fall-off, and written into the scratch arrays up to the visible
 * limit. The result is drawn through the next mesh in rotation, and OnDisable unsubscribes and
 * destroys the meshes and the material.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SelsarioFlareBatch : MonoBehaviour
{
    [SerializeField]
    private Camera _associatedCamera;
    [SerializeField]
    private Shader _customShader;
    [SerializeField]
    private Texture2D _texture;
    /// <summary>
    /// Sizes every scratch array and mesh when OnEnable runs; flares beyond this count in a frame
    /// are not drawn.
    /// </summary>
    [SerializeField]
    private int _maxVisibleFlareCount = 256;

    private static Vector3 DummyPosition = Vector3.zero;
    /// <summary>
    /// Because the list is static, every batch reads the same flares. AddFlare does not check for
    /// duplicates, so a flare added twice is drawn twice, and RemoveFlare takes out one occurrence
    /// at a time.
    /// </summary>
    private static List<SelsarioFlare> _flaresList = new List<SelsarioFlare>();

    private Vector3[] _scratchPositions;
    private Vector2[] _scratchTexcoords;
    private Color32[] _scratchColors;
    private Material _material;
    private int _meshIndex;
    private Mesh[] _meshes = new Mesh[3];

    public static void AddFlare(SelsarioFlare flare)
    {
        _flaresList.Add(flare);
    }

    public static void RemoveFlare(SelsarioFlare flare)
    {
        _flaresList.Remove(flare);
    }

    public void OnEnable()
    {
        if (_customShader != null)
            _material = new Material(_customShader);
        else
            _material = new Material(Shader.Find("Selsario/Flare"));
		_material.SetTexture("_MainTex", _texture);

        // Six indices per flare: quad i uses vertices 4i to 4i+3 as triangles (0,1,2) and (0,2,3),
        // so i = 2 gives 8,9,10,8,10,11.
        var indices = new int [_maxVisibleFlareCount*6];
        
        _scratchPositions = new Vector3[_maxVisibleFlareCount*4];
        _scratchTexcoords = new Vector2[_maxVisibleFlareCount*4];
        _scratchColors = new Color32[_maxVisibleFlareCount*4];
        
        for(var i=0; i<_maxVisibleFlareCount; ++i)
        {
            indices[i * 6  ] = i * 4;
            indices[i * 6+1] = i * 4 + 1;
            indices[i * 6+2] = i * 4 + 2;
            indices[i * 6+3] = i * 4;
            indices[i * 6+4] = i * 4 + 2;
            indices[i * 6+5] = i * 4 + 3;
            
            _scratchPositions[i * 4  ] = DummyPosition;
            _scratchPositions[i * 4+1] = DummyPosition;
            _scratchPositions[i * 4+2] = DummyPosition;
            _scratchPositions[i * 4+3] = DummyPosition;

            // Corner texture coordinates are set once here and are never rewritten per frame.
            _scratchTexcoords[i * 4  ] = new Vector2(0, 0);
            _scratchTexcoords[i * 4+1] = new Vector2(1, 0);
            _scratchTexcoords[i * 4+2] = new Vector2(1, 1);
            _scratchTexcoords[i * 4+3] = new Vector2(0, 1);

            _scratchColors[i * 4  ] = Color.black;
            _scratchColors[i * 4+1] = Color.black;
            _scratchColors[i * 4+2] = Color.black;
            _scratchColors[i * 4+3] = Color.black;
        }
        
        for (var i=0; i<_meshes.Length; ++i)
        {
            _meshes[i] = new Mesh();
            _meshes[i].name = "SelsarioFlareBatch"+i;
            _meshes[i].vertices = _scratchPositions;
            _meshes[i].uv = _scratchTexcoords;
            _meshes[i].colors32 = _scratchColors;
            _meshes[i].triangles = indices;
            // Bounds a million units wide around the origin keep Unity's bounds-based culling from
            // dropping the mesh.
            _meshes[i].bounds = new Bounds(Vector3.zero, Vector3.one * 1000000.0f);
        }

        Camera.onPreCull += OnCameraPreCull;
        
    }

    public void OnDisable()
    {
        // Unsubscribing comes first, so no later pre-cull call uses the arrays or meshes released
        // below.
        Camera.onPreCull -= OnCameraPreCull;
        _scratchPositions = null;
        _scratchTexcoords = null;
        _scratchColors = null;
        for (var i=0; i<_meshes.Length; ++i)
        {
            DestroyImmediate(_meshes[i]);
        }
        DestroyImmediate(_material);
    }

    private void OnCameraPreCull(Camera camera)
    {
        if (_associatedCamera == null || camera != _associatedCamera)
            return;

        //* We alternate mesh each frame so the CPU can write data to a new VBO without syncronize
        //* with the GPU for improved performance
        var mesh = _meshes[_meshIndex];
        // Cycles through the meshes as 0, 1, 2, 0; the index advances even on frames where nothing
        // ends up drawn.
        _meshIndex = (_meshIndex+1)%_meshes.Length;


        var worldToCamera = _associatedCamera.worldToCameraMatrix;
        var cameraPos = _associatedCamera.transform.position;
        var visibleFlareCount = 0;
        for (int i=0; i<_flaresList.Count && visibleFlareCount<_maxVisibleFlareCount; ++i)
        {
            var flare = _flaresList[i];
            var worldPos = flare.transform.position;
            // viewVec points from the flare toward the camera, so a positive zoffset pulls the
            // flare that far toward the viewer.
            var viewVec = (cameraPos - worldPos).normalized;
            worldPos = worldPos + viewVec*flare.zoffset;
            // Camera space looks down negative z, so a visible point has z below -nearClipPlane.
            var flarePos = worldToCamera.MultiplyPoint3x4(worldPos);

            // skip if point is behind camera
            if (flarePos.z > -camera.nearClipPlane)
                continue;

            var alpha = 1.0f;

            // apply angle fall-off
            if (flare.angleFallOff)
            {
                var normal = flare.transform.forward;
                // The dot product is 1 when the flare's forward faces the camera straight on and
                // -1 when it faces away; an alpha at or below zero drops the flare.
                alpha = flare.GetAngleFallOff( Vector3.Dot(viewVec, normal) );
                if (alpha <= 0) continue;
            }

            // apply distance fall-off
            if (flare.distanceFallOff)
            {
                alpha *= flare.GetDistanceFallOff(Vector3.Distance(cameraPos, worldPos));
                if (alpha <= 0) continue;
            }
            

            var indexBase = visibleFlareCount * 4;

            // z is negative here, so scale is positive and grows with depth, which keeps the
            // quad's on-screen size steady: flare.scale 1 at z = -10 gives 5, and sizeX 0.2 then
            // gives a half-width sX of 1.
            var scale = -flare.scale * 0.5f * flarePos.z;
            var sX = flare.sizeX * scale;
            var sY = flare.sizeY * scale;

            _scratchPositions[indexBase  ].x = flarePos.x - sX;
            _scratchPositions[indexBase  ].y = flarePos.y + sY;
            _scratchPositions[indexBase  ].z = flarePos.z;
            _scratchPositions[indexBase+1].x = flarePos.x + sX;
            _scratchPositions[indexBase+1].y = flarePos.y + sY;
            _scratchPositions[indexBase+1].z = flarePos.z;
            _scratchPositions[indexBase+2].x = flarePos.x + sX;
            _scratchPositions[indexBase+2].y = flarePos.y - sY;
            _scratchPositions[indexBase+2].z = flarePos.z;
            _scratchPositions[indexBase+3].x = flarePos.x - sX;
            _scratchPositions[indexBase+3].y = flarePos.y - sY;
            _scratchPositions[indexBase+3].z = flarePos.z;

            // The fade is applied only to the RGB channels; the alpha channel keeps the flare
            // colour's own value.
            var color = flare.color;
            color.r *= alpha;
            color.g *= alpha;
            color.b *= alpha;
            Color32 c = color;

            _scratchColors[indexBase] = c;
            _scratchColors[indexBase+1] = c;
            _scratchColors[indexBase+2] = c;
            _scratchColors[indexBase+3] = c;

            visibleFlareCount += 1;
        }

        // With no visible flare, the mesh is left as it was and nothing is drawn.
        if (visibleFlareCount == 0)
            return;

        // disable unused vertices
        for(; visibleFlareCount<_maxVisibleFlareCount; ++visibleFlareCount)
        {
            _scratchPositions[visibleFlareCount * 4  ] = DummyPosition;
            _scratchPositions[visibleFlareCount * 4+1] = DummyPosition;
            _scratchPositions[visibleFlareCount * 4+2] = DummyPosition;
            _scratchPositions[visibleFlareCount * 4+3] = DummyPosition;
        }
        
        mesh.vertices = _scratchPositions;
        mesh.colors32 = _scratchColors;

        // Positions are already in the associated camera's view space, and the identity matrix
        // adds no object transform; only _associatedCamera renders this mesh.
        Graphics.DrawMesh(mesh, Matrix4x4.identity, _material, 0, _associatedCamera);
    }
}
