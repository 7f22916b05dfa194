// Stand-in for the host's log: each entry goes to App_Data/logs/log.yyyyMMdd.txt and to standard error.
using System;
using System.IO;
using Sitecore.Configuration;

namespace Sitecore.Diagnostics
{
    public static class Log
    {
        private static readonly object Sync = new object();

        public static void Info(string message, object owner)
        {
            Write("INFO", message, null, owner);
        }

        /// <summary>
        /// Debug messages are always written here, since this stub has no log level setting; the
        /// host's log drops them when its configured level is above debug.
        /// </summary>
        public static void Debug(string message)
        {
            Write("DEBUG", message, null, null);
        }

        public static void Warn(string message, object owner)
        {
            Write("WARN", message, null, owner);
        }

        public static void Error(string message, object owner)
        {
            Write("ERROR", message, null, owner);
        }

        public static void Warn(string message, Exception exception, object owner)
        {
            Write("WARN", message, exception, owner);
        }

        public static void Error(string message, Exception exception, object owner)
        {
            Write("ERROR", message, exception, owner);
        }

        public static void Audit(object owner, string format, params string[] parameters)
        {
            Write("AUDIT", "(" + Context.User.Name + ") " + string.Format(format, parameters), null, owner);
        }

        private static void Write(string level, string message, Exception exception, object owner)
        {
            string line = string.Format("{0:HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, exception == null ? string.Empty : Environment.NewLine + exception);
            lock (Sync)
            {
                Console.Error.WriteLine(line);
                string folder = ConfigReader.MapPath("App_Data/logs");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "log." + DateTime.Now.ToString("yyyyMMdd") + ".txt"), line + Environment.NewLine);
            }
        }
    }

    public static class Assert
    {
        public static void ArgumentNotNull(object argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        public static void ArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            if (string.IsNullOrEmpty(argument))
                throw new ArgumentException("Null or empty argument", argumentName);
        }

        public static void ArgumentCondition(bool condition, string argumentName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, argumentName);
        }

        public static void IsNotNull(object value, string message)
        {
            if (value == null)
                throw new InvalidOperationException(message);
        }

        public static void IsNotNull(object value, string format, params object[] args)
        {
            if (value == null)
                throw new InvalidOperationException(string.Format(format, args));
        }

        public static void IsNotNull(object value, Type type, string format, params object[] args)
        {
            if (value == null)
                throw new InvalidOperationException(type.Name + " is null: " + string.Format(format, args));
        }

        public static void IsNotNullOrEmpty(string value, string message)
        {
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(message);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public static T ResultNotNull<T>(T result) where T : class
        {
            if (result == null)
                throw new InvalidOperationException("Result is null");
            return result;
        }
    }
}
