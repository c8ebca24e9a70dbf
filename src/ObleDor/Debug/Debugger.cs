using System;
using UnityEngine;

namespace ObleDor.Debug
{
    /// <summary>
    /// A wrapper for unity debug that supports custom settings for logging,
    /// colouring in console in editor and custom debug strings.
    /// </summary>
    public static class Debugger
    {
        /// <summary>
        /// Debug data logging options.
        /// </summary>
        public enum DebugLogType
        {
            /// <summary>
            /// Generic message.
            /// </summary>
            INFO,

            /// <summary>
            /// A warning to record.
            /// </summary>
            WARNING,

            /// <summary>
            /// An error message to take note of.
            /// </summary>
            ERROR,

            /// <summary>
            /// An exception happenned.
            /// </summary>
            EXCEPTION,
        }

        /// <summary>
        /// Validate an assert is true for a condition, if not break and throw an exception
        /// with the outlined message provided. This assert method doesn't exist in release builds.
        /// </summary>
        /// <param name="condition">The condition that should be true.</param>
        /// <param name="message">The message to accompany the exception if condition isn't satisfied.</param>
        [System.Diagnostics.Conditional("ASSERTS_ENABLED")]
        public static void Assert(bool condition, string message)
        {
            // Calls are removed entirely unless ASSERTS_ENABLED is defined, so argument
            // expressions are not evaluated either.
            if (condition == false)
            {
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// The function that logs out messages based on their priority.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        /// <param name="logType">The priority level of this message.</param>
        /// <param name="context">The object to relate this message to.</param>
        private static void _log(object message, DebugLogType logType, UnityEngine.Object context)
        {
            switch (logType)
            {
                case DebugLogType.WARNING:
                {
                    UnityEngine.Debug.LogWarning(message, context);
                }
                    break;

                case DebugLogType.ERROR:
                {
                    UnityEngine.Debug.LogError(message, context);
                }
                    break;

                case DebugLogType.EXCEPTION:
                {
                    // The message is wrapped in a new Exception, so the logged stack trace starts
                    // here rather than at the original fault; a null message throws.
                    UnityEngine.Debug.LogException(new Exception(message.ToString()), context);
                }
                    break;

                // INFO and any unknown value both fall through to a plain log.
                default:
                {
                    UnityEngine.Debug.Log(message, context);
                }
                    break;
            }
        }

        /// <summary>
        /// Default logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        public static void Log(System.Object message)
        {
            _log(message, DebugLogType.INFO, null);
        }

        /// <summary>
        /// Default logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        /// <param name="context">The object to relate the log to.</param>
        public static void Log(System.Object message, UnityEngine.Object context)
        {
            _log(message, DebugLogType.INFO, context);
        }

        /// <summary>
        /// Info logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        public static void LogInfo(System.Object message)
        {
            _log(message, DebugLogType.INFO, null);
        }

        /// <summary>
        /// Info logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        /// <param name="context">The object to relate the log to.</param>
        public static void LogInfo(System.Object message, UnityEngine.Object context)
        {
            _log(message, DebugLogType.INFO, context);
        }

        /// <summary>
        /// Warning logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        public static void LogWarning(System.Object message)
        {
            _log(message, DebugLogType.WARNING, null);
        }

        /// <summary>
        /// Warning logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        /// <param name="context">The object to relate the log to.</param>
        public static void LogWarning(System.Object message, UnityEngine.Object context)
        {
            _log(message, DebugLogType.WARNING, context);
        }

        /// <summary>
        /// Error logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        public static void LogError(System.Object message)
        {
            _log(message, DebugLogType.ERROR, null);
        }

        /// <summary>
        /// Error logger that logs standard info.
        /// </summary>
        /// <param name="message">The message to log out.</param>
        /// <param name="context">The object to relate the log to.</param>
        public static void LogError(System.Object message, UnityEngine.Object context)
        {
            _log(message, DebugLogType.ERROR, context);
        }
    }
}
