// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), not the engine itself: only the
// members the HUD calls. The host sets Time and sends Start and Update, as the engine would.
using System.Reflection;

namespace UnityEngine
{
    public struct Color
    {
        public float r;

        public float g;

        public float b;

        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Vector3
    {
        public float x;

        public float y;

        public float z;
    }

    public class Transform
    {
        public Vector3 localEulerAngles { get; set; }
    }

    public static class Time
    {
        public static float time { get; set; }

        public static float deltaTime { get; set; }
    }

    public class MonoBehaviour
    {
        /// <summary>
        /// Calls the named method, public or not, as the engine does for Start and Update.
        /// </summary>
        public void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }
}
