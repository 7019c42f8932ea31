using LorveRia.Diagnostics;
using LorveRia.Web;
using LorsaRo.Extensions;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Controller
{
    /// <summary>
    /// Gère les erreurs et notifications par email.
    /// </summary>
    /// <remarks>
    ///   1. Préfixe d'origine (<see cref="OriginTag"/>) sur les sujets des mails techniques
    ///   2. Rate limit configurable sur les emails
    ///   3. Anti-doublon : au-delà du quota pour une même erreur dans la fenêtre → pas d'email
    ///   4. Digest différé : erreurs supprimées envoyées en un seul mail consolidé
    /// </remarks>
    
    public static class ErrorController
    {
        /// <summary>
        /// Turns the diagnostic mail channel off for the rest of the process; nothing in this class
        /// sets DiagMailEnabled back to true. Calling it again when already off neither logs nor
        /// changes anything.
        /// </summary>
        static public void DisableDiagMail(string reason)
        {
            if (!DiagMailEnabled) return;
            DiagMailEnabled = false;
            // The log write sits in its own try/catch, so a logging failure can never stop the
            // channel from being disabled.
            try { TracerLog.WriteLogInfo("ErrorController : canal mail de diagnostic DESARME — " + reason); }
            catch { }
        }

        /// <summary>
        /// ConfigureErrorSmtp fills these fields, but the send paths shown here go through
        /// SmtpManager and never read them.
        /// </summary>
        static internal bool _hasErrorSmtpConfig;
        static internal string _errorSmtpHost;
        static internal int _errorSmtpPort;
        static internal bool _errorSmtpSsl;
        static internal string _errorSmtpFrom;
        static internal string _errorSmtpUser;
        static internal string _errorSmtpPassword;

        /// <summary>
        /// Retourne le sujet préfixé de la valeur d'origine.
        /// </summary>
        private static string WithOriginTag(string subject)
        {
            if (!string.IsNullOrWhiteSpace(OriginTag))
                return $"[{OriginTag}] {subject}";
            return subject;
        }

        /// <summary>
        /// Nouveau <see cref="MailMessage"/> de diagnostic : corps et sujet en UTF-8, expéditeur obtenu
        /// via SmtpManager.GetSender.
        /// </summary>
        static private MailMessage NewDiagMailMessage()
        {
            var m = new MailMessage
            {
                BodyEncoding = Encoding.UTF8,
                SubjectEncoding = Encoding.UTF8
            };
            // The sender comes from SmtpManager.GetSender. m.From is still null on a fresh
            // MailMessage, so the third argument is null here.
            m.From = SmtpManager.GetSender("Diag App SELNONOR", null, m.From?.Address);
            return m;
        }

        /// <summary>
        /// Sujet des mails DE DIAG, suffixé d'un IdentityShort COURT (<see cref="IdentityShort"/> :
        /// "hôte/ressource"). L'origine détaillée reste dans le corps (<see cref="IdentityOrigine"/>).
        /// </summary>
        static private string BuildDiagSubject(string core)
        {
            string subject = core;
            // "N/A" is the default value of IdentityShort, so it is left out of the subject until
            // a host sets a real value.
            if (!string.IsNullOrWhiteSpace(IdentityShort) && IdentityShort != "N/A")
                subject = subject + " | " + IdentityShort;
            // Line breaks are removed because a mail subject has to be a single line; the origin
            // tag is added before they are removed.
            return WithOriginTag(subject).ReplaceNewLine(string.Empty).Trim();
        }

        /// <summary>
        /// Configure le SMTP pour l'envoi direct des emails d'erreur.
        /// </summary>
        static public void ConfigureErrorSmtp(string host, int port, bool enableSsl,
                                               string from, string user, string password)
        {
            // A blank host leaves any earlier configuration untouched, and _hasErrorSmtpConfig
            // keeps its previous value.
            if (string.IsNullOrWhiteSpace(host)) return;

            _errorSmtpHost = host;
            // Zero or a negative port falls back to 587, the SMTP submission port.
            _errorSmtpPort = port > 0 ? port : 587;
            _errorSmtpSsl = enableSsl;
            _errorSmtpFrom = from;
            _errorSmtpUser = user;
            _errorSmtpPassword = password;
            _hasErrorSmtpConfig = true;
        }

        // ------------------------------------------------------------------
        // RATE LIMIT — anti-doublon + digest
        // ------------------------------------------------------------------

        /// <summary>Nombre maximum d'emails envoyés par fenêtre temporelle (par clé d'erreur).</summary>
        public const int DefaultMaxEmailsPerWindow = 3;

        /// <summary>Durée de la fenêtre de comptage en minutes (configurable via Initialize).</summary>
        public const int DefaultWindowDurationMinutes = 10;

        /// <summary>
        /// These are written under _rateLock in Initialize but read without it through the
        /// properties. Both values are always greater than zero.
        /// </summary>
        private static int _maxEmailsPerWindow = DefaultMaxEmailsPerWindow;
        private static int _windowDurationMinutes = DefaultWindowDurationMinutes;

        /// <summary>Nombre maximum d'emails par fenêtre actuellement appliqué.</summary>
        static public int MaxEmailsPerWindow
        {
            get { return _maxEmailsPerWindow; }
        }

        /// <summary>Durée de la fenêtre actuellement appliquée, en minutes.</summary>
        static public int WindowDurationMinutes
        {
            get { return _windowDurationMinutes; }
        }

        // Lock pour protéger l'accès concurrent
        private static readonly object _rateLock = new object();

        /// <summary>Clés ay format {exceptionType}::{targetSite} → nombre d'emails envoyés dans la fenêtre.</summary>
        private static readonly Dictionary<string, int> _countPerKey = new(StringComparer.Ordinal);

        /// <summary>Début de la fenêtre temporelle courante.</summary>
        private static DateTime _windowStart = DateTime.UtcNow;

        /// <summary>Erreurs supprimées quand le rate limit est atteint — reprises dans le digest.</summary>
        private static readonly ConcurrentQueue<(string ExceptionType, string Message)> _digestQueue = new();

        /// <summary>Timer de déclenchement du mail digest différé.</summary>
        private static Timer _digestTimer = null;
        // Dernier envoi lancé, attendu par FlushPendingErrorMailsAsync.
        private static Task? _lastSendTask = null;

        /// <summary>
        /// Caps the digest queue so a storm of errors cannot grow memory without bound; errors
        /// beyond 100 are dropped silently.
        /// </summary>
        private const int MaxDigestEntries = 100;

        /// <summary>
        /// Compteurs d'époque : chaque (re)programmation du digest incrémente cet entier ;
        /// le callback du Timer ignore toute invocation dont l'époque est périmée.
        /// Empêche qu'un Timer ré-armé dans la fenêtre mais déclenché trop tôt draine la queue avant.
        /// </summary>
        private static int _digestEpoch = 0;

        /// <summary>
        /// Initialise le rate limit. À appeler en Composition Root.
        /// </summary>
        static public void Initialize(int maxEmailsPerWindow, int windowDurationMinutes, string identityOrigine = null, string identityShort = null)
        {
            // Resetting the window also clears every per-key counter, so after Initialize each key
            // gets its full quota again.
            lock (_rateLock)
            {
                _maxEmailsPerWindow = maxEmailsPerWindow > 0 ? maxEmailsPerWindow : DefaultMaxEmailsPerWindow;
                _windowDurationMinutes = windowDurationMinutes > 0 ? windowDurationMinutes : DefaultWindowDurationMinutes;
                _windowStart = DateTime.UtcNow;
                _countPerKey.Clear();
            }
            // A null argument keeps the current identity, so Initialize can be called again to
            // change only the limits.
            if (identityOrigine != null)
                IdentityOrigine = identityOrigine;
            if (identityShort != null)
                IdentityShort = identityShort;
        }

        /// <summary>
        /// Errors are grouped by exception type plus declaring type, not by message. Two different
        /// messages thrown by the same class therefore share one quota.
        /// </summary>
        private static string GetErrorKey(Exception? ex, string? comment)
        {
            if (ex != null) return $"{ex.GetType().FullName}::{ex.TargetSite?.DeclaringType?.FullName ?? ex.Source ?? string.Empty}";
            var cmt = comment ?? string.Empty;
            // Warnings are keyed by their first 100 characters, so long warnings that share a
            // 100-character prefix count against the same quota.
            return $"Warning::{(cmt.Length > 100 ? cmt[..100] : cmt)}";
        }

        private static bool TryAcquireEmailSlot(string key)
        {
            lock (_rateLock)
            {
                var now = DateTime.UtcNow;
                // The window is fixed, not sliding: once it expires, all counts reset together on
                // the next call. With the defaults, a key can send 3 mails per 10 minutes.
                if ((now - _windowStart) > TimeSpan.FromMinutes(WindowDurationMinutes))
                {
                    _windowStart = now;
                    _countPerKey.Clear();
                }

                // An unknown key gives cnt = 0, so the first call for a new key always gets a
                // slot.
                _countPerKey.TryGetValue(key, out int cnt);
                if (cnt < MaxEmailsPerWindow)
                {
                    _countPerKey[key] = cnt + 1;
                    return true;
                }
                return false;
            }
        }

        private static void BufferSuppressedError(Exception? ex, string? comment)
        {
            // Count and Enqueue are not done atomically, so concurrent callers can push the queue
            // slightly past 100.
            if (_digestQueue.Count >= MaxDigestEntries) return;
            var exType = ex?.GetType().Name
                ?? ("Warning: " + (comment?.Length > 60 ? comment[..60] + "…" : comment ?? string.Empty));
            var detail = ex?.Message ?? comment ?? string.Empty;
            _digestQueue.Enqueue((exType, detail.Length > 200 ? detail[..200] : detail));
        }

        private static void ScheduleDigestTimer()
        {
            // Every accepted mail re-arms the timer and bumps the epoch. The digest is therefore
            // sent one window after the last mail that was actually sent.
            int epoch = Interlocked.Increment(ref _digestEpoch);
            var task = new Timer(_ => SendDigestIfNeeded(epoch), null, (int)TimeSpan.FromMinutes(WindowDurationMinutes).TotalMilliseconds, Timeout.Infinite);
            // Swaps in the new timer and disposes the old one. An old callback that still fires is
            // discarded by the epoch check.
            Interlocked.Exchange(ref _digestTimer, task)?.Dispose();
        }

        private static void SendDigestIfNeeded(int epoch)
        {
            // A stale epoch means a newer schedule exists, so this callback must not drain the
            // queue early.
            if (epoch != Volatile.Read(in _digestEpoch)) return;
            if (_digestQueue.IsEmpty) return;

            var entries = new List<(string, string)>();
            while (_digestQueue.TryDequeue(out var item))
                entries.Add(item);

            // The queue can be emptied by another caller, such as a concurrent flush, between the
            // IsEmpty check and the drain.
            if (entries.Count == 0) return;

            try
            {
                var byType = new Dictionary<string, List<string>>(StringComparer.Ordinal);
                foreach (var (exType, msg) in entries)
                {
                    // Each message is listed once per type, but the "×" count on the heading still
                    // includes the duplicates.
                    byType.TryAdd(exType, new List<string>());
                    if (!byType[exType].Contains(msg))
                        byType[exType].Add(msg);
                }

                var body = new StringBuilder();
                body.AppendLine($" DIGEST — {entries.Count} erreur(s) supprimée(s) par rate limit sur la dernière fenêtre de {WindowDurationMinutes} min.");
                body.AppendLine($"Date/Heure Local : {DateTime.Now.ToString(CultureInfo.InvariantCulture)}");
                body.AppendLine($"MachineName : {MachineName}");
                body.AppendLine($"{AssemblyInfoHelper.GetHostAppName} Version : {AssemblyInfoHelper.GetAppVersion}");
                // [IDENTITYORIGINE] : contexte d'origine des erreurs techniques dans ce digest (Exception).
                body.AppendLine($"CTX : {IdentityOrigine}");
                body.AppendLine(new string('-', 60));
                foreach (var kvp in byType)
                {
                    // For example, 5 entries with the same type and 2 distinct messages print
                    // "[Type] × 5" followed by 2 bullet lines.
                    body.AppendLine($"[{kvp.Key}] × {entries.FindAll(e => e.Item1 == kvp.Key).Count}");
                    foreach (var m in kvp.Value)
                        body.AppendLine($"  • {m}");
                }

                var mail = NewDiagMailMessage();
                mail.Subject = BuildDiagSubject($"DIGEST +{entries.Count} erreurs supprimées — {MachineName}");
                mail.Body = body.ToString();
                mail.IsBodyHtml = false;
                mail.To.Add("error@diagnostics.example");

                // The digest is not charged against the quota and does not re-arm the timer.
                DispatchTrackedSend(mail, "SendDigestIfNeeded");

            }
            catch (Exception exEmail)
            {
                TracerLog.WriteLogError(exEmail, "SendDigestIfNeeded ERROR");
            }
        }

        private static void DispatchTrackedSend(MailMessage mail, string failContext)
        {
            // Only the most recent send is kept. A flush waits for that one send, not for earlier
            // sends still in progress.
            Volatile.Write(ref _lastSendTask, Task.Run(() =>
            {
                try
                {
                    // Runs on a thread-pool thread, so SMTP latency never blocks the caller.
                    // Failures are only written to the log.
                    SmtpManager.SendMessageTask(mail, forceDefaultErrorSender: true);
                }
                catch (Exception ex)
                {
                    TracerLog.WriteLogError(ex, failContext + " — SMTP send failed");
                }
            }));
        }

        /// <summary>
        /// Envoie le digest en attente puis attend le dernier envoi lancé, au plus <paramref name="timeout"/>.
        /// </summary>
        public static async Task FlushPendingErrorMailsAsync(TimeSpan timeout)
        {
            try
            {
                // Passing the current epoch forces the pending digest to be sent now, without
                // waiting for the timer.
                SendDigestIfNeeded(Volatile.Read(in _digestEpoch));
                var lastTask = Volatile.Read(in _lastSendTask);
                if (lastTask != null)
                    await Task.WhenAny(lastTask, Task.Delay(timeout)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError(ex, "FlushPendingErrorMailsAsync");
            }
        }

        /// <summary>
        /// SubErrorText never returns null, so "No Error Details" is never actually produced.
        /// </summary>
        public static string GetErrorDetails(Exception MainEx)
        {
            var sb = SubErrorText(MainEx);
            return sb != null ? sb.ToString() : "No Error Details";
        }

        /// <summary>
        /// Sortie console d'une exception pour diagnostic local (sans effet).
        /// </summary>
        public static void WriteErrorConsole(Exception e, string comments = "")
        {
        }

        /// <summary>
        /// Ergonomie : sortie console pour diagnostic local (compilée en DEBUG uniquement, sans effet).
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteConsole(string comments)
        {
        }

        static private StringBuilder SubErrorText(Exception subex)
        {
            var sb = new StringBuilder();
            if (subex != null)
            {
                int idx = 0;
                try
                {
                    // Walks the whole InnerException chain, numbering each exception from 1.
                    while (subex != null)
                    {
                        idx++;
                        sb.Append("\r\n----------------------------------------\r\n");
                        sb.AppendLine("Exception Idx :" + idx);
                        sb.AppendLine("Exception Message : " + subex.Message);
                        // Wrapped separately so a failure at this step still lets the other fields
                        // be written.
                        try { sb.AppendLine("Exception Type : " + subex.GetType().FullName); }
                        catch (Exception ex) { TracerLog.WriteLogError("SubErrorText ERROR", ex); }
                        if (!string.IsNullOrWhiteSpace(subex.Source))
                            sb.AppendLine("Exception Source : " + subex.Source);
                        if (!string.IsNullOrWhiteSpace(subex.TargetSite?.Name))
                            sb.AppendLine("Exception TargetSite Name : " + subex.TargetSite?.Name);
                        if (!string.IsNullOrWhiteSpace(subex.StackTrace))
                            sb.AppendLine("Exception StackTrace : " + subex.StackTrace);
                        var sqlex = subex as SqlException;
                        if (sqlex != null && !string.IsNullOrWhiteSpace(sqlex.Procedure))
                        {
                            sb.AppendLine("SqlException proc name :" + sqlex.Procedure);
                            sb.AppendLine("SqlException Server :" + sqlex.Server);
                        }
                        subex = subex.InnerException;
                    }
                }
                catch (Exception exT)
                {
                    sb.Append("\r\n----------------------------------------\r\n");
                    sb.AppendLine("attention erreur SubErrorText" + exT.Message);
                    TracerLog.WriteLogError("SubErrorText ERROR", exT);
                }
            }
            return sb;
        }

        static public bool IsKindOfHTTPException(Exception exception)
        {
            if (exception == null) return false;
            if (exception is HttpRequestException) return true;
            // A stack trace containing CheckVirtualFileExists is also treated as an HTTP error, so
            // those exceptions do not send mail either.
            if (exception.StackTrace != null && exception.StackTrace.Contains("CheckVirtualFileExists", StringComparison.InvariantCultureIgnoreCase))
                return true;
            if (exception.InnerException != null)
                return IsKindOfHTTPException(exception.InnerException);
            return false;
        }

        static private string _machinename = string.Empty;
        static public string MachineName
        {
            get
            {
                // The value is cached after the first read. If the read fails, the fallback text
                // is cached as well and the read is not retried.
                if (string.IsNullOrEmpty(_machinename))
                {
                    try { _machinename = Environment.MachineName; }
                    catch { _machinename = "NA CAN'T get MachineName"; }
                }
                return _machinename;
            }
        }

        static private string __UserDomainName = string.Empty;
        static public string UserDomainName
        {
            get
            {
                if (string.IsNullOrEmpty(__UserDomainName))
                {
                    try { __UserDomainName = Environment.UserDomainName; }
                    catch { __UserDomainName = "NA CAN'T get UserDomainName"; }
                }
                return __UserDomainName;
            }
        }

        static private string ___GetHostName = string.Empty;
        static public string GetHostName
        {
            get
            {
                if (string.IsNullOrEmpty(___GetHostName))
                {
                    try { ___GetHostName = System.Net.Dns.GetHostName(); }
                    catch { ___GetHostName = "NA CAN'T get GetHostName"; }
                }
                return ___GetHostName;
            }
        }

        /// <summary>
        /// [IDENTITYORIGINE] — contexte d'origine pour le corps des mails techniques.
        /// Mis à jour par le host au démarrage (<see cref="Initialize"/>).
        /// </summary>
        static public string IdentityOrigine = "N/A";

        /// <summary>
        /// [IDENTITYORIGINE] — « hôte/ressource » court pour le SUJET des mails de DIAG.
        /// IdentityOrigine reste l'origine détaillée dans le corps.
        /// </summary>
        static public string IdentityShort = "N/A";

        /// <summary>
        /// Origine pour étiqueter les sujets des mails ERREUR/DIAG (null : pas de préfixe).
        /// </summary>
        static public string? OriginTag = null;

        /// <summary>
        /// [MAIL-SOLID] — désarmement du canal mail de diagnostic.
        /// </summary>
        static public bool DiagMailEnabled = true;

        // ==================================================================
        // ManagedMailWarning / ManagedMailError
        // Remontée d'abord au collecteur externe s'il est branché, sinon envoi SMTP via SmtpManager.
        // ==================================================================

        /// <summary>
        /// WARNINGS
        /// </summary>
        static public void ManagedMailWarning(string comment = "", string SourceTitle = "", string Context = "", string host = "")
        {
            ManagedMailError(null, comment, SourceTitle, Context, host);
        }

        /// <summary>
        /// ERRORS
        /// </summary>
        static public void ManagedMailError(Exception objErr, string comment)
        {
            ManagedMailError(objErr, comment, string.Empty);
        }

        /// <summary>
        /// ERRORS
        /// </summary>
        static public void ManagedMailError(string comment, Exception objErr)
        {
            ManagedMailError(objErr, comment, string.Empty);
        }

        static public string ToStringFields(object obj)
        {
            return JsonSerializer.Serialize(obj, new JsonSerializerOptions { WriteIndented = true });
        }

        static public void ManagedMailError(Exception? objErr, string comment, string SourceTitle, string Context = "", string host = "", bool blockHttpException = true, object? detailsObj = null)
        {


            try
            {
                // Remonté d'abord intégralement au collecteur externe, si branché.
                bool reporterHandled = false;
                try
                {
                    var reporter = ExceptionReportingHub.Reporter;
                    if (reporter != null)
                    {
                        // When a reporter is present, a null exception is reported as a plain
                        // message.
                        if (objErr != null) reporter.CaptureException(objErr, comment);
                        else reporter.CaptureMessage(comment);
                        // The flag is only set once capture has completed; if capture throws, the
                        // catch below resets it so mail is still sent.
                        reporterHandled = true;
                    }
                }
                catch
                {
                    // le collecteur externe ne doit jamais casser le drapeau d'envoi du mail
                    reporterHandled = false;
                }

                // TracerLog — granularité : ERROR si Exception, INFO si Warning
                if (objErr != null)
                {
                    // Logging always happens, even when mail is later blocked by the HTTP filter,
                    // the reporter, the disabled switch or the quota.
                    TracerLog.WriteLogError(comment, objErr);
                    // HTTP errors return before the quota and digest steps, so they are never
                    // counted and never appear in a digest.
                    if (blockHttpException && IsKindOfHTTPException(objErr))
                    {
                        TracerLog.WriteLogError(objErr, "no mails sent exception http");
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(SourceTitle))
                        SourceTitle = objErr.TargetSite?.DeclaringType != null
                            ? objErr.TargetSite.DeclaringType.FullName + "." + objErr.TargetSite.Name
                            : objErr.Source;
                }
                else
                {
                    // ! Pas de blocage pour les warnings — TracerLog trace tout
                    TracerLog.WriteLogInfo(comment);
                }

                // le collecteur externe a déjà pris en charge l'erreur — pas d'envoi mail doublon
                if (reporterHandled) return;

                // When mail is disabled, errors are neither counted nor buffered for the digest.
                if (!DiagMailEnabled) return;

                // FILTRE : quota d'emails par type+TargetSite dans la fenêtre, au-delà → digest
                if (!TryAcquireEmailSlot(GetErrorKey(objErr, comment)))
                {
                    BufferSuppressedError(objErr, comment);
                    TracerLog.WriteLogError(objErr, $"Email supprimé — rate limit ({MaxEmailsPerWindow}/{WindowDurationMinutes} min), mis en digest différé.");
                    return;
                }

                ScheduleDigestTimer();

                var titleEmail = objErr == null ? " WARNING/INFO " : " ERROR ";

                var sb = new StringBuilder();
                sb.AppendLine(titleEmail);
                sb.AppendLine("Date/Heure Local : " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
                sb.AppendLine("CLR Version :" + Environment.Version?.ToString());
                sb.AppendLine("MachineName :" + MachineName);
                sb.AppendLine("UserDomainName :" + UserDomainName);
                sb.AppendLine("GetHostName :" + GetHostName);
                if (objErr != null)
                {
                    sb.AppendLine("Source :" + objErr?.Source);
                    sb.AppendLine("Type :" + objErr?.GetType()?.Name);
                }
                sb.AppendLine(AssemblyInfoHelper.GetHostAppName + " Version (sender) :" + AssemblyInfoHelper.GetAppVersion);
                // [IDENTITYORIGINE] : contexte d'origine
                sb.AppendLine("CTX");
                sb.AppendLine(IdentityOrigine);
                sb.Append("\r\n----------------------------------------\r\n");

                if (objErr != null)
                {
                    sb.Append(GetErrorDetails(objErr));
                    sb.Append("\r\n----------------------------------------\r\n");
                }
                if (!string.IsNullOrWhiteSpace(Context))
                {
                    sb.Append("Context : " + Context);
                    sb.Append("\r\n----------------------------------------\r\n");
                }
                if (!string.IsNullOrWhiteSpace(comment))
                {
                    sb.AppendLine("Comment : " + comment);
                    sb.Append("\r\n----------------------------------------\r\n");
                }
                if (detailsObj != null)
                {
                    sb.AppendLine("Obj : " + ToStringFields(detailsObj));
                    sb.Append("\r\n----------------------------------------\r\n");
                }

                var msg = sb.ToString();
                var mail = NewDiagMailMessage();

                var simpleTitle = titleEmail.TrimStart();
                simpleTitle = !string.IsNullOrWhiteSpace(SourceTitle)
                    ? simpleTitle + " - " + SourceTitle
                    : simpleTitle;
                mail.Subject = BuildDiagSubject(simpleTitle);
                mail.Body = msg;
                mail.IsBodyHtml = false;
                mail.To.Add("error@diagnostics.example");

                DispatchTrackedSend(mail, "ManagedMailError");
            }
            catch (Exception exEmail)
            {
                // Catches everything thrown while building or dispatching the mail, so
                // ManagedMailError itself never throws.
                TracerLog.WriteLogError(exEmail, "no mails sent excption http");
            }
        }

        /// <summary>
        /// Envoi manuel d'un e-mail de test (bouton « Envoyer un e-mail de test »).
        /// Même destinataire, même sujet préfixé et même bloc CTX que
        /// <see cref="ManagedMailError(Exception?, string, string, string, string, bool, object?)"/>, mais ne consomme PAS
        /// le quota (pas d'appel à <see cref="TryAcquireEmailSlot"/>) et envoie directement via SmtpManager.
        /// </summary>
        static public bool SendTestErrorMail(string comment, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                var mail = NewDiagMailMessage();
                mail.Subject = BuildDiagSubject("TEST manuel envoi mail erreur");

                var sb = new StringBuilder();
                sb.AppendLine("Test manuel déclenché depuis la fenêtre de configuration (onglet Test / Dev).");
                sb.AppendLine("Date/Heure Local : " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
                sb.AppendLine("MachineName : " + MachineName);
                sb.AppendLine(AssemblyInfoHelper.GetHostAppName + " Version : " + AssemblyInfoHelper.GetAppVersion);
                // [IDENTITYORIGINE] : même bloc CTX que ManagedMailError (mode test manuel inclus).
                sb.AppendLine("CTX");
                sb.AppendLine(IdentityOrigine);
                if (!string.IsNullOrWhiteSpace(comment))
                    sb.AppendLine("Comment : " + comment);

                mail.Body = sb.ToString();
                mail.IsBodyHtml = false;
            
                mail.To.Add("error@diagnostics.example");

                // The send happens synchronously on the caller's thread, so the result and
                // errorMessage reflect this one attempt. DiagMailEnabled is not checked.
                SmtpManager.SendMessageTask(mail, forceDefaultErrorSender: true);
                
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                TracerLog.WriteLogError(ex, "SendTestErrorMail ERROR");
                return false;
            }
        }
    }
}
