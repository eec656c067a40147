// Stand-in for UnityEngine.Resources (Unity engine): the stand-in keeps no unused assets, so
// unloading them is done at once.
namespace UnityEngine
{
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
