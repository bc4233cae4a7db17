// Stand-in for Unity: Time, Debug, Application and Input. No wall clock: time moves only when the
// host steps a frame, so runs repeat exactly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float deltaSeconds)
        {
            unscaledDeltaTime = deltaSeconds;
            deltaTime = deltaSeconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += deltaSeconds;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>
    /// Writes to the console and to Application.logMessageReceived.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message?.ToString());
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString());
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
        }

        private static void Write(LogType type, string message, string stackTrace = "")
        {
            Console.WriteLine(type == LogType.Log ? message : $"{type}: {message}");
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// True, as in a running game; the host may set it.
        /// </summary>
        public static bool isPlaying { get; set; } = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public enum TouchPhase
    {
        Began = 0,
        Stationary = 2
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The host sets these values as the device would.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> Touches = new List<Touch>();
        private static readonly HashSet<int> PressedThisFrame = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }
        public static int touchCount => Touches.Count;

        public static Touch GetTouch(int index) => Touches[index];

        public static bool GetMouseButtonDown(int button) => PressedThisFrame.Contains(button);

        /// <summary>
        /// Host: presses a mouse button at a position; GetMouseButtonDown is true during the next
        /// frame step.
        /// </summary>
        public static void PressMouseButton(int button, Vector3 position)
        {
            mousePosition = position;
            PressedThisFrame.Add(button);
        }

        /// <summary>
        /// Host: the touches held now, until set again; they begin in the next frame step and
        /// are stationary after it.
        /// </summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Touches.Clear();
            foreach (var position in positions)
                Touches.Add(new Touch { position = position, phase = TouchPhase.Began });
        }

        internal static void EndFrame()
        {
            PressedThisFrame.Clear();
            for (var i = 0; i < Touches.Count; i++)
                Touches[i] = new Touch { position = Touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            EndFrame();
            Touches.Clear();
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
    }
}
