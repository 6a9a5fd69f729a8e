// Stand-in for Unity's Resources and TextAsset: text assets read from the shipped Resources folder, other assets registered by code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static string s_root;

        /// <summary>
        /// UNITY_RESOURCES_PATH, else src/Resources of the checkout: the first folder holding src/Resources or Game.sln
        /// walking up from the program's folder, then from the working folder, else the checkout this was built from.
        /// </summary>
        public static string RootPath
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(setting))
                    return Path.GetFullPath(setting);
                if (s_root == null)
                    s_root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Environment.CurrentDirectory) ?? BuiltFrom();
                return s_root;
            }
        }

        private static string FindRoot(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(candidate) || File.Exists(Path.Combine(dir.FullName, "Game.sln")))
                    return candidate;
            }
            return null;
        }

        private static string BuiltFrom()
        {
            foreach (AssemblyMetadataAttribute meta in typeof(Resources).Assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false))
            {
                if (meta.Key == "UnitySourceRoot")
                    return Path.Combine(meta.Value, "src", "Resources");
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        /// <summary>Makes an asset built by code (a prefab made under EngineLoop.BuildingAssets, a Sprite...) loadable by path.</summary>
        public static void Register(string path, Object asset) { s_registered[Normalize(path)] = asset; }

        internal static void Reset() { s_registered.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            Object asset;
            if (s_registered.TryGetValue(Normalize(path), out asset) && Object.IsAlive(asset) && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            // A type that TextAsset can't be assigned to, such as a prefab, texture or sprite,
            // gives null here unless code registered it, while Unity loads every asset kind kept
            // under a Resources folder.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            var file = FindFile(path);
            if (file == null)
                return null;
            // Each call reads the file again and returns a new TextAsset, while Unity returns the
            // object already loaded for the same path.
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>
        /// Does nothing here, while Unity releases the asset's loaded data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Completes at once and frees nothing, while Unity's unloads assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static string FindFile(string path)
        {
            var basePath = Path.Combine(RootPath, Normalize(path).Replace('/', Path.DirectorySeparatorChar));
            foreach (var extension in s_textExtensions)
            {
                if (File.Exists(basePath + extension))
                    return basePath + extension;
            }
            return null;
        }
    }
}
