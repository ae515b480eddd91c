namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Helpers of the post-processing code; MaterialFactory.Dispose destroys its materials through it.
    /// </summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}
