using System;

namespace BradeRel.Unity
{
    /// <summary>
    /// Device paths and clock. The paths are the permanent and caches directories of ClientDefine,
    /// which makes them on first use.
    /// </summary>
    public static class CSSystem
    {
        public static string PermanentDirectoryPath
        {
            get { return ClientDefine.PermanentDirectoryPath; }
        }

        public static string CachesDirectoryPath
        {
            get { return ClientDefine.CachesDirectoryPath; }
        }

        /// <summary>
        /// Starts the debug log hook.
        /// </summary>
        public static void Init()
        {
            CSDebug.Init();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetUnixTimeNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
