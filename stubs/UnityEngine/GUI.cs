// Stand-in for Unity's immediate-mode GUI (what OnGUI draws) and the screen size it lays out against:
// nothing is drawn; each call prints what it would draw.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { Engine.Say($"gui box {position}: {text}"); }
    }
}
