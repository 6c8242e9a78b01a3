// Stand-in for Unity's SceneManager: scene builders and the build order come from the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode;
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { localPhysicsMode = physicsMode; }
    }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;

        public string name { get { return sceneName; } }
        public bool IsValid() { return handle != 0; }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.BuildOrder.Length; } }

        public static Scene GetActiveScene() { return Engine.activeScene; }

        public static Scene GetSceneByName(string name)
        {
            return Engine.scenes.FirstOrDefault(s => s.name == name);
        }

        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            // The parameters are ignored, so the LocalPhysicsMode has no effect here, unlike
            // Unity, where it decides whether the new scene gets a physics scene of its own.
            var s = Engine.NewScene(sceneName);
            Engine.Say($"scene created: {sceneName}");
            return s;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new System.ArgumentException("Gameobject is not a root in a scene");
            go.sceneValue = scene;
        }

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.BuildOrder.Length)
                Debug.LogError($"Cannot load scene: Invalid scene index {sceneBuildIndex}");
            else
                Engine.RequestScene(Engine.BuildOrder[sceneBuildIndex]);
        }
    }
}
