/*
 * Filters messages against a severity threshold before passing them to Sitecore's Log, inserting
 * each message into a shared format string. The threshold can come from a string, parsed
 * case-insensitively with a fallback.
 */
using System;
using Sitecore.Diagnostics;

namespace Sitecore.Integration.Common
{
    public class LogHelper
    {
        /// <summary>
        /// Falls back to Warn when the string does not parse.
        /// </summary>
        public LogHelper(string level, string messageFormat) : this(level, LogginLevel.Warn, messageFormat)
        {
        }

        public LogHelper(string level, LogginLevel defaultLevel, string messageFormat)
        {
            LogginLevel parsedLevel;
            // Case-insensitive, so "error" gives Error; null or unknown names use defaultLevel.
            if (!Enum.TryParse(level, true, out parsedLevel))
                parsedLevel = defaultLevel;

            Level = parsedLevel;
            MessageFormat = messageFormat;
        }

        public LogHelper(LogginLevel level, string messageFormat)
        {
            Level = level;
            MessageFormat = messageFormat;
        }

        public LogginLevel Level { get; private set; }
        public string MessageFormat { get; private set; }

        public void Error(string message, object owner)
        {
            Error(message, null, owner);
        }

        public void Error(string message, Exception exception, object owner)
        {
            if (Level >= LogginLevel.Error)
                Log.Error(string.Format(MessageFormat, message), exception, owner);
        }

        public void Warn(string message, object owner)
        {
            Warn(message, null, owner);
        }

        public void Warn(string message, Exception exception, object owner)
        {
            // Passes for Warn and Info, because the enum values rise from Disable (0) to Info (3).
            if (Level >= LogginLevel.Warn)
                Log.Warn(string.Format(MessageFormat, message), exception, owner);
        }

        public void Info(string message, object owner)
        {
            // Info is the highest value, so only that setting writes info messages.
            if (Level == LogginLevel.Info)
                Log.Info(string.Format(MessageFormat, message), owner);
        }

        /// <summary>
        /// The checks compare these values numerically, so a higher member also logs every lower
        /// severity.
        /// </summary>
        public enum LogginLevel
        {
            Disable = 0,
            Error,
            Warn,
            Info
        }
    }
}
