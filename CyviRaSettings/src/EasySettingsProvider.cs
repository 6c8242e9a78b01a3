using System;
using System.IO;
using UnityEngine;


namespace CyviRa.Settings
{
    public abstract class EasySettingsProvider<T> : ScriptableObject
        where T : EasySettingsProvider<T>
    {
        protected static T _instance;
        private static EasySettingsAttribute _attribute;

        /// <summary>Get an instance to the settings. If it doesn't exist, settings
        /// will get searched for within the project. And if that fails, it'll
        /// create a new set of settings at the default location.</summary>
        public static T Instance =>
            _instance != null ? _instance : (_instance = Initialize());

        private static EasySettingsAttribute Attribute =>
            _attribute ?? (_attribute = (EasySettingsAttribute)
                System.Attribute.GetCustomAttribute(typeof(T), typeof(EasySettingsAttribute), false)
            );

        private void OnEnable()
        {
            if (_instance != null)
                Debug.LogWarning($"Multiple instances of EasySettings-{typeof(T).Name} detected!", _instance);
            _instance = (T) this;
        }

        protected static T Initialize()
        {
            // Try load.
            var settings = Resources.Load<T>(GetSettingsPath());

            #if UNITY_EDITOR
            // Try find.
            if (settings == null)
            {
                var guids = UnityEditor.AssetDatabase.FindAssets($"{Attribute.filename} t:{typeof(T).Name}");

                if (guids.Length > 0)
                {
                    var path = UnityEditor.AssetDatabase.GUIDToAssetPath(guids[0]);
                    settings = UnityEditor.AssetDatabase.LoadAssetAtPath<T>(path);
                }
            }
            #endif

            // Create
            if (settings == null)
            {
                #if UNITY_EDITOR
                Debug.Log("Creating new easy settings asset.");

                const string folder = "Assets/Resources";
                var dirs = GetSettingsPath().Split('/');
                var parent = folder;
                for (var i = 0; i < dirs.Length - 1; i++)
                {
                    string next = dirs[i];
                    if (!UnityEditor.AssetDatabase.IsValidFolder($"{parent}/{next}"))
                        UnityEditor.AssetDatabase.CreateFolder(parent, next);
                    parent = $"{parent}/{next}";
                }

                settings = CreateInstance<T>();
                UnityEditor.AssetDatabase.CreateAsset(settings, $"{folder}/{GetSettingsPath()}.asset");
                UnityEditor.AssetDatabase.SaveAssets();
                #else
                Debug.LogError($"Failed to find an asset for EasySettings-{typeof(T).Name}.");
                settings = CreateInstance<T>();
                #endif
            }

            settings.RuntimeInit();
            DontDestroyOnLoad(settings);
            return settings;
        }

        private static string GetSettingsPath()
        {
            var filename = Attribute.filename ?? typeof(T).Name;
            return string.IsNullOrWhiteSpace(Attribute.displayPath) ?
                filename : Path.Combine(Attribute.displayPath, filename).Replace('\\', '/');
        }

        public abstract void RuntimeInit();
    }
}
