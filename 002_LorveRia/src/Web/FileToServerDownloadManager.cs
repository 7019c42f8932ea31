/*
 * Downloads one remote file over FTP, FTPS or HTTP into a local folder, keeps a schema.ini beside
 * CSV and TXT files, and also lists, checks, deletes and moves remote FTP files.
 * DownLoadFileByConStrAsync turns a connection string into settings, optionally returns a result
 * cached for 60 seconds, and otherwise calls DownloadFile. DownloadFile reads the remote
 * modification time and skips the transfer when the local copy is recent or up to date. Otherwise
 * it fetches the bytes, writes them to a sibling "_temp" folder, swaps them into place, refreshes
 * the schema and deletes every other file in the folder. Outcomes are integer codes rather than
 * exceptions: 1 for a fresh download and negative values for skips and failures. Each FTP
 * operation opens its own connection through ConnectFtp and disposes it, so the only state shared
 * between calls is the cache returned by UseFullItems.
 */
using FluentFTP;
using HtmlAgilityPack;
using LorveRia.Controller;
using LorsaRo.DTO.Server;
using LorsaRo.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace LorveRia.Web
{
    public static class FileToServerDownloadManager
    {
        /// <summary>
        /// The placeholders take, in order, the section name (the data file name), the delimiter,
        /// the character set value and the decimal symbol; lines are joined with bare "\n".
        /// </summary>
        const string schema_ini_pattern = "[{0}]\nColNameHeader=True\nFormat=Delimited({1})\nCharacterSet={2}\nDecimalSymbol={3}";

        #region connexion FTP

        /// <summary>
        /// Connects synchronously before returning, and the caller owns the client and must dispose
        /// it. A null or unrecognised ftpMode falls through to PASV.
        /// </summary>
        private static FtpClient ConnectFtp(string ftpURL, string userName, string password, string ftpMode = null)
        {
            // Only the host is taken from the URL; its port and path are not given to the client,
            // so remote paths must be passed separately to each command.
            var host = new Uri(ftpURL).Host;
            var client = new FtpClient(host, new NetworkCredential(userName, password));

            // Détection FTPS (implicite ou explicite)
            if (ftpURL.StartsWith("ftps://", StringComparison.OrdinalIgnoreCase))
            {
                client.Config.EncryptionMode = FluentFTP.FtpEncryptionMode.Auto;
            }

            // "PassiveMode" maps to PASVEX and "ActiveMode" to AutoActive, both matched
            // case-insensitively; anything else, including null, gives plain PASV.
            client.Config.DataConnectionType = ftpMode?.Equals("PassiveMode", StringComparison.OrdinalIgnoreCase) == true
                ? FluentFTP.FtpDataConnectionType.PASVEX
                : ftpMode?.Equals("ActiveMode", StringComparison.OrdinalIgnoreCase) == true
                    ? FluentFTP.FtpDataConnectionType.AutoActive
                    : FluentFTP.FtpDataConnectionType.PASV;

            // Both the connect and read timeouts are 15000 ms, so a stalled server surfaces as an
            // exception after 15 seconds.
            client.Config.ConnectTimeout = 15000;
            client.Config.ReadTimeout = 15000;
            client.Connect();
            return client;
        }

        static HttpClient CreateHttpClient(string userName, string password)
        {
            // With redirects disabled, a 3xx answer comes back as a non-success status: the HEAD
            // path then maps it to -4, and the GET path returns null.
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = false
            };

            // Credentials are attached only when a user name is given; an empty user name sends
            // the requests anonymously.
            if (!string.IsNullOrEmpty(userName))
            {
                handler.Credentials = new NetworkCredential(userName, password);
            }

            return new HttpClient(handler);
        }

        static string BuildSchemaIni(string filePath, string sep)
        {
            // For "C:\in\data.csv" with sep ";", the section is "[data.csv]", the delimiter is ";"
            // and the decimal symbol is ","; only a "," separator yields "." as decimal symbol, so
            // numbers and fields never share a character.
            return string.Format(schema_ini_pattern, Path.GetFileName(filePath), sep, 65001, sep.Equals(",") ? "." : ",");
        }

        static void EnsureCsvSchema(string filefullpath, string sep, string schemafileloc)
        {
            // An empty location means the file is not CSV or TXT, so nothing is written; otherwise
            // the file is rewritten only when its text differs from the expected schema.
            if (!string.IsNullOrWhiteSpace(schemafileloc) && SchemaRequireToBeRebuilt(filefullpath, sep, schemafileloc))
            {
                CreateCsvSchemaFile(filefullpath, sep, schemafileloc);
            }
        }

        #endregion

        #region url decoder


        /// <summary>
        /// Treats the input as a decimal character code: "59" becomes ";" and "44" becomes ",".
        /// Null or empty passes through unchanged. A non-numeric value such as ";" makes
        /// Convert.ToInt32 throw a FormatException.
        /// </summary>
        private static string Convert_toUTF8(string myString)
        {
            if (!string.IsNullOrEmpty(myString))
            {
                myString = ((char)Convert.ToInt32(myString)).ToString();
            }

            return myString;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns DownloadFile's status code. When Properties is supplied, ConnStr is used only as
        /// part of the cache key.
        /// </summary>
        public static async Task<int> DownLoadFileByConStrAsync(string ConnStr, FileToServerDownloadParamProperties Properties = null, bool useCacheManagerRule = true)
        {
            if (Properties == null)
            {
                Properties = new FileToServerDownloadParamProperties();
                Properties.ExtractProperties(ConnStr);
            }

            string ftpURL = Properties.FtpURL
                , UserName = Properties.UserName
                , Password = Properties.Password
                , ftpDirectory = Properties.FtpDirectory
                , FileName = Properties.FileName
                , LocalDirectory = Properties.LocalDirectory
                , Delimiter = Properties.Delimiter
                , FTPMode = Properties.FTPMode;

            if (string.IsNullOrWhiteSpace(ftpDirectory))
            {
                ftpDirectory = new Uri(ftpURL).AbsolutePath.StrUrlDecode();
            }

            int MinMinuteToWaitforUpdate = Properties.MinMinuteToWaitforUpdate;
            Delimiter = Convert_toUTF8(Delimiter);

            if (useCacheManagerRule == false)
            {
                // Bypassing the cache always contacts the server, even if the same call ran
                // seconds ago.
                return await DownloadFile(ftpURL, UserName, Password, ftpDirectory, FileName, LocalDirectory, Delimiter, FTPMode, MinMinuteToWaitforUpdate);
            }
            else
            {

                string CacheKey;
                CacheKey = string.Format("CK_DataDownloader_{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}_{9}_{1}", ftpURL, UserName, Password,
                    ftpDirectory, FileName, LocalDirectory, Delimiter, FTPMode, MinMinuteToWaitforUpdate, ConnStr);

                // The lookup returns null on a miss, which the int pattern rejects, so only a
                // stored result short-circuits.
                object item = UseFullItems.GetCacheObject()[CacheKey];
                if (item is int result)
                {
                    return result;
                }

                int Result = await DownloadFile(ftpURL, UserName, Password, ftpDirectory, FileName, LocalDirectory, Delimiter, FTPMode, MinMinuteToWaitforUpdate);
                // Every result is kept for 60 seconds with an absolute expiry, including negative
                // codes, so a failure is also replayed until it expires.
                UseFullItems.GetCacheObject().Add(CacheKey, Result, DateTimeOffset.Now.AddSeconds(60), null);


                return Result;
            }
        }

        /// <summary>
        /// Returns either sub-folder URLs (FileOrFolder "&lt;dir&gt;") or file names found in the
        /// folder of the configured URL, sorted and cached for 60 seconds. Failures come back as an
        /// entry starting with "#ERR:" instead of an exception.
        /// </summary>
        public static string[] GeRemoteList(string ConnStr, string FileOrFolder, FileToServerDownloadParamProperties Properties = null)
        {
            List<string> List = new List<string>();
            try
            {
                if (Properties == null)
                {
                    Properties = new FileToServerDownloadParamProperties();
                    Properties.ExtractProperties(ConnStr);

                }
                TracerLog.WriteLogInfo("FileToServerDownloadManager GeRemoteList>>> source: " + Properties.DescribeForLog() + " FileOrFolder: " + FileOrFolder);

                string ftpURL = Properties.FtpURL;
                if (!ftpURL.EndsWith("/") && ftpURL.LastIndexOf("/") > 6)
                {
                    ftpURL = ftpURL.Substring(0, ftpURL.LastIndexOf("/") + 1);
                }
                string UserName = Properties.UserName
              , Password = Properties.Password
              , ftpDirectory = Properties.FtpDirectory
              , FileName = Properties.FileName
              , LocalDirectory = Properties.LocalDirectory
              , Delimiter = Convert_toUTF8(Properties.Delimiter)
              , FTPMode = Properties.FTPMode;
                int MinMinuteToWaitforUpdate = Properties.MinMinuteToWaitforUpdate;


                string CacheKey = $"CK_DataGeRemoteList_{ftpURL}_{UserName}_{Password}_{ftpDirectory}_{FileName}_{LocalDirectory}_{Delimiter}_{FTPMode}_{MinMinuteToWaitforUpdate}_{ConnStr}_{FileOrFolder}";

                string[] item = UseFullItems.GetCacheObject()[CacheKey] as string[];
                if (item != null)
                {
                    return item;
                }

                Uri srvuri = new Uri(ftpURL);

                using var ftp = ConnectFtp(ftpURL, UserName, Password, FTPMode);
                // The folder listed is the trimmed URL's path, not Properties.FtpDirectory.
                string[] dirs = ftp.GetNameListing(srvuri.AbsolutePath.StrUrlDecode());
                if (FileOrFolder == "<dir>")
                {
                    List = dirs
                        .Where(path => !Path.GetFileName(path).Contains('.'))
                        .Select(s => $"{ftpURL.TrimEnd('/')}/{Path.GetFileName(s)}/")
                        .Distinct()
                        .ToList();

                    // The current folder is added so the caller can stay where it is.
                    List.Add(ftpURL);

                    string Str = srvuri.GetLeftPart(UriPartial.Authority) + Path.GetDirectoryName(Path.GetDirectoryName(srvuri.AbsolutePath))?.Replace('\\', '/');
                    if (!List.Contains(Str))
                    {
                        List.Add(Str);
                    }
                }
                else
                {
                    // In file mode, only names containing a dot are kept, reduced to the bare file
                    // name.
                    List = dirs
                        .Where(path => Path.GetFileName(path).Contains('.'))
                        .Select(Path.GetFileName)
                        .Distinct()
                        .ToList();
                }

                List = List.OrderBy(s => s).ToList();


                // Only a completed listing is cached; the catch path below stores nothing.
                UseFullItems.GetCacheObject().Add(CacheKey, List.ToArray(), DateTimeOffset.Now.AddSeconds(60), null);

            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError(ex, ex.Message);
                // The error travels in-band, so callers must look for an entry starting with
                // "#ERR:".
                List.Add("#ERR:" + ex.Message);
            }
            return List.ToArray();
        }
        #endregion


        /// <summary>
        /// Returns false for both a missing file and any connection or command failure, so the two
        /// cases cannot be told apart. The connection uses the default PASV mode.
        /// </summary>
        public static bool CheckFileExistOrNot(string ftpURL, string userName, string password, string ftpDirectory, string fileName)
        {
            try
            {
                var srvuri = BuildRemoteUri(ftpURL, ftpDirectory, fileName);

                using (var ftp = ConnectFtp(ftpURL, userName, password))
                {
                    return ftp.FileExists(Uri.UnescapeDataString(srvuri.AbsolutePath));
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the delete command completed; any exception gives false.
        /// </summary>
        public static bool DeleteFile(string ftpURL, string userName, string password, string ftpDirectory, string fileName)
        {
            try
            {
                var srvuri = BuildRemoteUri(ftpURL, ftpDirectory, fileName);

                using (var ftp = ConnectFtp(ftpURL, userName, password))
                {
                    ftp.DeleteFile(Uri.UnescapeDataString(srvuri.AbsolutePath));
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool MoveFile(string ftpURL, string userName, string password, string ftpDirectory, string ftpDirectoryProcessed, string fileName)
        {
            try
            {
                var srvuri = BuildRemoteUri(ftpURL, ftpDirectory, fileName);
                // The destination is rooted at "/" regardless of the source URL's path:
                // "processed/" with "a.csv" gives "/processed/a.csv".
                string destDir = (ftpDirectoryProcessed.Trim('/') + '/' + fileName).Trim('/');

                using (var ftp = ConnectFtp(ftpURL, userName, password))
                {
                    // The source path is unescaped so that "%20" in the built URI is sent to the
                    // server as a space.
                    ftp.Rename(Uri.UnescapeDataString(srvuri.AbsolutePath), "/" + destDir);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        #region private methods

        // -------- URL builders --------

        private static Uri BuildRemoteUri(string ftpURL, string directory, string fileName)
        {
            string baseUrl = ftpURL.TrimEnd('/');               // ftp://host
            string relPath = (directory.Trim('/') + '/' + fileName).Trim('/'); // dir/fichier.ext
            return new Uri(baseUrl + "/" + relPath);
        }

        /// <summary>
        /// Yields a path with no leading slash: "/in/" with "a.csv" gives "in/a.csv", and a null
        /// directory gives just "a.csv".
        /// </summary>
        private static string BuildFtpRelativePath(string directory, string fileName)
        {
            // Pour FluentFTP, on garde le chemin EXACTEMENT comme avant (Path.Combine rend souvent "dir/file")
            // donc pas de '\\' forcé ici. Ça évite de casser des FTP sensibles.
            return (directory?.TrimEnd('/') + "/" + fileName).TrimStart('/');
        }

        /// <summary>
        /// Matches the status number inside an error text: "(550)" gives -7, "(530)" gives -8 and
        /// any other text gives -4.
        /// </summary>
        private static int MapRemoteErrorMessage(string message) =>
            message.Contains("(550)") ? -7 :
            message.Contains("(530)") ? -8 : -4;

        /// <summary>
        /// The same mapping applied to a numeric status, so HTTP HEAD failures share the codes used
        /// for FTP.
        /// </summary>
        private static int MapRemoteStatusCode(int code) =>
            code == 550 ? -7 :
            code == 530 ? -8 : -4;

        /// <summary>
        /// On failure it returns DateTime.MaxValue and writes a negative code into ok; on success
        /// ok is left untouched.
        /// </summary>
        private static DateTime GetFTPLastModifDate(string ftpURL, string UserName, string Password, string ftpDirectory, string FileName, string FtpMode, ref int ok)
        {
            try
            {
                using var ftp = ConnectFtp(ftpURL, UserName, Password, FtpMode);
                string rel = BuildFtpRelativePath(ftpDirectory, FileName);

                DateTime last = ftp.GetModifiedTime(rel);   // retourne déjà en UTC si FluentFTP respecte MDTM
                return last.ToUniversalTime();              // sécurité si ce n'est pas déjà Utc
            }
            catch (FluentFTP.Exceptions.FtpCommandException e) when (e.CompletionCode == "550")
            {
                // The literal is routed through MapRemoteErrorMessage so the numeric codes are
                // defined in one place.
                ok = MapRemoteErrorMessage("(550)");        // -7
            }
            catch (FluentFTP.Exceptions.FtpCommandException e) when (e.CompletionCode == "530")
            {
                ok = MapRemoteErrorMessage("(530)");        // -8
            }
            catch (Exception)
            {
                ok = MapRemoteErrorMessage("Error");        // -4
            }
            // Reached only after a catch; the caller checks ok before using this sentinel.
            return DateTime.MaxValue;
        }

        private static byte[] GetFTPResponseFileDownload(string ftpURL, string UserName, string Password, string ftpDirectory, string FileName, string FtpMode)
        {
            using var ftp = ConnectFtp(ftpURL, UserName, Password, FtpMode);
            string rel = BuildFtpRelativePath(ftpDirectory, FileName);

            // A false result is turned into an exception, which DownloadFile's general catch
            // reports as -3.
            if (!ftp.DownloadBytes(out byte[] data, rel))
                throw new Exception("Le téléchargement du fichier " + rel + " a échoué.");
            return data;
        }

        /// <summary>
        /// Results are reported through the setOk callback because async methods cannot take ref
        /// parameters.
        /// </summary>
        private static async Task<DateTime> GetHTTPLastModifDateAsync(string srvURL, string UserName, string Password, string FileName
      , CancellationToken cancellationToken
            , Action<int> setOk
                 )
        {
            try
            {
                string url = srvURL.TrimEnd('/') + '/' + FileName;

                using var client = CreateHttpClient(UserName, Password);

                using var req = new HttpRequestMessage(HttpMethod.Head, url);
                // HEAD fetches only headers, so no body is transferred to read the date.
                using var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

                if (!resp.IsSuccessStatusCode)
                {
                    setOk(MapRemoteStatusCode((int)resp.StatusCode));
                    return DateTime.MaxValue;
                }

                // HTTP gère souvent Last-Modified (pas toujours)
                DateTimeOffset? lastModified = resp.Content.Headers.LastModified;
                // A server without Last-Modified gives MaxValue while ok stays 1, so the local
                // copy is never judged up to date and is downloaded again once the wait window has
                // passed.
                return lastModified.HasValue
                    ? lastModified.Value.UtcDateTime
                    : DateTime.MaxValue; // si pas dispo => MaxValue
            }
            catch (HttpRequestException ex)
            {
                setOk(MapRemoteErrorMessage(ex.Message));
            }
            catch
            {
                // Other failures, such as a cancelled or timed-out request, give -3.
                setOk(-3);
            }

            return DateTime.MaxValue;
        }
        private static async Task<byte[]> GetHTTPResponseFileDownloadAsync(string srvURL, string UserName, string Password, string FileName
            , CancellationToken cancellationToken = default
            )
        {
            string url = srvURL.TrimEnd('/') + '/' + FileName;

            using var client = CreateHttpClient(UserName, Password);

            using var req = new HttpRequestMessage(HttpMethod.Get, url);

            using var response = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

            // A non-success status returns null, which DownloadFile turns into -4.
            if (!response.IsSuccessStatusCode)
                return null;

            // The whole body is buffered in memory before it is written to disk.
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns 1 after a full download, -1 when the local file was created within the wait
        /// window, -2 when it is not older than the remote one, -4, -7 or -8 for remote errors, -5
        /// for IO errors and -3 for anything else.
        /// </summary>
        private static async Task<int> DownloadFile(string srvURL, string UserName, string Password, string srvDirectory, string FileName, string LocalDirectory, string sep = ",", string FtpMode = "PassiveMode", int minMinuteToWaitforUpdate = -15)
        {
            // No token is passed in, so nothing can cancel the HTTP calls or the file write.
            CancellationToken cancellationToken = CancellationToken.None;

            int ok = 1;
            string schemafileloc;
            string getFileExt = string.Empty;
            // The extension is read only when a dot follows the first character, so a name like
            // ".csv" gets no schema.
            if (!string.IsNullOrWhiteSpace(FileName) && FileName.IndexOf('.') > 0)
                getFileExt = Path.GetExtension(FileName).ToLower();

            // Any other scheme, such as http or https, takes the HTTP path.
            bool isFTP = srvURL.StartsWith("ftp://", StringComparison.InvariantCultureIgnoreCase) ||
                          srvURL.StartsWith("ftps://", StringComparison.InvariantCultureIgnoreCase);

            
            try
            {
                if (!Directory.Exists(LocalDirectory))
                    Directory.CreateDirectory(LocalDirectory);

                // 1. LastModified
                DateTime lastModifiedTime;
                if (isFTP)
                {
                    lastModifiedTime = GetFTPLastModifDate(srvURL, UserName, Password, srvDirectory, FileName, FtpMode, ref ok);
                }
                else
                {
                    lastModifiedTime = await GetHTTPLastModifDateAsync(srvURL, UserName, Password, FileName, cancellationToken,
                        (int val) => { ok = val; });
                }

                // A failed date lookup aborts before anything is written, apart from the local
                // directory created above.
                if (ok < 0) return ok;

                // The local file's creation time, in UTC, is compared first with the wait window
                // and then with the remote date. With the default -15, a file created 10 minutes
                // ago gives -1; an older file that is not older than the remote date gives -2.
                DateTime? localTime = null;
                string filefullpath = Path.Combine(LocalDirectory, FileName);
                if (File.Exists(filefullpath))
                {
                    localTime = new FileInfo(filefullpath).CreationTime;
                    localTime = localTime.Value.ToUniversalTime();
                }

                // 2. Cache reuse
                if (localTime.HasValue && localTime.Value > DateTime.UtcNow.AddMinutes(Math.Abs(minMinuteToWaitforUpdate) * -1))
                {
                    // The sign of minMinuteToWaitforUpdate is ignored by Math.Abs, so 15 and -15
                    // both mean a 15-minute window.
                    ok = -1;
                }
                // 3. File up to date
                else if (localTime != null && localTime >= lastModifiedTime)
                    ok = -2;

                // The schema sits in the download folder and is used only for .csv and .txt files.
                schemafileloc = (getFileExt == ".csv" || getFileExt == ".txt") ? Path.Combine(Path.GetDirectoryName(filefullpath), "schema.ini") : string.Empty;
                if (ok < 0)
                {
                    // The schema is refreshed even when the download is skipped, so a changed
                    // separator still reaches schema.ini.
                    EnsureCsvSchema(filefullpath, sep, schemafileloc);

                    return ok;
                }

                // 5. Download file
                byte[] myFcard;
                if (isFTP)
                {
                    myFcard = GetFTPResponseFileDownload(srvURL, UserName, Password, srvDirectory, FileName, FtpMode);
                }
                else
                {
                    myFcard = await GetHTTPResponseFileDownloadAsync(srvURL, UserName, Password, FileName, cancellationToken);
                }

                // An empty FTP file is accepted, but an empty HTTP body is treated like a failed
                // request.
                if (myFcard == null || (!isFTP && myFcard.Length == 0)) return -4;

                // 6. Write to temp
                string tempdir = LocalDirectory + "_temp";
                Directory.CreateDirectory(tempdir);
                string tempfilefullpath = Path.Combine(tempdir, FileName);

                // FileMode.Create truncates any file left behind by an earlier interrupted run.
                using (FileStream writeStream = new FileStream(
                    tempfilefullpath,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    bufferSize: 4096,
                    useAsync: true))
                {
                    await writeStream.WriteAsync(myFcard, 0, myFcard.Length, cancellationToken).ConfigureAwait(false);
                }

                // 7. Replace original
                for (int nn = 1; nn <= 4; nn++)
                {
                    try
                    {
                        FileFolderController.DeleteFile(filefullpath);
                        File.Move(tempfilefullpath, filefullpath);
                        break;
                    }
                    catch
                    {
                        // Up to four attempts are made one second apart; the fourth failure
                        // rethrows to the outer catches, giving -5 for an IOException and -3
                        // otherwise.
                        if (nn > 3) throw;
                        await Task.Delay(TimeSpan.FromSeconds(1));
                    }
                }

                // Removing the temp folder also discards any leftovers from earlier runs.
                if (Directory.Exists(tempdir))
                    Directory.Delete(tempdir, true);

                EnsureCsvSchema(filefullpath, sep, schemafileloc);

                // 9. Cleanup other files
                DirectoryInfo dir = new DirectoryInfo(LocalDirectory);
                // Every other file in the folder is deleted, so it holds only the downloaded file
                // and its schema.ini.
                FileInfo[] filetoremove = dir.GetFiles()
                    .Where(f => !f.Name.Equals(FileName, StringComparison.InvariantCultureIgnoreCase)
                                && !f.FullName.Equals(schemafileloc, StringComparison.InvariantCultureIgnoreCase))
                    .ToArray();

                foreach (var item2 in filetoremove)
                    FileFolderController.DeleteFile(item2.FullName);
            }
            catch (WebException ex)
            {
                ok = MapRemoteErrorMessage(ex.Message);
            }
            catch (IOException)
            {
                ok = -5;
            }
            catch (Exception ex)
            {
                ok = -3;
                ErrorController.ManagedMailError(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return ok;
        }

        /// <summary>
        /// Compares the whole text exactly; a missing or unreadable file counts as needing a
        /// rebuild.
        /// </summary>
        private static bool SchemaRequireToBeRebuilt(string FilePath, string sep, string shemafilelocation)
        {
            try
            {
                string SchemaContent = BuildSchemaIni(FilePath, sep);
                string CurrentSchema = File.Exists(shemafilelocation) ? File.ReadAllText(shemafilelocation) : string.Empty;

                return !CurrentSchema.Equals(SchemaContent);
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Write errors are swallowed, so a failed write shows up only as a rebuild attempt on the
        /// next call.
        /// </summary>
        private static void CreateCsvSchemaFile(string FilePath, string sep, string shemafilelocation)
        {
            try
            {
                string SchemaContent = BuildSchemaIni(FilePath, sep);
                File.WriteAllText(shemafilelocation, SchemaContent);
            }
            catch
            {
            }
        }
        #endregion

    }
}
