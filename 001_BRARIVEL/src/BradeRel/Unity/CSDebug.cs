#define _CS_ENABLE_CONSOLE_LOG_

using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using UnityEngine;
namespace BradeRel.Unity
{
    using Debug = UnityEngine.Debug;
    /// <summary>
    /// Methods marked Conditional are kept only in calling files that define
    /// _CS_ENABLE_CONSOLE_LOG_. The define at the top of this file covers only calls made here.
    /// </summary>
    public static class CSDebug
    {
        /// <summary>
        /// Raised with the log text and stack trace, only for uncaught exceptions and only after
        /// Init.
        /// </summary>
        public static Action<string, string> DidUncatchedExceptionEvent;
        static System.Action<string> ary;
        [DllImport("__Internal")]
        public extern static void __print(string str);

        /// <summary>
        /// TRUE When you build Game.
        /// </summary>
        public static readonly bool IsEnable = true;

        /// <summary>
        /// It is called when an assertion fails. Custom events can be raised.
        /// </summary>
        public static Action<string> DidAssertEvent = new Action<string>((message) => {
            // The default handler throws, so a failed Assert stops the caller unless another
            // handler is assigned.
            throw new Exception("ASSERT!! : " + message);}) ;

        /// <summary>
        /// Initialization.
        /// </summary>
        public static void Init()
        {
            if (!IsEnable) return;

            // Without this registration DidUncatchedExceptionEvent is never raised.
            Application.RegisterLogCallback(LogCallbackDelegate);
        }

        /// <summary>
        /// Raises the assert event when the condition is false.
        /// </summary>
        /// <param name="condition">The condition that must hold.</param>
        /// <param name="message">The message passed to the assert event.</param>
        [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
        public static void Assert(bool condition, string message = null)
        {
            if (!IsEnable) return;

            if (condition == false)
            {
                // A null handler falls back to the same exception the default handler throws.
                if (DidAssertEvent != null)
                    DidAssertEvent(message);
                else
                    throw new Exception("ASSERT!! : " + message);
            }
        }

        /// <summary>
        /// Exits the output in the log console of the Unity.
        /// </summary>
        /// <param name="message">The message to be exit log.</param>
        [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Exits the output in the log console of the Unity.
        /// </summary>
        /// <param name="message">The message to be exit log.</param>
        [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// Exits the output in the log console of the Unity.
        /// </summary>
        /// <param name="message">The message to be exit log.</param>
        [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        private static void LogCallbackDelegate(string _logString, string _stackTrace, LogType _type)
        {
            // Logs, warnings and errors are ignored; only exceptions reach the event.
            if (_type == LogType.Exception && DidUncatchedExceptionEvent != null)
            {
                DidUncatchedExceptionEvent(_logString, _stackTrace);
            }
        }

    }
}
