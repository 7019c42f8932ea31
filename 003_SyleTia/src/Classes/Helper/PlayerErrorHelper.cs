/*
 * Provides the player's static entry point for error reporting and logging. The log methods pass
 * straight to TracerLog. SendError builds a device-identity title, drops cancellations and
 * locked-database SQLite errors, then forwards the rest to ErrorController as an error mail.
 * GetLogContextInfo turns the current settings into a multi-line context block. Neither method
 * lets its own failures escape: GetLogContextInfo reports them through SendError, and SendError
 * falls back to an info log line.
 */
using LorveRia;
using LorveRia.Controller;
using Microsoft.Data.Sqlite;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Helper pour les erreurs spécifiques au player
/// </summary>
public static class PlayerErrorHelper
{
    public static string GetLogContextInfo()
    {
        // Stays empty if formatting throws; "NoSettingsYet" is returned only when settings are
        // null.
        string result = string.Empty;
        try
        {
            string resultFormatedStr;
            if (SettingsHelper.AppSettings is not null)
            {
                // Placeholder {0} is the newline, so each field starts its own line; {2} is the
                // app version followed by the compile mode in parentheses.
                string correlationStr = "{0}Root : {1} {0}Version Common : {2} {0}ImmatDevice : {3} {0}LibelleDevice : {4} {0}Player_IDDevice : {5}" +
                                        "{0}AppUpdateURL : {6}{0}IDCompte : {7} {0}IDSite : {8} {0}AppFullName : {9}{0}PlayerVersion : {10}{0}OSVersion : {11}";


                resultFormatedStr = string.Format(correlationStr,
                                                  Environment.NewLine,
                                                  SettingsHelper.AppSettings.serverRoot,
                                                  AssemblyInfoHelper.GetAppVersion + "(" + AssemblyInfoHelper.GetAppCompileMode + ")",
                                                  SettingsHelper.AppSettings.ImmatDevice,
                                                  SettingsHelper.AppSettings.LibelleDevice,
                                                  SettingsHelper.AppSettings.DeviceID,
                                                  SettingsHelper.AppSettings.UpdateURL,
                                                  SettingsHelper.AppSettings.IDCompte,
                                                  SettingsHelper.AppSettings.IDSite,
                                                  PlayerAppHelper.GetAppFullName,
                                                  SettingsHelper.AppSettings.PlayerVersion,
                                                  OSVersionInfo.GetOSVersionInfo().FullName);
            }
            else
            {
                resultFormatedStr = "NoSettingsYet";
            }
            result = resultFormatedStr;
        }
        catch (Exception ex)
        {
            SendError(ex, "GetLogContextInfo ERROR");
        }

        return result;
    }


    public static void SendError(string comment, Exception exception = null, string? title = null)
    {
        // Titre du mail d'erreur : renseigné avec l'identité du player uniquement si l'appelant ne l'a pas fourni.
        try
        {
            // A title is built only when the caller gave none and DeviceID is above zero; a null
            // AppSettings makes the comparison false, so the title then stays blank. Failures here
            // are ignored so that the mail is still sent.
            if (string.IsNullOrWhiteSpace(title))
            {
                if (SettingsHelper.AppSettings?.DeviceID > 0)
                {
                    title = SettingsHelper.AppSettings.LibelleDevice + " ver." + SettingsHelper.AppSettings.PlayerVersion + " AccountID: " + SettingsHelper.AppSettings.IDCompte.ToString() + " SiteID: " + SettingsHelper.AppSettings.IDSite.ToString() + " deviceID: " + SettingsHelper.AppSettings.DeviceID.ToString();
                }
            }
        }
        catch
        {
            //silence.
        }


        try
        {
            // No mail is sent for a cancellation. None is sent for an AggregateException whose
            // inner exceptions are all cancellations either, and that includes one with no inner
            // exceptions, because All returns true on an empty set.
            if (exception is OperationCanceledException)
                return;

            if (exception is AggregateException aggEx && aggEx.InnerExceptions.All(e => e is OperationCanceledException))
                return;


            if (exception is SqliteException sqlEx)
            {
                // Locked-database errors are matched by a case-insensitive substring of the
                // message and silently dropped.
                if (sqlEx.Message.Contains("database is locked", StringComparison.InvariantCultureIgnoreCase))
                    return;
            }

            // A null exception still goes through, so the mail carries only the comment.
            ErrorController.ManagedMailError(exception, comment, title, "", "");
        }
        catch (Exception ex)
        {
            // If sending fails, only the failure message is logged, not the original error.
            WriteLogInfo("SendError erreur: " + ex.Message);
        }
    }

    public static void SendError(Exception exception, string comment, string? title = null)
    {
        // Only reorders the arguments; the filtering and title logic above apply unchanged.
        SendError(comment, exception, title);
    }

    /// <summary>
    /// Envoi manuel de l'email de test d'erreur déclenché depuis Config.
    /// </summary>
    public static bool SendTestErrorMail(out string errorMessage)
    {
        return ErrorController.SendTestErrorMail(
            "Test manuel depuis Config (onglet Test / Dev)", out errorMessage);
    }


    #region old log

    public static void WriteLogError(Exception exception, string comment)
    {
        TracerLog.WriteLogError(exception, comment);
    }

    /// <summary>
    /// Maps to the same TracerLog call as the overload above; the exception may be null.
    /// </summary>
    public static void WriteLogError(string comment, Exception exception = null)
    {
        TracerLog.WriteLogError(exception, comment);
    }

    public static void WriteLogError(Exception exception)
    {
        TracerLog.WriteLogError(exception);
    }

    public static void WriteLogInfo(string comment)
    {
        TracerLog.WriteLogInfo(comment);
    }

    public static void WriteLogDebug(string comment)
    {
        TracerLog.WriteLogDebug(comment);
    }

    /// <summary>
    /// Drain synchrone borné du tracer (2 s).
    /// </summary>
    public static void FlushLogs()
    {
        // Blocks the caller for at most 2000 ms while pending log entries are drained.
        TracerLog.Flush(timeoutMs: 2000);
    }
    #endregion
}
