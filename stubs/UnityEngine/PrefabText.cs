// Reads a prefab from the plain text files under Resources (the stand-in's own format, not
// Unity's): "object PATH [inactive]" lines, each followed by indented "Type field=value" lines.
// A value is a number, true/false, "text", x,y[,z] or @PATH (an object of the prefab).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabText
    {
        internal static GameObject Read(string[] lines, Transform parent)
        {
            var objects = new Dictionary<string, GameObject>();
            var fields = new List<KeyValuePair<Component, string>>();
            GameObject current = null;
            string rootPath = null;
            Engine.loading++;
            try
            {
                foreach (string raw in lines)
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    string[] words = Split(line);
                    if (words[0] == "object")
                    {
                        string path = words[1];
                        int cut = path.LastIndexOf('/');
                        current = new GameObject(path.Substring(cut + 1), words.Contains("rect") ? new[] { typeof(RectTransform) } : new Type[0]);
                        current.transform.SetParent(cut < 0 ? parent : objects[path.Substring(0, cut)].transform, false);
                        if (words.Contains("inactive")) current.SetActive(false);
                        if (rootPath == null) rootPath = path;
                        objects[path] = current;
                        continue;
                    }
                    Type type = FindType(words[0]);
                    Component c = current.GetComponent(type) ?? current.AddComponent(type);
                    fields.Add(new KeyValuePair<Component, string>(c, line));
                }
                foreach (var f in fields)
                    foreach (string assignment in Split(f.Value).Skip(1))
                    {
                        int eq = assignment.IndexOf('=');
                        Set(f.Key, assignment.Substring(0, eq), assignment.Substring(eq + 1), objects, rootPath);
                    }
            }
            finally { Engine.loading--; }
            return objects[rootPath];
        }

        static string[] Split(string line)
        {
            var words = new List<string>();
            bool quoted = false;
            var word = new System.Text.StringBuilder();
            foreach (char ch in line)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == ' ' && !quoted) { if (word.Length > 0) words.Add(word.ToString()); word.Clear(); }
                else word.Append(ch);
            }
            if (word.Length > 0) words.Add(word.ToString());
            return words.ToArray();
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .First(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name));
        }

        static void Set(Component c, string name, string text, Dictionary<string, GameObject> objects, string rootPath)
        {
            FieldInfo field = null;
            for (Type t = c.GetType(); field == null && t != null; t = t.BaseType)
                field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField("m_" + char.ToUpper(name[0]) + name.Substring(1), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field == null) throw new ArgumentException("No field " + name + " on " + c.GetType().Name);
            field.SetValue(c, Parse(field.FieldType, text, objects, rootPath));
        }

        static object Parse(Type type, string text, Dictionary<string, GameObject> objects, string rootPath)
        {
            var inv = CultureInfo.InvariantCulture;
            if (text.StartsWith("@"))
            {
                string path = text.Length == 1 ? rootPath : rootPath + "/" + text.Substring(1);
                GameObject go = objects[path];
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            if (type == typeof(string)) return text.Trim('"');
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(int)) return int.Parse(text, inv);
            if (type == typeof(float)) return float.Parse(text, inv);
            if (type.IsEnum) return Enum.Parse(type, text);
            float[] v = text.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
            throw new ArgumentException("Cannot read " + type.Name + " from " + text);
        }
    }
}
