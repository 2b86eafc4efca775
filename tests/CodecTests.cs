using UnityEngine;
using Xunit;

namespace Tests
{
    public class CodecTests
    {
        private static Mesh Box() {
            var mesh = new Mesh();
            mesh.vertices = new[] {
                new Vector3(1f, 0f, 0f), new Vector3(3.5f, 0f, 0f), new Vector3(3.5f, 2.25f, 0f), new Vector3(1f, 2.25f, 0f),
                new Vector3(1f, 0f, 7.75f), new Vector3(3.5f, 0f, 7.75f), new Vector3(3.5f, 2.25f, 7.75f), new Vector3(1f, 2.25f, 7.75f)
            };
            mesh.uv = new[] {
                new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f),
                new Vector2(0.25f, 0f), new Vector2(0.75f, 0f), new Vector2(0.75f, 0.5f), new Vector2(0.25f, 0.5f)
            };
            mesh.normals = new[] { Vector3.up, Vector3.right, Vector3.forward, Vector3.left, Vector3.down, Vector3.back, Vector3.up, Vector3.right };
            mesh.colors32 = new[] {
                new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255), new Color32(10, 20, 30, 40),
                new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255), new Color32(10, 20, 30, 40)
            };
            mesh.triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4 };
            return mesh;
        }

        // A scenery tile made with the codecs' own Encode decodes, through the tile's Warmup, into
        // the same mesh on the left and its mirror on the right.
        [Fact]
        public void SceneryTileDecodesWhatTheCodecsEncoded() {
            Engine.Reset();
            var mesh = Box();
            var tile = ScriptableObject.CreateInstance<StaticSceneTile>();
            tile._bounds = PositionCodec.ComputeBoundingVolume(mesh);
            tile._vertices = PositionCodec.Encode(mesh, tile._bounds, PositionCodec.Format.Compressed_48bit);
            tile._uv0 = TexcoordCodec.Encode(mesh, 0);
            tile._indices = IndexCodec.Encode(mesh);

            tile.Warmup();

            var left = tile.leftMesh.vertices;
            var right = tile.rightMesh.vertices;
            for (int i = 0; i < mesh.vertexCount; i++) {
                Assert.True((left[i] - mesh.vertices[i]).magnitude < 0.001f);
                Assert.Equal(-left[i].x, right[i].x);
                Assert.True((tile.leftMesh.uv[i] - mesh.uv[i]).magnitude < 0.001f);
            }
            Assert.Equal(mesh.triangles, tile.leftMesh.GetTriangles(0));
            var mirrored = tile.rightMesh.GetTriangles(0);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { mirrored[0], mirrored[1], mirrored[2] });
        }

        [Fact]
        public void NormalsAndColorsComeBackFromTheirCodecs() {
            var mesh = Box();
            var normals = NormalsCodec.Encode(mesh);
            var colors = ColorsCodec.Encode(mesh);
            var decoded = new Mesh();
            decoded.vertices = mesh.vertices;
            NormalsCodec.Decode(decoded, normals);
            ColorsCodec.Decode(decoded, colors);
            for (int i = 0; i < mesh.vertexCount; i++) {
                Assert.True((decoded.normals[i] - mesh.normals[i]).magnitude < 0.02f);
                var a = decoded.colors32[i];
                var b = mesh.colors32[i];
                // Red and blue keep 5 bits, green 6, alpha all 8.
                Assert.True(System.Math.Abs(a.r - b.r) <= 4 && System.Math.Abs(a.g - b.g) <= 2 && System.Math.Abs(a.b - b.b) <= 4 && a.a == b.a);
            }
        }
    }
}
