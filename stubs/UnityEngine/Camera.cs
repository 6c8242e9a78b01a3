// Stand-in for Unity's Camera: it renders nothing; Camera.main finds the tagged camera as Unity does.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float? _aspect;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.LiveObjects(typeof(Camera)))
                    if (((Camera)c).enabled && c.CompareTag("MainCamera")) return (Camera)c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;

        // Follows the screen (16:9 here) until set.
        public float aspect { get { return _aspect ?? 16f / 9f; } set { _aspect = value; } }

        public RenderTexture targetTexture { get; set; }

        public void Render() { }

        public bool RenderToCubemap(Cubemap cubemap) { return true; }
    }
}
