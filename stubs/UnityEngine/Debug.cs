// Stand-in for the Unity engine (UnityEngine): Debug, logs printed to the console and raised through Application.logMessageReceived.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(ToText(message), "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(ToText(message), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(ToText(message), "", LogType.Error);
        }

        // As the engine logs an exception: "Type: message", then the stack trace.
        internal static void LogExceptionInternal(Exception e)
        {
            Write(e.GetType().Name + ": " + e.Message, ScriptFrames(e.StackTrace), LogType.Exception);
        }

        // The stack trace without the frames of the engine's reflective call.
        static string ScriptFrames(string stackTrace)
        {
            if (stackTrace == null)
                return "";
            List<string> lines = new List<string>();
            foreach (string line in stackTrace.Split('\n'))
            {
                if (!line.Contains(" System.Reflection.") && !line.Contains(" System.RuntimeMethodHandle."))
                    lines.Add(line.TrimEnd('\r'));
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(string condition, string stackTrace, LogType type)
        {
            Console.Out.WriteLine(stackTrace.Length > 0 ? condition + Environment.NewLine + stackTrace : condition);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
