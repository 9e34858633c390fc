using System;
using System.Collections.Generic;

namespace NoiseWalker
{
    /// <summary>
    /// Levels for Debug.Log; a message is written when its level is within Utility.fDebugLevel.
    /// </summary>
    public static class DebugLevel
    {
        public const float Error = 0f;
        public const float Detailed = 3f;
    }

    public static class Debug
    {
        public enum DebugInfo { None, Start, Finish, Error }

        /// <summary>
        /// Categories that are not logged.
        /// </summary>
        public static List<string> saDebugBlacklist = new List<string>();

        public static void Log(float fLevel, string sCategory, string sMessage)
        {
            Log(fLevel, sCategory, DebugInfo.None, sMessage);
        }

        public static void Log(float fLevel, string sCategory, DebugInfo eInfo, string sMessage = "")
        {
            if (fLevel > Utility.fDebugLevel || saDebugBlacklist.Contains(sCategory)) return;
            Console.WriteLine("[" + sCategory + "] " + (eInfo == DebugInfo.None ? "" : eInfo + " ") + sMessage);
        }
    }
}
