// Stand-in for the game engine's API (UnityEngine): Time, Screen, Application, RuntimePlatform,
// Debug, the inspector attributes and the small enums the scripts use (HideFlags, FontStyle,
// HorizontalWrapMode, TextAnchor).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static int Frames;

        public static float time
        {
            // Unity's Time.time is seconds since start, taken from real frame times. Here it is
            // the number of frames Host has run times 0.02: for example, 50 frames give 1.0.
            get { return (float)(Frames * 0.02); }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720, whereas Unity reports the actual window size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        LinuxPlayer,
        LinuxEditor,
        WebGLPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsAndroid())
                {
                    return RuntimePlatform.Android;
                }
                if (OperatingSystem.IsIOS())
                {
                    return RuntimePlatform.IPhonePlayer;
                }
                if (OperatingSystem.IsBrowser())
                {
                    return RuntimePlatform.WebGLPlayer;
                }
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (OperatingSystem.IsMacOS())
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        // A folder that exists: Host.PersistentDataPath, or one under the temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Host.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "BoneAtlas");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Unity opens the link in the system browser; this stub only prints it and records it
            // in Host.OpenedUrls.
            Console.WriteLine("Open URL: " + url);
            Host.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
