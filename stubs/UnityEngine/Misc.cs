// A stand-in for the Unity engine, not Unity: the camera, the engine sound, the log and the
// inspector attributes, only as the scripts in src/ use them.
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fov = 60;
    }

    /// <summary>
    /// There is no sound device: the host reads volume and pitch instead.
    /// </summary>
    public class AudioSource : Component
    {
        float level = 1;
        public float pitch = 1;

        public float volume
        {
            get => level;
            set => level = Math.Clamp(value, 0, 1);
        }

        public void Play() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
