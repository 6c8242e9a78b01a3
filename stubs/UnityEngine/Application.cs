// Stand-in for Unity's Application and Cursor; quitting and cursor changes are printed.

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here; Unity reports the running platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return Engine.DataPath; } }

        /// <summary>
        /// Unity closes the player; here it only sets QuitRequested, which stops Engine.Frames.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Say("Application.Quit");
        }
    }

    public static class Cursor
    {
        static CursorLockMode _lockState;
        static bool _visible = true;

        public static CursorLockMode lockState
        {
            get { return _lockState; }
            set { if (_lockState != value) Engine.Say($"cursor {value}"); _lockState = value; }
        }

        public static bool visible
        {
            get { return _visible; }
            set { if (_visible != value) Engine.Say(value ? "cursor shown" : "cursor hidden"); _visible = value; }
        }

        internal static void Reset() { _lockState = CursorLockMode.None; _visible = true; }
    }
}
