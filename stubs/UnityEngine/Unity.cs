// Stand-in for the small Unity types the project calls: Color, Mathf, Debug, Application and
// RigidbodyConstraints (only ever cast, so it declares no members).
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogErrorFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
    }

    public static class Application
    {
        public static string streamingAssetsPath => AppContext.BaseDirectory + "StreamingAssets";
    }

    [Flags]
    public enum RigidbodyConstraints
    {
    }
}
