/*
 * Wraps one shared HttpClient for HEAD and GET calls that return a date, a string, an XmlDocument,
 * a StreamReader or a raw response. Most read methods first ask IsNetConnectionReady, which only
 * checks that HttpConnectionWatcher's FailedConnection time is more than two seconds old. After a
 * GET they report success or failure to that watcher through TriggerHttpEvent. Errors are mostly
 * swallowed: timeouts and network errors go to TracerLog, others to
 * ErrorController.ManagedMailError, and the method returns a fallback value (MaxValue, empty
 * string, empty document or null). The synchronous variants block on the async ones through
 * Tools.AsyncUtil.RunSync.
 */
using LorveRia.Controller;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace LorveRia.Web;

public static class ConnectionWeb
{
    #region Http client

    /// <summary>
    /// Process-wide client used by every method here; requests pass through PlayerAuthHandler
    /// before reaching the inner HttpClientHandler, which transparently decompresses any supported
    /// content encoding.
    /// </summary>
    public readonly static HttpClient GetAnHttpClient = new(
                new PlayerAuthHandler
                {
                    InnerHandler = new HttpClientHandler
                    {
                        AutomaticDecompression = DecompressionMethods.All
                    }
                })
    {
        // DefaultHttpTimeoutSec is a const, so it is already set even though it is declared after
        // this static initializer; each method also arms its own token with the same 60 seconds,
        // and either expiry surfaces as an OperationCanceledException.
        Timeout = TimeSpan.FromSeconds(DefaultHttpTimeoutSec)
    };
    public const int DefaultHttpTimeoutSec = 60;


    public static void NoCerticateFailure()
    {
    }

    private static bool ValidateRemoteCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert,
        System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) => true;

    #endregion

    #region Web Service calls

    /// <summary>
    /// Renvoi le timestamp du webservice consulté
    /// </summary>
    public static async Task<DateTime> GetServerLastModifiedDate(string address)
    {
        // DateTime.MaxValue stays the result when the request fails, the status is not a success,
        // or the server sends no Last-Modified header, so callers can tell "unknown" from a real
        // date.
        DateTime onlineFileModifiedTime = DateTime.MaxValue; // indicate read error
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultHttpTimeoutSec));
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Head, address);
            using var response = await GetAnHttpClient.SendAsync(request, cts.Token).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                if (response.Content.Headers.LastModified.HasValue)
                {
                    // Converted to UTC so the value compares directly with DateTime.UtcNow
                    // timestamps used elsewhere here.
                    onlineFileModifiedTime = response.Content.Headers.LastModified.Value.UtcDateTime;
                }
            }
        }
        catch (OperationCanceledException)
        {
            TracerLog.WriteLogInfo($"GetServerLastModifiedDate TIMEOUT ({DefaultHttpTimeoutSec}s) : {address}");
        }
        catch (Exception ex)
        {
            ErrorController.ManagedMailError(ex, $"GetServerLastModifiedDate :{address}");
        }
        return onlineFileModifiedTime;
    }

    /// <summary>
    /// Unlike the other readers this one neither checks the connection gate nor catches anything:
    /// exceptions reach the caller, who also owns and must dispose the returned response.
    /// </summary>
    public static async Task<HttpResponseMessage?> GetHttpResponseMessageAsync(Uri uri)
    {
        using var request = new HttpRequestMessage(HttpMethod.Head, uri);

        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultHttpTimeoutSec));
        return await GetAnHttpClient.SendAsync(request, cts.Token).ConfigureAwait(false);
    }

    /// <summary>
    /// Lecture générique d'une URL.
    /// En cas d'erreur réseau, retourne une chaîne vide sans exception.
    /// </summary>
    public static async Task<string> ReadWebServiceAsStringAsync(string url, bool DoItAnyWay = false)
    {
        var webText = string.Empty;
        // DoItAnyWay bypasses the two-second failure gate; when the gate is closed and the flag is
        // false, the method returns an empty string without sending a request and without raising
        // any watcher event.
        if (DoItAnyWay || IsNetConnectionReady(url))
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultHttpTimeoutSec));
            try
            {
                using var response = await GetAnHttpClient.GetAsync(url, cts.Token).ConfigureAwait(false);
                // A non-success status throws HttpRequestException here, which is handled by the
                // network-error branch below, so an error page body is never returned as text.
                response.EnsureSuccessStatusCode();
                webText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // The success event is raised only after the whole body has been read, so a
                // failure while reading counts as a failed connection.
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = true,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (OperationCanceledException)
            {
                TracerLog.WriteLogInfo($"ReadWebServiceAsStringAsync timeout/annulation : {url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (HttpRequestException)
            {
                TracerLog.WriteLogInfo($"ReadWebServiceAsStringAsync erreur réseau : {url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, $"ReadWebServiceAsStringAsync :{url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
        }
        return webText;
    }

    /// <summary>
    /// Lecture d'une URL en XML.
    /// En cas d'erreur réseau/parsing, retourne un XmlDocument vide sans exception.
    /// </summary>
    public static async Task<XmlDocument> ReadWebServiceAsXmlDocAsync(string url)
    {
        var bodyDoc = new XmlDocument();
        if (IsNetConnectionReady(url))
        {
            try
            {
                // The inner call swallows its own errors and returns an empty string, which
                // LoadXml rejects with an XmlException; a failed fetch therefore ends in the
                // invalid-XML branch after the inner method has already reported the failure. A
                // successful fetch raises two success events, one from each method.
                bodyDoc.LoadXml(await ReadWebServiceAsStringAsync(url).ConfigureAwait(false));

                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = true,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (OperationCanceledException)
            {
                TracerLog.WriteLogInfo($"ReadWebServiceAsXmlDocAsync timeout/annulation : {url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (XmlException ex)
            {
                // No watcher event here: a malformed body is treated as a content problem, not a
                // connection failure.
                TracerLog.WriteLogInfo($"ReadWebServiceAsXmlDocAsync contenu XML invalide : {url} — {ex.Message}");
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, $"ReadWebServiceAsXmlDocAsync :{url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
        }
        // On any failure this is a fresh XmlDocument with no DocumentElement, never null.
        return bodyDoc;
    }

    public static string ReadWebServiceAsString(string url)
    {
        // Despite its name, this variable holds the response body text; it stays empty when the
        // gate is closed or the stream comes back null.
        var encoding = string.Empty;
        if (IsNetConnectionReady(url))
        {
            using var stream = ReadWebServiceAsStream(url);
            if (stream != null)
            {
                encoding = stream.ReadToEnd();
            }
        }
        return encoding;
    }

    /// <summary>
    /// The url argument is not used: the gate is global. Example: if FailedConnection is T, calls
    /// at T+1s return false and calls after T+2s return true.
    /// </summary>
    public static bool IsNetConnectionReady(string url) =>
        HttpConnectionWatcher.Instance.FailedConnection.AddSeconds(2) < DateTime.UtcNow;

    /// <summary>
    /// Sends a GET only to report the outcome to the watcher; the body is discarded, and a
    /// non-success status is reported as a failure without throwing.
    /// </summary>
    public async static Task GetDataFromURLAsync(string url)
    {
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultHttpTimeoutSec));
        try
        {
            if (IsNetConnectionReady(url))
            {
                using HttpResponseMessage responseMessage = await GetAnHttpClient.GetAsync(new Uri(url), cts.Token).ConfigureAwait(false);

                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = responseMessage.IsSuccessStatusCode,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
        }
        catch (OperationCanceledException)
        {
            TracerLog.WriteLogInfo($"GetDataFromURLAsync timeout/annulation : {url}");
            HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
            {
                IsSuccessful = false,
                Url = url,
                CompletionTime = DateTime.UtcNow
            });
        }
        catch (Exception ex)
        {
            ErrorController.ManagedMailError(ex, $"GetDataFromURLAsync ERROR : {url}");
            HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
            {
                IsSuccessful = false,
                Url = url,
                CompletionTime = DateTime.UtcNow
            });
        }
    }

    /// <summary>
    /// Blocks the calling thread until the async read completes; the caller must dispose the
    /// returned reader.
    /// </summary>
    public static StreamReader? ReadWebServiceAsStream(string url) =>
        Tools.AsyncUtil.RunSync(() => ReadWebServiceAsStreamAsync(url));

    public async static Task<StreamReader?> ReadWebServiceAsStreamAsync(string url)
    {
        StreamReader? readStream = null;
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultHttpTimeoutSec));
        try
        {
            if (IsNetConnectionReady(url))
            {
                // This GetAsync overload buffers the whole body before returning, so the stream
                // read below is already in memory; the response is not disposed on success because
                // the reader takes over its content stream.
                HttpResponseMessage httpResponse = await GetAnHttpClient.GetAsync(url, cts.Token).ConfigureAwait(false);
                var isSuccess = httpResponse.IsSuccessStatusCode;

                if (isSuccess)
                {
                    Stream stream = await httpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    // The body is decoded as UTF-8 whatever charset the server declares.
                    readStream = new StreamReader(stream, Encoding.UTF8);
                }
                else
                {
                    // A failed response is disposed at once and the method returns null.
                    httpResponse.Dispose();
                }

                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
                {
                    IsSuccessful = isSuccess,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
        }
        catch (Exception ex)
        {
            ErrorController.ManagedMailError(ex, $"ReadWebServiceAsStreamAsync : {url}");
            HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs()
            {
                IsSuccessful = false,
                Url = url,
                CompletionTime = DateTime.UtcNow
            });
        }
        return readStream;
    }
    /// <summary>
    /// Returns null when the gate is closed, the read fails, or the body is empty; parse errors
    /// from Load are not caught and reach the caller.
    /// </summary>
    public static XmlDocument? ReadWebServiceAsXMLDoc(string url)
    {
        XmlDocument? bodyDoc = null;
        if (IsNetConnectionReady(url))
        {
            using var stream = ReadWebServiceAsStream(url);
            if (stream != null && !stream.EndOfStream)
            {
                bodyDoc = new XmlDocument();
                bodyDoc.Load(stream);
            }
        }
        else
        {
            // Logged only for the gate case; a failed or empty read returns null silently here.
            TracerLog.WriteLogInfo("connection not ready:" + url);
        }
        return bodyDoc;
    }

    #endregion
}
