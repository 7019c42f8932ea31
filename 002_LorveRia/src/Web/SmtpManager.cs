/*
 * Builds and sends HTML mail with a plain-text copy. P_EmailSender parses a semicolon-separated
 * recipient list and has PBuildMailMessage fill a template, embed remote images as inline
 * resources and add the default hidden copy. It then hands the message to SendMessageTask on a
 * background task. SendMessageTask replaces the client's configured host only when it is empty or
 * the error sender is forced, choosing error settings, then those stored by ConfigureDefaultSmtp,
 * then built-in constants. The static default fields are shared by GetSender and SendMessageTask,
 * so ConfigureDefaultSmtp must run before mail is built for them to apply.
 */
using LorsaRo.Enums.Compte;
using LorsaRo.Extensions;
using LorveRia.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Net.Mime;
using System.Threading.Tasks;

namespace LorveRia.Web
{
    public static class SmtpManager
    {
        public const string MSG_Header_ID = "Msg-Identifier";
        public const string PostMaster = "no_reply@mailer.example";
        private const string PostSMTP = "ssl0.ovh.net";
        private const string PostPWD = "<SMTP_PASSWORD>";
        private const short PostPort = 587;
        private const string resourceeMailNameSpace = "LorveRia.CommonResources.EmailTpl";
        static List<MailAddress> _DefaultEmailBCC;

        /// <summary>
        /// Stays false until ConfigureDefaultSmtp receives a non-blank host. While false, GetSender
        /// and SendMessageTask ignore the other default fields.
        /// </summary>
        internal static bool _hasDefaultSmtpConfig = false;
        internal static string _defaultSmtpHost;
        internal static int _defaultSmtpPort;
        internal static bool _defaultSmtpSsl;
        internal static string _defaultSmtpFrom;
        internal static string _defaultSmtpUser;
        internal static string _defaultSmtpPassword;
        public static void ConfigureDefaultSmtp(string host, int port, bool enableSsl, string from, string user, string password)
        {
            // A blank host leaves any earlier configuration, including the flag, untouched.
            if(string.IsNullOrWhiteSpace(host))
                return;
            _defaultSmtpHost = host;
            // A zero or negative port falls back to the PostPort constant, so port 0 gives 587.
            _defaultSmtpPort = port > 0 ? port : PostPort;
            _defaultSmtpSsl = enableSsl;
            _defaultSmtpFrom = from;
            _defaultSmtpUser = user;
            _defaultSmtpPassword = password;
            _hasDefaultSmtpConfig = true;
        }
        /// <summary>
        /// A blank label falls back by account type: only AlriTor gets "AlriTor", and any
        /// other type or null gets "BrataVex".
        /// </summary>
        public static MailAddress GetSender(string LibelleSender, CompteType? compteType = null,string defaultFromAdress=null)
        {
            if(string.IsNullOrWhiteSpace(LibelleSender))
                LibelleSender = compteType == CompteType.AlriTor ? "AlriTor" : "BrataVex";

            // The configured sender is offered to ResolveFromAddress only once defaults exist;
            // otherwise it gets null.
            return new MailAddress(ResolveFromAddress(defaultFromAdress,_hasDefaultSmtpConfig?_defaultSmtpFrom:null),LibelleSender);
        }

        /// <summary>
        /// Precedence is: a non-blank explicit address, returned as given; else the configured
        /// address, trimmed, if it passes IsValidEmail; else the PostMaster constant.
        /// </summary>
        public static string ResolveFromAddress(string defaultFromAdress,string configuredFromAddress)
        {
            if(!string.IsNullOrWhiteSpace(defaultFromAdress))
                return defaultFromAdress;

            if(configuredFromAddress.IsValidEmail())
                return configuredFromAddress.Trim();

            return PostMaster;
        }
        public static List<MailAddress> DefaultEmailBCC
        {
            get
            {
                // Created on first read; later reads return the same list instance, so changes to
                // it reach every later message.
                if (_DefaultEmailBCC == null)
                    _DefaultEmailBCC = new List<MailAddress>() { new MailAddress("support@mailer.example") };
                return _DefaultEmailBCC;
            }
        }

        /// <summary>
        /// Passes no sender, so the From comes from GetSender during the build.
        /// </summary>
        public static bool EmailSender(string ListDetinataires, string body, string subject, bool addSignature, CompteType? mode, string LNG)
        {
            return P_EmailSender(ListDetinataires, body, subject, addSignature, mode, LNG, null);
        }
        /// <summary>
        /// The given sender is used only when CanOverrideFromInMail is true and the address is not
        /// null; otherwise the default sender applies.
        /// </summary>
        public static bool EmailSender(string ListDetinataires, string body, string subject, bool addSignature, CompteType? mode, string LNG, System.Net.Mail.MailAddress adresssender,bool CanOverrideFromInMail)
        {
            return P_EmailSender(ListDetinataires, body, subject, addSignature, mode, LNG, adresssender,CanOverrideFromInMail);
        }
        private static bool P_EmailSender(string ListDetinataires, string body, string subject, bool addSignature, CompteType? mode, string LNG, System.Net.Mail.MailAddress adress,bool CanOverrideFromInMail=false)
        {
            // True means only that the message was built and queued. Send failures happen later on
            // the background task and are logged there, not returned here.
            bool bOk = true;
            try
            {

                if (!string.IsNullOrEmpty(ListDetinataires))
                {
                    List<System.Net.Mail.MailAddress> ListeToMails = new List<System.Net.Mail.MailAddress>();
                    foreach (string strTo in ListDetinataires.Split(";", StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (strTo.Trim().IsValidEmail())
                        {
                            System.Net.Mail.MailAddress ToAdress = new System.Net.Mail.MailAddress(strTo.Trim());
                            if (!ListeToMails.Contains(ToAdress))
                            {
                                ListeToMails.Add(ToAdress);
                            }
                        }
                    }

                    var message = BuildMailMessage(subject, body, ListeToMails.Distinct().ToList(), addSignature, mode, LNG, CanOverrideFromInMail&&adress!=null? adress:null, DefaultEmailBCC);
                    
                    // Task de cloture, on envoi le même mail à chaque destinataires
                    System.Threading.Tasks.Task.Factory.StartNew(() => {
                        // The message, including image downloads, is built on the calling thread.
                        // Only the send runs in the background, and that step disposes the
                        // message.
                        SendMessageTask(message);
                    });
                }
                else
                {
                    // A null or empty recipient string returns false without building anything.
                    bOk = false;
                    TracerLog.WriteLogInfo("emailSender bOk is False");
                }
            }
            catch (Exception ex)
            {
                // Build failures go to ErrorController and return false.
                bOk = false;
                ErrorController.ManagedMailError(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return bOk;
        }
        public static MailMessage BuildMailMessage(string subject, string body, List<MailAddress> to, bool AddSignature, CompteType? mode, string LNG, MailAddress mailfromadress, List<MailAddress> blindcopyto,bool BrandedMode=true)
        {
            return PBuildMailMessage(subject, body, to, AddSignature, mode, LNG, mailfromadress, blindcopyto,BrandedMode);
        }
        /// <summary>
        /// When branded, the template is chosen by account type; non-branded mode forces
        /// AddSignature off. string.Format passes three arguments: the subject, the body with line
        /// breaks turned into &lt;br /&gt;, and the signature or an empty string.
        /// </summary>
        private static MailMessage PBuildMailMessage(string subject, string body, List<MailAddress> to, bool AddSignature, CompteType? mode, string LNG, MailAddress mailfromadress=null, List<MailAddress> blindcopyto=null,bool BrandedMode=true)
        {
            string tpl;
            if (BrandedMode)
            {
                if (mode == CompteType.BrataVex)
                {
                    tpl = UsefullCommon.GetEmbeddedResource(resourceeMailNameSpace, "TplBrataVex.html");
                }
                else if (mode == CompteType.AlriTor)
                {
                    tpl = UsefullCommon.GetEmbeddedResource(resourceeMailNameSpace, "TplAlriTor.html");
                }
                else
                {
                    tpl = UsefullCommon.GetEmbeddedResource(resourceeMailNameSpace, "TplAll.html");
                }
            }
            else
            {
                AddSignature = false;
                tpl = UsefullCommon.GetEmbeddedResource(resourceeMailNameSpace, "TplNotBranded.html");
            }

            // The signature fragment is loaded even in non-branded mode, because the plain copy
            // also appends it whenever AddSignature is set.
            string template = UsefullCommon.GetEmbeddedResource(resourceeMailNameSpace, "TplSignatureAll.html");

            MailMessage mail = new MailMessage();
            mail.IsBodyHtml = true;
            // Line breaks are stripped before trimming, so the subject stays on one header line.
            mail.Subject = subject.ReplaceNewLine(string.Empty).Trim();
            mail.BodyEncoding = System.Text.Encoding.UTF8;
            mail.SubjectEncoding = System.Text.Encoding.UTF8;
            // Each message carries a fresh identifier header prefixed with IZMail-.
            mail.Headers.Add(MSG_Header_ID, "IZMail-"+ Guid.NewGuid().ToString());
            // The plain copy drops tags with a regex and then decodes entities. For example,
            // "<b>A</b> &amp; B" becomes "A & B".
            AlternateView avPlain = AlternateView.CreateAlternateViewFromString(
            Regex.Replace(body + (AddSignature?(Environment.NewLine+Environment.NewLine + template):string.Empty), "<[^>]+?>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled).Trim().Trim(Environment.NewLine).StrHTMLDecode()
            , Encoding.UTF8, "text/plain");

            // The formatted HTML goes through image embedding. If that step returns null, the
            // message carries only the plain view.
            AlternateView avHtml = RenderHTMLContentWithLinkedResources(
            string.Format(tpl,
                subject,
                body.ReplaceNewLine("<br />"),
                AddSignature ? template : string.Empty
                ).Trim().Trim(Environment.NewLine));

            // The plain view is added first, because in multipart/alternative the last part is the
            // preferred one, so HTML goes after it.
            mail.AlternateViews.Add(avPlain);

            if (avHtml != null)
            {
                mail.AlternateViews.Add(avHtml);
            }

            // Without an explicit sender, GetSender gets a null label, so the label falls back by
            // account type. Whatever From the new message already carries, if any, is passed as
            // the explicit address.
            mail.From = (mailfromadress != null) ? mailfromadress : GetSender(null, mode, mail.From?.Address);
            if (to != null && to.Count > 0)
            {
                foreach (System.Net.Mail.MailAddress adr in to)
                {
                    // Recipients already in To are skipped; the Bcc loop below does the same.
                    if (!mail.To.Contains(adr))
                    {
                        mail.To.Add(adr);
                    }
                }
            }

            if (blindcopyto != null)
            {
                foreach (System.Net.Mail.MailAddress adr in blindcopyto)
                {
                    if (!mail.Bcc.Contains(adr))
                    {
                        mail.Bcc.Add(adr);
                    }
                }
            }
            return mail;
        }
        /// <summary>
        /// Downloads the image bytes, then sends a second request only to read its Content-Type.
        /// The type starts as "image/jpeg", is replaced by the request's Accept header text, and
        /// then by the response type when one is present. On failure the resource is null, the type
        /// is whatever was reached, and the error goes to ErrorController.
        /// </summary>
        public static async Task<Tuple<LinkedResource,string>> GetLinkedResourceAsync(string imgurl)
        {
            string contentType = "image/jpeg";
            LinkedResource linkedResource = null;
            try
            {
                using (HttpClientHandler handler = new HttpClientHandler())
                {
                    using (HttpClient client = new HttpClient(handler))
                    {
                        // Requests accept a cached copy up to 90 minutes old.
                        client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() { MaxAge = TimeSpan.FromMinutes(90) };
                        byte[] imageBytes = await client.GetByteArrayAsync(imgurl).ConfigureAwait(false);
                        contentType = client.DefaultRequestHeaders.Accept.ToString();
                        var response = await client.GetAsync(imgurl).ConfigureAwait(false);
                        if (response.Content.Headers.ContentType != null)
                            contentType = response.Content.Headers.ContentType.ToString();

                        // The memory stream belongs to the LinkedResource and is released when
                        // DisposeMailMessage disposes that resource.
                        linkedResource = new LinkedResource(new MemoryStream(imageBytes), contentType);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, "ERROR downloading image from " + imgurl);
            }
            return new Tuple<LinkedResource, string> (linkedResource, contentType);
        }

        /// <summary>
        /// Replaces each distinct absolute http(s) image source with a cid: reference to an
        /// embedded copy, numbered from zero in order of first success. For example, two tags
        /// sharing one URL plus a third URL give IZEmbeddedContent_0 and IZEmbeddedContent_1.
        /// Relative sources and failed downloads keep their original src.
        /// </summary>
        static AlternateView RenderHTMLContentWithLinkedResources(string htmlct)
        {
            string remoteReplacedHtmlContent = htmlct;
            AlternateView avHtml;
            try
            {
                int emed = 0;

                //pattern where you will find images
                string pattern = "<img.+?src=[\"'](.+?)[\"'].+?>";
                // The pattern needs at least one character between "img" and src and after the
                // closing quote; group 1 captures the quoted URL.
                MatchCollection matches = Regex.Matches(htmlct, pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
                Dictionary<string, LinkedResource> ResourcesReplaced = new Dictionary<string, LinkedResource>();
                foreach (Match match in matches)
                {
                    string val = match.Groups[1].Value;

                    // The dictionary key stops a URL from being downloaded twice.
                    if (val.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) && Uri.TryCreate(val, UriKind.Absolute, out Uri imgurl) && !ResourcesReplaced.ContainsKey(val))
                    {
                        try
                        {

                            // Blocks on the async download, because this rendering path is
                            // synchronous.
                            var tpResult = Tools.AsyncUtil.RunSync(() => GetLinkedResourceAsync(imgurl.ToString()));
                            var linkedResource = tpResult.Item1;
                            if (linkedResource != null)
                            {
                                linkedResource.ContentId = "IZEmbeddedContent_" + emed; // will use this ID in the CID
                                linkedResource.ContentType.MediaType = tpResult.Item2;
                                linkedResource.TransferEncoding = TransferEncoding.Base64;
                                linkedResource.ContentType.Name = linkedResource.ContentId;
                                linkedResource.ContentLink = new Uri("cid:" + linkedResource.ContentId);
                                ResourcesReplaced.Add(val, linkedResource);
                                // Every occurrence of the URL text in the HTML is replaced,
                                // ignoring case, not only those inside src attributes.
                                remoteReplacedHtmlContent = Regex.Replace(remoteReplacedHtmlContent, Regex.Escape(val), "cid:" + linkedResource.ContentId, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
                                emed++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one image is logged, and the loop moves on to the next
                            // match.
                            TracerLog.WriteLogError(ex, "RenderHTMLContentWithLinkedResources try create linkedresources");
                        }
                    }


                }
                avHtml = AlternateView.CreateAlternateViewFromString(
                remoteReplacedHtmlContent
                , Encoding.UTF8, "text/html");
                foreach (var ress in ResourcesReplaced)
                {
                    if (ress.Value != null)
                        avHtml.LinkedResources.Add(ress.Value);
                }
            }
            catch (Exception ex)
            {
                // Any other failure yields null, which leaves the message without an HTML view.
                TracerLog.WriteLogError(ex, "RenderHTMLContentWithLinkedResources ERROR");
                avHtml = null;
            }

            return avHtml;
        }
        /// <summary>
        /// Sends the message and then always disposes it, so it cannot be reused after this call.
        /// Errors are logged and swallowed unless throwOnError is set.
        /// </summary>
        public static void SendMessageTask(System.Net.Mail.MailMessage message,bool forceDefaultErrorSender=false,bool throwOnError=false)
        {
            System.Net.Mail.SmtpClient mailsender = null;
            try
            {
                mailsender = new SmtpClient();
                // A host from the parameterless client's configuration is kept unless the error
                // sender is forced.
                if (string.IsNullOrEmpty(mailsender.Host)|| forceDefaultErrorSender)
                {
                    // The forced path uses the error settings only if they were configured;
                    // otherwise it falls through to the default or built-in settings.
                    if(forceDefaultErrorSender && ErrorController._hasErrorSmtpConfig)
                    {
                        mailsender.Host = ErrorController._errorSmtpHost;
                        mailsender.Port = ErrorController._errorSmtpPort;
                        mailsender.EnableSsl = ErrorController._errorSmtpSsl;
                        if(!string.IsNullOrWhiteSpace(ErrorController._errorSmtpUser))
                            mailsender.Credentials = new NetworkCredential(ErrorController._errorSmtpUser,ErrorController._errorSmtpPassword??string.Empty);
                        // The error sender replaces any From already on the message.
                        if(!string.IsNullOrWhiteSpace(ErrorController._errorSmtpFrom))
                            message.From=new MailAddress(ErrorController._errorSmtpFrom,"Diag App SELNONOR");
                    }
                    else if(_hasDefaultSmtpConfig)
                    {
                        mailsender.Host = _defaultSmtpHost;
                        mailsender.Port = _defaultSmtpPort;
                        mailsender.EnableSsl = _defaultSmtpSsl;
                        if(!string.IsNullOrWhiteSpace(_defaultSmtpUser))
                            mailsender.Credentials = new NetworkCredential(_defaultSmtpUser,_defaultSmtpPassword??string.Empty);
                        // The default sender fills From only when the message has no address.
                        if((message.From == null || string.IsNullOrWhiteSpace(message.From.Address)) && !string.IsNullOrWhiteSpace(_defaultSmtpFrom))
                            message.From=new MailAddress(_defaultSmtpFrom);
                    }
                    else
                    {
                        // Last resort: built-in host and port with SSL, authenticated as the
                        // PostMaster address.
                        mailsender.Host = PostSMTP;
                        mailsender.Port = PostPort;
                        mailsender.Credentials = new NetworkCredential(PostMaster, PostPWD);
                        mailsender.EnableSsl = true;
                    }
                }
                mailsender.Send(message);
            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError(ex, "SendMessageTask ERROR");
                if(throwOnError)
                    throw;
            }
            finally
            {
                // The client and the message are disposed even when Send throws.
                mailsender?.Dispose();
                DisposeMailMessage(message);
            }

        }

        /// <summary>
        /// Disposes attachments, then each view's linked resources and the view itself, then the
        /// message. Any failure is logged, not thrown.
        /// </summary>
        static void DisposeMailMessage(MailMessage callbackMailMessage)
        {
            if (callbackMailMessage == null)
                return;
            try
            {
                foreach (Attachment attachment in callbackMailMessage.Attachments)
                {
                    if(attachment!=null)
                        attachment.Dispose();
                }
                foreach (var view in callbackMailMessage.AlternateViews)
                {
                    if (view != null)
                    {
                        foreach (var resource in view.LinkedResources)
                        {
                            if (resource != null)
                                resource.Dispose();
                        }
                        view.Dispose();
                    }
                }
                callbackMailMessage.Dispose();
            }
            catch (Exception exCleanError)
            {
                TracerLog.WriteLogError(exCleanError, "DisposeMailMessage ERROR");
            }
        }
    }
}
