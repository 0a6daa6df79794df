// Engine stand-in: UnityEngine.Resources (text files under Resources/, prefabs the host registered, blank art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        internal static void AddPrefab(string path, GameObject prefab)
        {
            prefabs[Normalize(path)] = prefab;
        }

        internal static void AddAssets(string path, Object[] list)
        {
            assets[Normalize(path)] = list;
        }

        internal static void Clear()
        {
            prefabs.Clear();
            assets.Clear();
            placeholders.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            path = Normalize(path);
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab))
            {
                if (type.IsInstanceOfType(prefab))
                {
                    return prefab;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return prefab.GetComponent(type);
                }
            }
            Object[] list;
            if (assets.TryGetValue(path, out list))
            {
                foreach (Object o in list)
                {
                    if (type.IsInstanceOfType(o))
                    {
                        return o;
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindText(path);
                if (file != null)
                {
                    return new TextAsset(LastSegment(path), File.ReadAllBytes(file));
                }
            }
            if (IsArt(type))
            {
                return Placeholder(path, type);
            }
            return null;
        }

        /// <summary>
        /// Only lists given to AddAssets are searched, so prefabs and text files never come back,
        /// unlike Unity, which loads every asset in the folder or file at the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object[]> entry in assets)
            {
                if (entry.Key == path || entry.Key.StartsWith(path + "/"))
                {
                    foreach (Object o in entry.Value)
                    {
                        T t = o as T;
                        if (t != null)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This finishes at once and frees nothing, unlike Unity, whose operation completes
            // only after the unload has run.
            return new AsyncOperation { progress = 1f, isDone = true };
        }

        private static string FindText(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in TextExtensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return basePath + ext;
                }
            }
            return null;
        }

        private static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        // Art is not shipped: sprites, textures, fonts, materials, clips... load as blank assets named after the file.
        private static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
                && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                && !typeof(TextAsset).IsAssignableFrom(type);
        }

        /// <summary>
        /// Any path at all yields a blank asset of the asked type, cached per type and path, unlike
        /// Unity, which returns null when nothing is at the path.
        /// </summary>
        private static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (!placeholders.TryGetValue(key, out o))
            {
                try
                {
                    o = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    o = (Object)RuntimeHelpers.GetUninitializedObject(type);
                }
                o.name = LastSegment(path);
                placeholders[key] = o;
            }
            return o;
        }
    }
}
