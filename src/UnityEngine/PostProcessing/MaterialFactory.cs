/*
 * Caches one material per shader name, creating it with Shader.Find on first request and
 * destroying all of them on Dispose. Materials are marked DontSave and named "PostFX - " plus the
 * text after the last slash, so "Hidden/Post FX/Bloom" becomes "PostFX - Bloom".
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                Shader shader = Shader.Find(shaderName);

                if (shader == null)
                {
                    // A missing shader throws without caching anything, so the next call tries the
                    // lookup again.
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials.Values)
                GraphicsUtils.Destroy(material);

            // Clearing the cache lets later Get calls rebuild materials instead of returning
            // destroyed ones.
            m_Materials.Clear();
        }
    }
}
