/*
 * Static helpers that edit Unity meshes vertex by vertex. They check or drop attribute arrays,
 * merge several meshes into one, split submeshes out into separate meshes, bake a matrix into
 * vertex data, weld identical vertices and merge submeshes that share a material. Splitting and
 * welding both build an index remap from old vertex slots to new ones. They then pass each of the
 * six attribute arrays (positions, normals, tangents, 32-bit colors, two UV sets) through
 * CopyVertexAttributeUsingRemap and rewrite triangle indices through the same remap. Two nested
 * serializable containers store a mesh's positions, UVs, normals and submesh 0 triangles, and
 * rebuild a Mesh when it is first read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class MeshUtils
{
    /// <summary>
    /// Bit values for the flags arguments, combined with OR: Position | Normal | Texcoord0 gives
    /// 0x13, and each check below tests one bit.
    /// </summary>
    public static class VertexAttributeFlag
    {
        public const int Position = 0x0001;
        public const int Normal   = 0x0002;
        public const int Tangent  = 0x0004;
        public const int Color    = 0x0008;
        public const int Texcoord0= 0x0010;
        public const int Texcoord1= 0x0020;
    }

    #region Public functions

    #region CheckVertexAttributes

    /// <summary>
    /// Returns false as soon as a requested attribute array is null or empty on the mesh. Bits that
    /// are not set are not checked, so a flags value of 0 returns true.
    /// </summary>
    public static bool CheckVertexAttributes(Mesh mesh, uint vertexAttributeFlags)
    {
        if ((vertexAttributeFlags & VertexAttributeFlag.Position) != 0 && IsVertexAttributeExists<Vector3>(mesh.vertices) != true)
        {
            return false;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Normal) != 0 && IsVertexAttributeExists<Vector3>(mesh.normals) != true)
        {
            return false;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Tangent) != 0 && IsVertexAttributeExists<Vector4>(mesh.tangents) != true)
        {
            return false;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Color) != 0 && IsVertexAttributeExists<Color32>(mesh.colors32) != true)
        {
            return false;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Texcoord0) != 0 && IsVertexAttributeExists<Vector2>(mesh.uv) != true)
        {
            return false;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Texcoord1) != 0 && IsVertexAttributeExists<Vector2>(mesh.uv2) != true)
        {
            return false;
        }

        return true;
    }

    #endregion CheckVertexAttributes

    #region FilterVertexAttributes

    /// <summary>
    /// Clears each attribute whose bit is absent from the flags by assigning null, keeping only the
    /// requested ones; with 0x13 only positions, normals and the first UV set survive.
    /// </summary>
    public static void FilterVertexAttributes(Mesh mesh, uint vertexAttributeFlags)
    {
        if ((vertexAttributeFlags & VertexAttributeFlag.Position) == 0)
        {
            mesh.vertices = null;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Normal) == 0)
        {
            mesh.normals = null;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Tangent) == 0)
        {
            mesh.tangents = null;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Color) == 0)
        {
            mesh.colors = null;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Texcoord0) == 0)
        {
            mesh.uv = null;
        }

        if ((vertexAttributeFlags & VertexAttributeFlag.Texcoord1) == 0)
        {
            mesh.uv2 = null;
        }
    }

    #endregion FilterVertexAttributes

    #region combineMeshes

    /// <summary>
    /// Concatenates the vertex data of all meshes and puts each input's triangles into its own
    /// submesh. Indices are shifted by the vertex count of the meshes before it. Unless asSubmeshes
    /// is true, the submeshes are then merged into one.
    /// </summary>
    public static Mesh CombineMeshes(Mesh[] meshArray, bool asSubmeshes = false)
    {
        Mesh resultMesh = new Mesh();
        // An attribute is kept in the result only if every input mesh has it; see
        // MergeVertexAttribute.
        resultMesh.vertices = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.vertices; });
        resultMesh.normals  = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.normals;  });
        resultMesh.tangents = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.tangents; });
        resultMesh.colors32 = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.colors32; });
        resultMesh.uv       = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.uv;       });
        resultMesh.uv2      = MergeVertexAttribute(meshArray, (Mesh mesh) => { return mesh.uv2;      });

        int triangleShift = 0;
        // Set before SetTriangles so every submesh index i used below is valid.
        resultMesh.subMeshCount = meshArray.Length;
        for (int i = 0; i < meshArray.Length; ++i)
        {
            int[] triangles = meshArray[i].triangles;
            for (int j = 0; j < triangles.Length; ++j)
            {
                // With inputs of 4 and 6 vertices, mesh 1's index 0 becomes 4, which points at its
                // first vertex in the merged arrays.
                triangles[j] += triangleShift;
            }
            resultMesh.SetTriangles(triangles, i);

            // The running shift is the total vertex count of all meshes already placed, matching
            // the offsets MergeVertexAttribute uses.
            triangleShift += meshArray[i].vertexCount;
        }

        if (asSubmeshes != true)
        {
            CombineSubmeshes(resultMesh);
        }

        return resultMesh;
    }

    #endregion combineMeshes
    
    #region combineSubmeshes

    /// <summary>
    /// Mesh.triangles returns the indices of all submeshes concatenated. Writing them into submesh
    /// 0 and then reducing the count to 1 leaves a single submesh holding every triangle.
    /// </summary>
    public static void CombineSubmeshes(Mesh mesh)
    {
        // All triangles are read before subMeshCount shrinks, because lowering the count first
        // would discard the later submeshes' triangles.
        mesh.SetTriangles(mesh.triangles, 0);
        mesh.subMeshCount = 1;
    }

    #endregion combineSubmeshes

    #region splitSubmeshesToMeshes

    /// <summary>
    /// Builds one new mesh per submesh, holding only the vertices that submesh's triangles
    /// reference, renumbered from 0 in the order they are first met.
    /// </summary>
    public static Mesh[] SplitSubmeshesToMeshes(Mesh mesh)
    {
        Mesh[] resultArray = new Mesh[mesh.subMeshCount];

        for (int subMeshIndex = 0; subMeshIndex < mesh.subMeshCount; ++subMeshIndex)
        {
            resultArray[subMeshIndex] = new Mesh();

            // Tracks which old vertices already have a new index; its Count is also the next free
            // new index.
            HashSet<int> vertRemapPositions = new HashSet<int>();
            // -1 marks old vertices this submesh does not use; CopyVertexAttributeUsingRemap skips
            // them.
            int[] remap = new int[mesh.vertexCount];
            for (int i = 0; i < remap.Length; ++i)
            {
                remap[i] = -1;
            }

            int[] submeshTriangles = mesh.GetTriangles(subMeshIndex);
            int[] newTriangles = new int[submeshTriangles.Length];
            for (int i = 0; i < submeshTriangles.Length; ++i)
            {
                // Triangles [5, 2, 5, 7] give remap[5]=0, remap[2]=1, remap[7]=2, and new
                // triangles [0, 1, 0, 2] over 3 vertices.
                int newIndex = submeshTriangles[i];
                if (vertRemapPositions.Contains(newIndex) != true)
                {
                    remap[newIndex] = vertRemapPositions.Count;
                    vertRemapPositions.Add(newIndex);
                }

                newTriangles[i] = remap[newIndex];
            }

            // Attributes the source mesh lacks come back null, so the new mesh lacks them too.
            resultArray[subMeshIndex].vertices = CopyVertexAttributeUsingRemap(remap, mesh.vertices, vertRemapPositions.Count);
            resultArray[subMeshIndex].normals  = CopyVertexAttributeUsingRemap(remap, mesh.normals,  vertRemapPositions.Count);
            resultArray[subMeshIndex].tangents = CopyVertexAttributeUsingRemap(remap, mesh.tangents, vertRemapPositions.Count);
            resultArray[subMeshIndex].colors32 = CopyVertexAttributeUsingRemap(remap, mesh.colors32, vertRemapPositions.Count);
            resultArray[subMeshIndex].uv       = CopyVertexAttributeUsingRemap(remap, mesh.uv,       vertRemapPositions.Count);
            resultArray[subMeshIndex].uv2      = CopyVertexAttributeUsingRemap(remap, mesh.uv2,      vertRemapPositions.Count);

            // Triangles are set after the vertex arrays so their indices are in range when
            // assigned.
            resultArray[subMeshIndex].triangles = newTriangles;
        }

        return resultArray;
    }

    #endregion splitSubmeshesToMeshes

    #region PretransformVertices

    /// <summary>
    /// Bakes the matrix into the mesh data. Positions get the full transform including translation.
    /// Normals and tangents get only the direction part of the inverse-transpose and are
    /// renormalized, and the tangent w value is kept.
    /// </summary>
    public static void PretransformVertices(Mesh mesh, Matrix4x4 matrix)
    {
        // The inverse-transpose keeps transformed normals perpendicular to surfaces under
        // non-uniform scale.
        Matrix4x4 normalMatrix = matrix.inverse.transpose;

        // Each array is read from the mesh, changed in place and assigned back; a missing
        // attribute passes through unchanged as null or empty.
        mesh.vertices = TransformInplace(mesh.vertices, matrix, (Vector3 vertex, Matrix4x4 mat) => { return mat.MultiplyPoint(vertex); });
        mesh.normals  = TransformInplace(mesh.normals,  normalMatrix,  (Vector3 normal, Matrix4x4 mat) => { return mat.MultiplyVector(normal).normalized; });
        mesh.tangents = TransformInplace(mesh.tangents, normalMatrix, (Vector4 tangent, Matrix4x4 mat) => { Vector3 tangentXYZ = mat.MultiplyVector((Vector3)tangent).normalized; return new Vector4(tangentXYZ.x, tangentXYZ.y, tangentXYZ.z, tangent.w); });
    }

    #endregion PretransformVertices

    #region RebuildIndices

    /// <summary>
    /// Welds vertices whose attribute data are bitwise identical. Vertices are sorted so duplicates
    /// sit together, and each run of equal vertices gets one new index. Attributes and every
    /// submesh's triangles are then rewritten through that remap.
    /// </summary>
    public static void RebuildIndices(Mesh mesh)
    {
        BinaryVertex[] binaryVertices = BinaryVertex.CreateFromMesh(mesh);
        // Sorting uses BinaryVertex.CompareTo, a lexicographic order over raw attribute bits, so
        // equal vertices end up adjacent.
        Array.Sort(binaryVertices);

        int[] remap = new int[binaryVertices.Length];

        int remapIndex = 0;
        {
            // Starting from the first sorted vertex gives the first run index 0; the first loop
            // pass compares it with itself, which is equal and adds nothing.
            BinaryVertex prevVert = binaryVertices[0];
            for (int i = 0; i < binaryVertices.Length; ++i)
            {
                if (prevVert.CompareTo(binaryVertices[i]) != 0)
                {
                    remapIndex += 1;
                }

                // Original vertices A, B, A sort to A(0), A(2), B(1), giving remap[0]=0,
                // remap[2]=0, remap[1]=1 and a count of 2. New indices follow sorted order, not
                // original order.
                remap[binaryVertices[i].index] = remapIndex;

                prevVert = binaryVertices[i];
            }
        }

        int newVertCount = remapIndex + 1;

        // With no duplicates the mesh is left untouched.
        if (newVertCount == binaryVertices.Length)
        {
            /* No vertices were duplicated */
            return;
        }

        // A copy keeps the old arrays and triangles readable after Clear, and is destroyed at the
        // end.
        Mesh meshOld = UnityEngine.Object.Instantiate(mesh);

        mesh.Clear();
        // Clear resets the submesh layout, so the count is restored before triangles are set per
        // submesh.
        mesh.subMeshCount = meshOld.subMeshCount;

        // Duplicates write the same data to the same new slot, so which one lands last does not
        // matter.
        mesh.vertices = CopyVertexAttributeUsingRemap(remap, meshOld.vertices, newVertCount);
        mesh.normals  = CopyVertexAttributeUsingRemap(remap, meshOld.normals,  newVertCount);
        mesh.tangents = CopyVertexAttributeUsingRemap(remap, meshOld.tangents, newVertCount);
        mesh.colors32 = CopyVertexAttributeUsingRemap(remap, meshOld.colors32, newVertCount);
        mesh.uv       = CopyVertexAttributeUsingRemap(remap, meshOld.uv,       newVertCount);
        mesh.uv2      = CopyVertexAttributeUsingRemap(remap, meshOld.uv2,      newVertCount);

        for (int i = 0; i < mesh.subMeshCount; ++i)
        {
            int[] oldSubMeshTris = meshOld.GetTriangles(i);
            int[] submeshTriangles = new int[oldSubMeshTris.Length];
            for (int j = 0; j < oldSubMeshTris.Length; ++j)
            {
                submeshTriangles[j] = remap[oldSubMeshTris[j]];
            }

            mesh.SetTriangles(submeshTriangles, i);
        }

        UnityEngine.Object.DestroyImmediate(meshOld);
    }

    #endregion RebuildIndices

    /// <summary>
    /// Merges submeshes that use the same material and returns the materials in the new submesh
    /// order; the list must match subMeshCount one to one. Submeshes whose material is null are
    /// left out, so their triangles leave the mesh.
    /// </summary>
    public static List<Material> CombineSubmeshesByMaterial(Mesh mesh, List<Material> materials)
    {
        if (materials.Count != mesh.subMeshCount)
        {
            throw new ArgumentException("Submeshes count must be equal to materials count");
        }

        // Keys are ordered and matched by MaterialComparer, so output submeshes follow ascending
        // instance ID rather than input order.
        SortedList<Material, List<int>> submeshTriangles = new SortedList<Material, List<int>>(new MaterialComparer());

        for (int i = 0; i < materials.Count; ++i)
        {
            if(materials[i] == null)
            {
                continue;
            }

            List<int> submeshIndicies = null;
            // Materials [A, B, A] put the triangles of submeshes 0 and 2 under A and submesh 1
            // under B, giving 2 submeshes.
            if (submeshTriangles.TryGetValue(materials[i], out submeshIndicies) != true)
            {
                submeshIndicies = new List<int>();
                submeshTriangles.Add(materials[i], submeshIndicies);
            }
            submeshIndicies.AddRange(mesh.GetTriangles(i));
        }

        mesh.subMeshCount = submeshTriangles.Count;
        for (int i = 0; i < submeshTriangles.Count; ++i)
        {
            mesh.SetTriangles(submeshTriangles.Values[i].ToArray(), i);
        }

        // Keys and Values share the same sorted order, so material i belongs to submesh i.
        return new List<Material>(submeshTriangles.Keys);
    }

    #endregion Public functions

    #region Private functions

    #region CopyVertexAttributeUsingRemap

    /// <summary>
    /// Builds an array of newAttributesCount elements and moves each old element to slot remap[i],
    /// skipping entries marked -1. A null or empty source gives null, so the attribute stays
    /// absent. remap must be at least as long as the source array.
    /// </summary>
    private static T[] CopyVertexAttributeUsingRemap<T>(int[] remap, T[] oldAttributes, int newAttributesCount)
    {
        if (IsVertexAttributeExists(oldAttributes) != true)
        {
            return null;
        }

        T[] newAttributes = new T[newAttributesCount];

        for (int i = 0; i < oldAttributes.Length; ++i)
        {
            if (remap[i] != -1)
            {
                newAttributes[remap[i]] = oldAttributes[i];
            }
        }

        return newAttributes;
    }

    #endregion CopyVertexAttributeUsingRemap

    #region IsVertexAttributeExists

    /// <summary>
    /// Null and zero-length arrays both count as a missing attribute.
    /// </summary>
    private static bool IsVertexAttributeExists<T>(T[] array)
    {
        return array != null && array.Length > 0;
    }

    #endregion IsVertexAttributeExists

    #region TransformInplace

    /// <summary>
    /// Applies the expression to every element of the given array and returns that same array; null
    /// or empty input is returned as is.
    /// </summary>
    private static T[] TransformInplace<T>(T[] data, Matrix4x4 matrix, Func<T,Matrix4x4,T> expression)
    {
        if (IsVertexAttributeExists(data) != true)
        {
            return data;
        }

        for (int i = 0; i < data.Length; ++i)
        {
            data[i] = expression(data[i], matrix);
        }

        return data;
    }

    #endregion TransformInplace

    #region MergeVertexAttribute

    /// <summary>
    /// Concatenates one attribute from every mesh in array order, copying vertexCount elements per
    /// mesh. If any mesh lacks the attribute, or the total is zero, the result is null.
    /// </summary>
    private static T[] MergeVertexAttribute<T>(Mesh[] meshArray, Func<Mesh, T[]> attributeAccessor)
    {
        /* Allocate memory */
        int arrayLength = 0;
        foreach (Mesh mesh in meshArray)
        {
            T[] attribute = attributeAccessor(mesh);
            if (IsVertexAttributeExists(attribute) == true)
            {
                arrayLength += attribute.Length;
            }
            else
            {
                /* One of the meshes doesn't have the specified attribute, we ignore this attribute in all meshes */
                arrayLength = 0;
                break;
            }
        }

        if (arrayLength == 0)
        {
            return null;
        }

        T[] resultArray = new T[arrayLength];

        /* fill data */
        int offset = 0;
        foreach (Mesh mesh in meshArray)
        {
            // Meshes with 4 and 6 vertices give a 10-element array with the second mesh starting
            // at offset 4, matching the triangle shift in CombineMeshes.
            Array.Copy(attributeAccessor(mesh), 0, resultArray, offset, mesh.vertexCount);
            offset += mesh.vertexCount;
        }

        return resultArray;
    }

    #endregion MergeVertexAttribute

    #region MaterialComparer
    /// <summary>
    /// Orders materials by instance ID, with null counted as ID 0. Two references compare equal
    /// only when they are the same object, which lets SortedList group submeshes by material.
    /// </summary>
    private class MaterialComparer : IComparer<Material>
    {
        public int Compare(Material x, Material y)
        {
            if (x == y) return 0;

            Int32 xInstanceID = x != null ? x.GetInstanceID() : 0;
            Int32 yInstanceID = y != null ? y.GetInstanceID() : 0;

            if (xInstanceID < yInstanceID) return -1;

            return 1;
        }
    }
    #endregion MaterialComparer

    #region BinaryVertex

    /// <summary>
    /// One vertex flattened into a row of 32-bit words holding the raw bits of every present
    /// attribute, plus its original index, so vertices can be sorted and compared for exact
    /// equality.
    /// </summary>
    private class BinaryVertex : IComparable<BinaryVertex>
    {
        private UInt32[] _data;
        private int _index;

        public BinaryVertex()
        {

        }

        public int index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Compares word by word and returns at the first difference. Float bits are compared as
        /// unsigned integers, so the order is consistent but not numeric, and 0 and -0 differ. Both
        /// rows must have the same length, which holds for rows from one CreateFromMesh call.
        /// </summary>
        public int CompareTo(BinaryVertex rhs)
        {
            if (this._data[0] < rhs._data[0]) return -1;
            if (this._data[0] > rhs._data[0]) return 1;

            for (int i = 1; i < this._data.Length; ++i)
            {
                if (this._data[i] < rhs._data[i]) return -1;
                if (this._data[i] > rhs._data[i]) return 1;
            }

            return 0;
        }

        /// <summary>
        /// Allocates a row per vertex sized for all present attributes, then fills the attributes
        /// one after another. insertIndex is the running word offset where the next attribute
        /// starts.
        /// </summary>
        public static BinaryVertex[] CreateFromMesh(Mesh mesh)
        {
            // A mesh with positions, normals and the first UV set gives 3 + 3 + 2 = 8 words per
            // vertex.
            int vertSize = GetVertexSizeInUint32(mesh);
            BinaryVertex[] binaryVertices = new BinaryVertex[mesh.vertexCount];
            for (int i = 0; i < binaryVertices.Length; ++i)
            {
                binaryVertices[i] = new BinaryVertex();
                binaryVertices[i]._data = new UInt32[vertSize];
                binaryVertices[i]._index = i;
            }

            int insertIndex = 0;

            InsertBinaryDataIfExists(binaryVertices, mesh.vertices, 3, ref insertIndex, (Vector3 vertex) => { return new float[] { vertex.x, vertex.y, vertex.z }; });
            InsertBinaryDataIfExists(binaryVertices, mesh.normals,  3, ref insertIndex, (Vector3 normal) => { return new float[] { normal.x, normal.y, normal.z }; });
            InsertBinaryDataIfExists(binaryVertices, mesh.tangents, 4, ref insertIndex, (Vector4 tangent) => { return new float[] { tangent.x, tangent.y, tangent.z, tangent.w }; });
            InsertBinaryDataIfExists(binaryVertices, mesh.uv,       2, ref insertIndex, (Vector2 uv) =>      { return new float[] { uv.x, uv.y }; });
            InsertBinaryDataIfExists(binaryVertices, mesh.uv2,      2, ref insertIndex, (Vector2 uv) =>      { return new float[] { uv.x, uv.y }; });
            // A Color32 fits in one word with r in the low byte, then g, b and a: (1, 2, 3, 4)
            // becomes 0x04030201.
            InsertBinaryDataIfExists(binaryVertices, mesh.colors32, 1, ref insertIndex, (Color32 color) =>   { return new UInt32[] { (UInt32)color.r | (((UInt32)color.g) << 8) | (((UInt32)color.b) << 16) | (((UInt32)color.a) << 24) }; });

            return binaryVertices;
        }

        /// <summary>
        /// Copies one attribute into every row at insertIndex, then advances insertIndex by its
        /// width. An absent attribute takes no space and does not advance it. attributes must have
        /// one element per vertex.
        /// </summary>
        private static void InsertBinaryDataIfExists<T>(BinaryVertex[] binaryVertices, T[] attributes, int srcDataSize, ref int insertIndex, Func<T, Array> func)
        {
            if (IsVertexAttributeExists(attributes) == true)
            {
                for (int i = 0; i < binaryVertices.Length; ++i)
                {
                    InsertArray(binaryVertices[i], func(attributes[i]), srcDataSize, insertIndex);
                }

                insertIndex += srcDataSize;
            }
        }

        private static void InsertArray(BinaryVertex binaryVertex, Array srcData, int srcDataSize, int insertIndex)
        {
            // BlockCopy offsets and lengths are in bytes, hence the factor of 4 for both floats
            // and packed words.
            Buffer.BlockCopy(srcData, 0, binaryVertex._data, insertIndex * 4, srcDataSize * 4);
        }

        /// <summary>
        /// The order here differs from the insert order, but only the total width is used.
        /// </summary>
        private static int GetVertexSizeInUint32(Mesh mesh)
        {
            int vertexSize = 0;

            vertexSize += SizeIfExist(mesh.vertices, 3);
            vertexSize += SizeIfExist(mesh.normals,  3);
            vertexSize += SizeIfExist(mesh.tangents, 4);
            vertexSize += SizeIfExist(mesh.colors32, 1);
            vertexSize += SizeIfExist(mesh.uv,       2);
            vertexSize += SizeIfExist(mesh.uv2,      2);

            return vertexSize;
        }

        private static int SizeIfExist<T>(T[] array, int size)
        {
            return IsVertexAttributeExists(array) ? size : 0;
        }
    }

    #endregion BinaryVertex


    /// <summary>
    /// Holds positions, UVs, normals and submesh 0 triangles in fields Unity serializes, and turns
    /// them back into a Mesh the first time the mesh property is read.
    /// </summary>
    [Serializable]
    public class SerializableMeshContainer
    {
        [SerializeField]
        private Vector3[] vertices;
        [SerializeField]
        private Vector2[] uvs;
        [SerializeField]
        private Vector3[] normals;
        [SerializeField]
        private int[] triangles;

        private Mesh _mesh;

        public SerializableMeshContainer(Mesh mesh)
        {
            this.vertices = mesh.vertices;
            this.uvs = mesh.uv;
            this.normals = mesh.normals;
            // Only submesh 0 is stored.
            this.triangles = mesh.GetTriangles(0);
        }

        /// <summary>
        /// Builds the mesh once and then drops the serialized arrays. If there are no triangles, no
        /// mesh is built and the mesh property returns null.
        /// </summary>
        public void deserialize()
        {
            if (this._mesh == null)
            {
                if (triangles.Length == 0)
                {
                    return;
                }

                // Vertices are assigned before triangles so the indices are in range.
                this._mesh = new Mesh();
                this._mesh.vertices = this.vertices;
                this.vertices = null;
                this._mesh.uv = this.uvs;
                this.uvs = null;
                this._mesh.normals = this.normals;
                this.normals = null;
                this._mesh.SetTriangles(this.triangles, 0);
                this.triangles = null;
            }
        }

        public Mesh mesh
        {
            get
            {
                deserialize();
                return this._mesh;
            }
        }
    }

    /// <summary>
    /// Stores a mesh more compactly. Positions and UVs are kept as they are, while normals are
    /// quantized to 16 bits per component and triangle indices are cut to 16 bits. Two 16-bit
    /// values are packed into each serialized int, and the counts are kept separately because
    /// packing rounds odd lengths up.
    /// </summary>
    [Serializable]
    public class SerializableCompactMeshContainer
    {
        /// <summary>
        /// Encoding range for normal components: -1 maps to 0 and 1 maps to 65535.
        /// </summary>
        private const float normalMin = -1f;
        private const float normalMax = 1f;

        [SerializeField]
        private int vtxCount;
        [SerializeField]
        private int idxCount;

        [SerializeField]
        private Vector3[] vertices;
        [SerializeField]
        private Vector2[] uvs;
        [SerializeField]
        private int[] normals;
        [SerializeField]
        private int[] triangles;

        private Mesh _mesh;

        public SerializableCompactMeshContainer(Mesh mesh, bool serializeNormals)
        {
            Vector3[] v3Vertices = mesh.vertices;

            this.vtxCount = v3Vertices.Length;
            // An empty mesh stores only the zero count, and deserialize then builds nothing.
            if (this.vtxCount == 0)
            {
                return;
            }

            this.vertices = v3Vertices;

            this.uvs = mesh.uv;

            if (serializeNormals)
            {
                Vector3[] v3Normals = mesh.normals;
                ushort[] unormals = new ushort[v3Normals.Length * 3];
                for (int i = 0; i < v3Normals.Length; ++i)
                {
                    // Maps [-1, 1] onto [0, 65535] and truncates: x = 0 gives 32767 and x = 1
                    // gives 65535.
                    unormals[i*3+0] = (ushort)(((v3Normals[i].x - normalMin) / 2f) * ushort.MaxValue);
                    unormals[i*3+1] = (ushort)(((v3Normals[i].y - normalMin) / 2f) * ushort.MaxValue);
                    unormals[i*3+2] = (ushort)(((v3Normals[i].z - normalMin) / 2f) * ushort.MaxValue);
                }
                this.normals = packUshortArray(unormals);
            }

            // Only submesh 0 is stored, and indices are cast to ushort, so they keep their values
            // only below 65536.
            int[] v3Triangles = mesh.GetTriangles(0);

            this.idxCount = v3Triangles.Length;
            ushort[] uTriangles = new ushort[v3Triangles.Length];
            for (int i = 0; i < v3Triangles.Length; ++i)
            {
                uTriangles[i] = (ushort)v3Triangles[i];
            }

            this.triangles = packUshortArray(uTriangles);
        }

        public void deserialize()
        {
            if (this._mesh == null)
            {
                if (this.vtxCount == 0)
                {
                    return;
                }

                this._mesh = new Mesh();
                this._mesh.vertices = this.vertices;
                this.vertices = null;
                this._mesh.uv = this.uvs;
                this.uvs = null;

                // Normals are absent when the constructor was told not to serialize them.
                if (this.normals != null && this.normals.Length > 0)
                {
                    ushort[] uvNormals = unpackUshortArray(this.normals, this.vtxCount * 3);
                    Vector3[] normals = new Vector3[this.vtxCount];
                    // Inverse of the encoding, at 2 / 65535 per step then shifted by -1: 32767
                    // decodes to about -0.0000153 and 65535 to 1.
                    float normMul = 1f / ushort.MaxValue * 2f;
                    for (int i = 0; i < this.vtxCount; ++i)
                    {
                        float x = normMul * uvNormals[i * 3 + 0] + normalMin;
                        float y = normMul * uvNormals[i * 3 + 1] + normalMin;
                        float z = normMul * uvNormals[i * 3 + 2] + normalMin;
                        normals[i] = new Vector3(x, y, z);
                    }

                    this._mesh.normals = normals;

                    normals = null;
                    this.normals = null;
                    uvNormals = null;
                }

                // idxCount gives the true length, since an odd count leaves the last packed int
                // half used.
                ushort[] uvTriangles = unpackUshortArray(this.triangles, this.idxCount);
                int[]    v3Triangles = new int[this.idxCount];
                for (int i = 0; i < this.idxCount; ++i)
                {
                    v3Triangles[i] = uvTriangles[i];
                }

                this._mesh.SetTriangles(v3Triangles, 0);

                v3Triangles = null;
                this.triangles = null;
                uvTriangles = null;
            }
        }

        public Mesh mesh
        {
            get
            {
                deserialize();
                return this._mesh;
            }
        }

        /// <summary>
        /// Packs pairs with the even element in the low 16 bits and the odd one in the high 16
        /// bits; an odd last element fills the low half of a final int. [1, 2, 3] becomes
        /// [0x00020001, 3].
        /// </summary>
        private int[] packUshortArray(ushort[] srcArray)
        {
            int newSize = srcArray.Length / 2 + srcArray.Length % 2;
            int[] resultUints = new int[newSize];
            for (int i = 0; i < (srcArray.Length / 2); ++i)
            {
                resultUints[i] = (((int)srcArray[i*2+1]) << 16) | (int)(srcArray[i*2+0]);
                
            }
            if(srcArray.Length % 2 == 1)
            {
                resultUints[resultUints.Length - 1] = srcArray[srcArray.Length-1];
            }
            return resultUints;
        }
        /// <summary>
        /// Reverses packUshortArray. size must be the original ushort count, which callers take
        /// from vtxCount * 3 or idxCount.
        /// </summary>
        private ushort[] unpackUshortArray(int[] srcArray, int size)
        {
            ushort[] result = new ushort[size];
            for (int i = 0; i < size/2; ++i)
            {
                result[i*2 + 0] = (ushort)(srcArray[i] & 0x0000ffff);
                // The mask and shift recover the high half as a value from 0 to 65535.
                result[i*2 + 1] = (ushort)((srcArray[i] & 0xffff0000) >> 16);
            }
            if (size % 2 == 1)
            {
                result[size - 1] = (ushort)(srcArray[srcArray.Length - 1]);
            }
            return result;
        }
    }

    #endregion Private functions
}
