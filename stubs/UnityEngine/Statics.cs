// Stand-in of the Unity engine: the static settings and the console that the scripts call.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1 / 3f;
        public static float timeScale = 1;

        /// <summary>
        /// Game time at the end of the frame being played, kept by the Player.
        /// </summary>
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
