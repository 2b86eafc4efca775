// Stand-in for Unity's Light (UnityEngine): keeps its colour, intensity and type; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public LightType type = LightType.Point;
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
}
