/*
 * Forwards messages at Info, Warn, Error and Fatal to Log.CloudTrace. CloudTrace writes them to
 * the cloud logger when one exists and mirrors them into the main log. Each level has a plain
 * overload and an exception overload, and PublishException picks one of them from an ExceptionType
 * value.
 */
using System;

namespace weldaVo.Utilities
{
    public static class CloudLog
    {
        public static void Info(string message)
        {
            Log.CloudTrace(log4net.Core.Level.Info, message);
        }

        public static void Info(string message, Exception exception)
        {
            Log.CloudTrace(log4net.Core.Level.Info, message, exception);
        }

        public static void Warn(string message)
        {
            Log.CloudTrace(log4net.Core.Level.Warn, message);
        }
        public static void Warn(string message, Exception exception)
        {
            Log.CloudTrace(log4net.Core.Level.Warn, message, exception);
        }

        public static void Error(string message)
        {
            Log.CloudTrace(log4net.Core.Level.Error, message);
        }

        public static void Error(string message, Exception exception)
        {
            Log.CloudTrace(log4net.Core.Level.Error, message, exception);
        }

        public static void Fatal(string message)
        {
            Log.CloudTrace(log4net.Core.Level.Fatal, message);
        }

        public static void Fatal(string message, Exception exception)
        {
            Log.CloudTrace(log4net.Core.Level.Fatal, message, exception);
        }

        /// <summary>
        /// Maps the ExceptionType to a level and logs message?.ToString(), so a null message object
        /// is passed on as a null string. Any other value, Debug included, only produces a warning
        /// on the main log. Anything thrown while logging is swallowed, so callers never see it.
        /// </summary>
        public static void PublishException(ExceptionType logType, Exception exception, object message)
        {
            try
            {
                switch (logType)
                {
                    case ExceptionType.Fatal:
                        Fatal(message?.ToString(), exception);
                        break;
                    case ExceptionType.Errors:
                        Error(message?.ToString(), exception);
                        break;
                    case ExceptionType.Warnings:
                        Warn(message?.ToString(), exception);
                        break;
                    case ExceptionType.Information:
                        Info(message?.ToString(), exception);
                        break;
                    default:
                        Log.Warn($"cloud logging does not support log type '{logType}'");
                        break;
                }
            }
            catch { /* no-op */ }
        }
    }
}
