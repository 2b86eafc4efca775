// Stand-in for Unity's ISerializationCallbackReceiver (UnityEngine): the hooks around serialization.
// The stand-in's Instantiate does not call them.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
