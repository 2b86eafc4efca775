// Stand-in for Unity's Shader (UnityEngine): shaders found by name and property ids; global values go nowhere.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        private Shader() { }

        public static Shader Find(string name) {
            Shader shader;
            // This stub makes a shader for any name on its first request, whereas Unity returns
            // null when no shader has that name.
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null) {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name) {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id)) {
                id = s_PropertyIds.Count + 1;
                s_PropertyIds[name] = id;
            }
            return id;
        }

        public static void SetGlobalColor(string propertyName, Color color) { SetGlobalColor(PropertyToID(propertyName), color); }

        public static void SetGlobalColor(int nameID, Color color) { }

        public static void SetGlobalVector(string propertyName, Vector4 vec) { SetGlobalVector(PropertyToID(propertyName), vec); }

        public static void SetGlobalVector(int nameID, Vector4 vec) { }
    }
}
