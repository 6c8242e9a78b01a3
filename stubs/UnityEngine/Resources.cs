// Stand-in for Unity's Resources: data assets load from the parts' Resources folders as JSON that
// fills their serialized fields; art the tree does not have is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var cached) && cached) return cached;
            Object result = null;
            foreach (var folder in Engine.ResourceFolders)
            {
                var file = Path.Combine(folder, path + ".json");
                if (!File.Exists(file)) continue;
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                var assetType = type;
                if (doc.RootElement.TryGetProperty("$type", out var typeName))
                    assetType = Serializer.FindType(typeName.GetString()) ?? type;
                result = Serializer.ReadAsset(assetType, doc.RootElement, Path.GetFileName(path));
                break;
            }
            if (result == null && !typeof(ScriptableObject).IsAssignableFrom(type))
                result = Placeholder(type, path);
            if (result != null) loaded[(path, type)] = result;
            return result;
        }

        /// <summary>A blank object of an art type (material, sprite, clip, prefab...).</summary>
        internal static Object Placeholder(Type type, string path)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return Engine.Prefab(path);
            if (type.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = path;
            return o;
        }
    }
}
