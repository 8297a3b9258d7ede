// Stand-in for the one piece of Unity's post-processing package that src/ calls: GraphicsUtils.Destroy.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.DestroyImmediate(obj);
    }
}
