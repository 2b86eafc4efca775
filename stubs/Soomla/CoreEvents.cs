// Stand-in for Soomla's CoreEvents: Initialize prepares the key-value storage (reads its file).
namespace Soomla
{
    public static class CoreEvents
    {
        public static void Initialize() {
            KeyValueStorage.EnsureLoaded();
        }
    }
}
