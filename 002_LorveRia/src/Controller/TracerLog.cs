using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace LorveRia.Controller
{

    /// <summary>
    /// Static log facade: writes through log4net and mirrors each message to ExternalSink when it
    /// is set.
    /// </summary>
    public static class TracerLog
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static string pathLog;

        /// <summary>
        /// Relais de logs vers un sink externe.
        /// </summary>
        public static Action<string, string> ExternalSink;

        private static void MirrorToSink(string level, string msg)
        {
            // Failures in the sink are swallowed so they cannot break logging.
            try { ExternalSink?.Invoke(level, msg); } catch { }
        }

        /// <summary>
        /// Initializes the log4net
        /// </summary>
        /// <param name="FolderLog">The folder log.</param>
        /// <param name="FileLog">The file log.</param>
        public static void IntializeLog4net(string FolderLog, string FileLog)
        {
            // Initializing log file
            string pathLogFolder = Path.Combine(FolderLog, "Logs");

            if (!Directory.Exists(pathLogFolder))
            {
                Directory.CreateDirectory(pathLogFolder);
            }

            string pLogFile = Path.Combine(pathLogFolder, FileLog);
            // Setting this here replaces the default path built from the assembly location.
            PathLog = pLogFile;

            PatternLayout layout = new PatternLayout("%date{yyyy-MM-dd HH:mm:ss,fff} [%thread] %-5level %logger [%class:%line] - %message %exception%newline");
            layout.ActivateOptions();
            RollingFileAppender appender = new RollingFileAppender
            {
                Name = "RollingFileAppender",
                File = pLogFile,
                AppendToFile = true,
                // avec preservelogfilename on a BelvarioPlayerLog_2020-10-29.txt & avec le staticName  BelvarioPlayerLog.txt remains always latest log
                RollingStyle = RollingFileAppender.RollingMode.Composite,
                DatePattern = "'_'yyyy-MM-dd",
                PreserveLogFileNameExtension = true,
                StaticLogFileName = true,
                MaxSizeRollBackups = 10,
                MaximumFileSize = "5MB",
                Layout = layout
            };
            // niveaux INFO à FATAL
            LevelRangeFilter rangeFilter = new LevelRangeFilter
            {
                LevelMin = Level.Info,
                LevelMax = Level.Fatal
            };
            appender.AddFilter(rangeFilter);
            appender.ActivateOptions();

            // The root is reset so that repeated initialisation does not stack appenders or
            // duplicate lines.
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Configured = false;
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Root.Level = Level.Info;
            hierarchy.Configured = true;
        }


        /// <summary>
        /// Full path of Log file.
        /// </summary>
        public static string PathLog
        {
            get
            {
                if (string.IsNullOrWhiteSpace(pathLog))
                {
                    string applipath = AssemblyInfoHelper.GetAssemblyLocation;
                    // The default file goes in the parent of the assembly's directory, not in the
                    // directory itself.
                    pathLog = Path.Combine(Directory.GetParent(Path.GetDirectoryName(applipath)).FullName, "BelvarioPlayerLog.log");
                }
                return pathLog;
            }
            set
            {
                pathLog = value;
            }
        }

        /// <summary>
        /// Writes the log debug.
        /// </summary>
        /// <param name="msg">The message.</param>
        public static void WriteLogDebug(string msg)
        {
            try
            {
                // Debug reaches the sink even when log4net has debug disabled, because the mirror
                // happens before the level check.
                MirrorToSink("DEBUG", msg);
                if (log == null || log.IsDebugEnabled == false)
                {
                    return;
                }

                log.Debug(msg + " - LocalDateTime: " + DateTime.Now.ToString());
            }
            catch (Exception ex)
            {
                if (log != null)
                    log.Error(msg, ex);
            }

        }

        /// <summary>
        /// Writes the log information.
        /// </summary>
        /// <param name="msg">The message.</param>
        public static void WriteLogInfo(string msg)
        {
            try
            {
                if (log != null)
                {
                    log.Info(msg + " - LocalDateTime: " + DateTime.Now.ToString());
                }

                MirrorToSink("INFO", msg);
            }
            catch (Exception ex)
            {
                if (log != null)
                    log.Error(msg, ex);
            }
        }

        /// <summary>
        /// Vide les tampons des appenders de logs
        /// </summary>
        public static void Flush(int timeoutMs = 2000)
        {
            try
            {
                foreach (log4net.Appender.IAppender appender in log4net.LogManager.GetRepository().GetAppenders())
                    if (appender is log4net.Appender.IFlushable flushable)
                        flushable.Flush(timeoutMs);
            }
            catch { }
        }


        /// <summary>
        /// Writes the log warn.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="exRemonte">The ex remonte.</param>
        public static void WriteLogWarn(string msg, Exception exRemonte)
        {
            try
            {
                if (log != null)
                {
                    log.Warn(msg + " - LocalDateTime: " + DateTime.Now.ToString(), exRemonte);
                }
                MirrorToSink("WARN", msg + (exRemonte != null ? " | ex: " + exRemonte.Message : string.Empty));
            }
            catch (Exception ex)
            {
                if (log != null)
                    log.Error(msg, ex);
            }
        }



        /// <summary>
        /// Writes the log error.
        /// </summary>
        /// <param name="exRemonte">The ex remonte.</param>
        /// <param name="msg">The message.</param>
        public static void WriteLogError(Exception exRemonte, string msg)
        {
            WriteLogError(msg, exRemonte);
        }

        /// <summary>
        /// Writes the log error.
        /// </summary>
        /// <param name="exRemonte">The ex remonte.</param>
        public static void WriteLogError(Exception exRemonte)
        {
            WriteLogError("No comment typed ERROR", exRemonte);
        }

        /// <summary>
        /// Writes the log error. Si exRemonte est null on logue un WARN.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="exRemonte">The ex remonte.</param>
        public static void WriteLogError(string msg, Exception exRemonte)
        {
            try
            {
                if (log != null)
                {
                    if (exRemonte != null)
                    {
                        log.Error(msg + " Date/Heure" + DateTime.Now.ToString(), exRemonte);
                    }
                    else
                    {
                        // msg sans ex: WARN fonctionnel, pas ERROR
                        log.Warn(msg + " (WriteLogError appelé sans exception) - LocalDateTime: " + DateTime.Now.ToString());
                    }
                }
                // The sink gets only the exception message; log4net gets the full exception.
                MirrorToSink(exRemonte != null ? "ERROR" : "WARN", msg + (exRemonte != null ? " | ex: " + exRemonte.Message : string.Empty));
            }
            catch (Exception ex)
            {
                if (log != null)
                    log.Error(msg, ex);
            }
        }

    }
}
