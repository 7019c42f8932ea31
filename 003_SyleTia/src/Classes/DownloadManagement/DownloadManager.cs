/*
 * Maps media references (server handler URLs, plain server paths, external web links, YouTube or
 * DailyMotion links) to files under the local resources folder and fetches them on demand.
 * GetResourcePathAsync is the main entry: it passes through paths that are already local, asks
 * CheckUpdateAsync whether the local copy is present and current, and if not starts a download
 * through DownloadServerResource, returning an empty string until the file arrives. State is
 * shared through AppContextParams (folders, server root, download thread counter), the SQLite
 * download table and a cache keyed by local path that marks transfers in progress. BufferScreens
 * pre-fetches media for upcoming screens, CleanMediaAndDb purges dead rows and orphan files, and
 * the Talker methods fetch voice files into a per-language cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Tools;
using LorveRia.Web;
using LorsaRo;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.DigitalSignage;
using LorsaRo.DTO.Player;
using LorsaRo.DTO.Playlist;
using LorsaRo.Extensions;
using LorsaRo.Voice;

using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.DAL;

namespace SyleTia.Classes.DownloadManagement;

/// <summary>
/// Static helper with no instance state of its own; every method reads its configuration from
/// AppContextParams at call time, so ServerRoot and the folder paths must be set before any call.
/// </summary>
public static class DownloadManager
{
    /// <summary>
    /// Sentinel meaning "no date": used for unknown Last-Modified values, unset last-played and
    /// finish dates, and to force a server check when a size check time is reset.
    /// </summary>
    readonly static DateTime DummyDate = new DateTime(1900, 1, 1);

    // Dry-run: log what would be purged without touching anything.
    private static readonly bool MediaPurgeDryRun = false;

    /// <summary>
    /// Both DB and server modification dates are formatted with this pattern before comparison, so
    /// differences below one second never force an update.
    /// </summary>
    const string frDateFormat = "dd/MM/yyyy hh:mm:ss";

    /// <summary>
    /// Paths starting with ServerRoot followed by this prefix are returned unchanged by ToLocalPath
    /// and skip the update check in GetResourcePathAsync.
    /// </summary>
    public const string Cstchartpattern = "Resources/Chart.html?";
    public const string CstWebcontent = "Webcontent";

    /// <summary>
    /// Appended to ServerRoot by CleanDownloadServerPath, followed by the URL-encoded server file
    /// path.
    /// </summary>
    const string HandlerDownload = "HandlerDownload.ashx?FilePath=";

    public const string PreviewFolder = "Preview";
    /// <summary>
    /// Subfolder of the resources folder that holds streamed videos saved as id plus ".mp4";
    /// CleanMediaAndDb also scans folders with this name for orphans.
    /// </summary>
    const string FolderStreamingYt = "YOUTUBE";
    const string FolderStreamingDailyMotion = "DAILYMOTION";
    /// <summary>
    /// Cap on AppContextParams.DownloadThreadNB, checked before buffering screens and before
    /// starting a non-background download.
    /// </summary>
    public const int MaxSimulataneousDownloads = 30;
    /// <summary>
    /// Value written to SType on every row this class inserts or rewrites.
    /// </summary>
    const string DownLoadTypeDeFaultValue = "Type";
    const int Maxinterfacebuffer = 15;
    public const bool DownloadSteamingMedia = false;
    /// <summary>
    /// Minutes between server size checks for a file already known in the DB; 1600 minutes is about
    /// 26.7 hours.
    /// </summary>
    const int CompareCheckFileSize = 1600;

    /// <summary>
    /// Returns without doing anything until both the account id and the site id are positive, and
    /// only buffers while fewer than MaxSimulataneousDownloads transfers are counted; any exception
    /// is reported and swallowed so the caller keeps running.
    /// </summary>
    public static async Task BufferScreens(int mx = Maxinterfacebuffer)
    {
        try
        {
            if (AppContextParams.IDCompte <= 0 || AppContextParams.IDSite <= 0)
            {
                return;
            }
            if (AppContextParams.DownloadThreadNB < MaxSimulataneousDownloads)
            {
                await BufferNextScreens(mx);
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("Mainwindow DispatcherTimerBufferScreen_Tick: " + ex.Message, ex);
        }
    }


    /// <summary>
    /// Asks the server for the next screens, then gathers their media in three ways: body
    /// background images and inline img sources go into one dictionary keyed by URL, so the same
    /// URL is requested once across all screens, while playlist elements are passed to
    /// GetResourcePathAsync directly. Each collected URL is then passed to GetResourcePathAsync,
    /// whose returned path is ignored: the call only serves to start missing downloads.
    /// </summary>
    private static async Task BufferNextScreens(int maxscreen = 15)
    {
        // The demo device identity never buffers screens.
        if (SettingsHelper.AppSettings.ImmatDevice == WPFCommon.DemoImmat)
        {
            return;
        }

        var param = new GetPublicScreenParam()
        {
            BufferScreenNB = maxscreen,
            DeviceIdentity = AppContextParams.DeviceIdentity,
            PlayerVersion = AssemblyInfoHelper.GetAppVersion,
            OSInfo = WPFStaticTools.OSClientPlayerInfo,
        };


        var screens = await LorveRia.RestCaller.Inscription.GetPublicScreenList(AppContextParams.ServerRoot, param);
        // A null or empty screen list ends the method before any download is triggered.
        if (screens == null || !screens.Any())
        {
            return;
        }
        var itemsColl = new Dictionary<string, string>();
        foreach (ContentToDisplay screen in screens)
        {
            var contentStr = screen.Content;

            // Each match is a whole body tag that carries a style attribute; group 0 is the full
            // tag, which is re-parsed as an HTML node so the style value can be read as a
            // dictionary of properties.
            foreach (Match mycontentstyleMatch in Regex.Matches(contentStr, "<body.+?style=[\"'](.+?)[\"'].+?>", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled))
            {
                var mynode = HtmlNode.CreateNode(mycontentstyleMatch.Groups[0].Value);
                var d1 = UsefullCommon.GetHTMLStylesDictionnary(mynode.Attributes["style"] != null ? mynode.Attributes["style"].Value : string.Empty);
                if (d1.ContainsKey("background-image"))
                {
                    var b = string.Empty;
                    // The raw background-image value is passed through the two extension helpers,
                    // and the resulting URL is the key; duplicates are skipped by the check below.
                    b = d1["background-image"].ExtractBackGroundURL().BackgroundFullsizeURL();
                    if (!itemsColl.ContainsKey(b))
                    {
                        itemsColl.Add(b, b);
                    }
                }
            }

            // Content may be null; from here on an empty string stands in for it so the playlist
            // lookup and the img scan still run.
            var contentHtml = contentStr ?? string.Empty;
            var screenProperties = screen.Properties;
            // Playlist ids are extracted from the screen properties and HTML on the thread pool.
            var someGuids = await Task.Run(() => UsefullCommon.GetScreenPlaylistIds(screenProperties, contentHtml));

            if (someGuids != null && someGuids.Any())
            {
                // Sends the found ids with playlist format version "3" and the current account id
                // to get the media elements of those playlists.
                var pllist = await LorveRia.RestCaller.Inscription.GetMediaElementList(
                    AppContextParams.ServerRoot,
                    new GetMediaElementListParam()
                    {
                        pl_version = "3",
                        idcompte = AppContextParams.IDCompte,
                        plids = someGuids.ToArray()
                    });

                // A null playlist answer skips the rest of this screen, including its img scan
                // below, and moves on to the next screen.
                if (pllist == null)
                {
                    continue;
                }
                try
                {
                    foreach (PlaylistElement element in pllist)
                    {
                        var src = element.Base.src;
                        var title = element.Config.title;

                        if (!string.IsNullOrWhiteSpace(src))
                        {
                            // Called with update false, not background and size -1; each element
                            // with a non-blank source is checked and started if missing, and the
                            // title comes from the element's config.
                            await GetResourcePathAsync(src, title, element.Base.type, false, false, false, -1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("BufferNextScreens  ERROR", ex);
                    // A failure while walking the playlist is reported and, like the null case,
                    // skips this screen's img scan.
                    continue;
                }
            }




            // Group 1 holds the src value of each img tag; the same URL found on several screens
            // is stored once.
            foreach (Match myactualMatch in Regex.Matches(contentHtml, "<img.+?src=[\"'](.+?)[\"'].+?>", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                var url = myactualMatch.Groups[1].Value;

                if (!itemsColl.ContainsKey(url))
                {
                    itemsColl.Add(url, url);
                }
            }
        }

        foreach (var item in itemsColl)
        {
            // Passes the URL as its own title and an empty media type, so the HTML shortcut in
            // GetResourcePathAsync never applies here.
            await DownloadManager.GetResourcePathAsync(item.Key, item.Value, "", false);
        }
    }






    /// <summary>
    /// Clears every download left in the "En cours" state: the DB row is deleted first, then the
    /// partial file, so that a later GetResourcePathAsync finds neither and starts the download
    /// again.
    /// </summary>
    public static async Task DeleteEncoursDownloadRedoIt()
    {
        var lstarray = await SQLiteDownloads.GetbyDownloadStatusAsync("En cours");
        if (lstarray != null && lstarray.Count > 0)
        {
            // Each row is handled in its own try block, so one failing delete does not stop the
            // rest.
            foreach (var item in lstarray)
            {
                try
                {
                    var file = item.SPath;

                    await SQLiteDownloads.DeleteByPathAsync(file);

                    var filePath = StringExtension.ToFullPath(file);

                    // Skip the fullpath==null case — an unresolvable path would otherwise
                    // blow the File API; webcontent pages are also shared, so keep those.
                    if (!string.IsNullOrEmpty(filePath) && PathIsValid(filePath) &&
                        !file.StartsWith(Path.Combine(AppContextParams.MBLocalResourcesFolder, CstWebcontent), StringComparison.InvariantCultureIgnoreCase))
                    {
                        FileFolderController.DeleteFile(filePath);
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("downloadmanager DeleteEncoursDownloadRedoIT ERROR", ex);
                }
            }
        }
        PlayerErrorHelper.WriteLogInfo("<<<downloadmanager DeleteEncoursDownloadRedoIT ");
    }

    /// <summary>
    /// Starts one transfer only when no in-progress cache entry exists for the local path, the size
    /// is 0 or more (so both -1 for unreachable and -2 are refused), the server gave a
    /// Last-Modified date, and either the thread count is within the cap or the request is a
    /// background one: the bitwise or binds tighter than the logical ands, so isBackground bypasses
    /// only the cap.
    /// </summary>
    private static async Task DownloadServerResource(string path, string mediaTitle, bool isBackground, List<PlayerFileDownloads> dsDownload, Uri siteUri, DateTime lastModif, long fileSize, object? objectToUpdate = null)
    {
        var localpath = ToLocalPath(path);
        // The parent folder is created before the checks below, so it may exist even when no
        // transfer starts.
        BuildTreeView(localpath);
        if (UseFullItems.GetCacheObject()[localpath] == null && fileSize > -1 && lastModif > DummyDate && AppContextParams.DownloadThreadNB <= MaxSimulataneousDownloads | isBackground)
        {
            var serverpath = ToServerPath(path);
            // The local path must resolve, pass PathIsValid and stay inside the resources folder
            // before any counter, cache entry or DB row is touched.
            if (!string.IsNullOrEmpty(path) && PathIsValid(localpath) && IsInsideResourcesFolder(localpath))
            {
                AppContextParams.IncrementDownloadThreadNB();
                // Mark the local path as "in progress" in the cache so that every re-entry
                // while the download runs takes the cache shortcut in CheckUpdateAsync
                // instead of sending another HEAD request for the same url.
                // Key = localpath, the same key CheckUpdateAsync reads back.
                UseFullItems.GetCacheObject().Add(localpath, "true", DateTimeOffset.Now.AddSeconds(10200));
                // Only the first DB row for this path is reused. When there is none, a fresh "En
                // cours" row is inserted. It is written before the transfer starts, so that a
                // transfer finishing at once still finds the row its completion callback updates.
                await InsertOrUpdateAfterDownloadstart(localpath, dsDownload.Count > 0 ? dsDownload[0] : null, lastModif, fileSize, mediaTitle);

                var webClient = new Downloader();
                // The download is started fire-and-forget. The completion callback is what later
                // finalises the state and frees the thread slot.
                _ = webClient.DownloadFileAsync(
                    siteUri,
                    localpath.ToFullPath(),
                    (sender, e) => { new DownLoadEvent().DownloadFileCompleted(sender, e, localpath, isBackground, serverpath, objectToUpdate); });
            }
        }
    }

    /// <summary>
    /// Resolves both the target and the resources folder to absolute paths and requires the target
    /// to start with the folder plus a separator. The added separator matters: with a folder ending
    /// in "Res", a target inside "Res2" would otherwise pass the prefix test. Because GetFullPath
    /// collapses ".." segments, a relative path that climbs out of the folder is rejected. An empty
    /// resources setting falls back to the current directory, and an unresolvable target returns
    /// false.
    /// </summary>
    private static bool IsInsideResourcesFolder(string localpath)
    {
        var target = localpath.ToFullPath();
        if (string.IsNullOrEmpty(target))
        {
            return false;
        }
        var resources = AppContextParams.MBLocalResourcesFolder;
        var baseFolder = (string.IsNullOrEmpty(resources) ? "." : resources).ToFullPath();
        if (string.IsNullOrEmpty(baseFolder))
        {
            return false;
        }
        var baseFull = Path.GetFullPath(baseFolder);
        var targetFull = Path.GetFullPath(target);
        if (!baseFull.EndsWith(Path.DirectorySeparatorChar) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar))
        {
            baseFull += Path.DirectorySeparatorChar;
        }
        return targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Builds an "En cours" row with the start time now, the finish date unset, the MIME type
    /// guessed from the path and Info set to "name=" plus the title and a semicolon.
    /// </summary>
    private static async Task InsertOrUpdateAfterDownloadstart(string local, PlayerFileDownloads? dsDownload, DateTime lastmodif, long filesize, string name)
    {
        var mimetype = MediaInfoUtil.GetMediaFileMimeTypeFromPath(local);
        var descript = "name=" + name + ";";

        var rowitem = new PlayerFileDownloads()
        {
            IDDownload = 0,
            SPath = local,
            DateDownLoadStart = DateTime.Now,
            DateDownLoadFinish = DummyDate,
            Type_Files = mimetype,
            SType = DownLoadTypeDeFaultValue,
            Statut = "En cours",
            Info = descript,
            Lenght = filesize,
            DateModif = lastmodif,
            LastSizeCheck = DateTime.Now,
            LastPlayed = DummyDate,
        };

        // With no existing row a new one is inserted; otherwise the existing row's id and last
        // size check time are kept and every other field is overwritten with the new values.
        if (dsDownload == null)
        {
           await SQLiteDownloads.Insert(rowitem).ConfigureAwait(false);
        }
        else
        {
            rowitem.IDDownload = dsDownload.IDDownload;
            rowitem.LastSizeCheck = dsDownload.LastSizeCheck;
            await SQLiteDownloads.Update(rowitem).ConfigureAwait(false);
        }


    }

    /// <summary>
    /// Creates the parent folder of the resolved path; an existing folder is not an error, and any
    /// other failure is reported and not rethrown, so the caller continues.
    /// </summary>
    private static void BuildTreeView(string path)
    {
        var localpath = path.ToFullPath();
        // A bare relative name has no directory part; there is nothing to create,
        // so bail out quietly instead of letting CreateDirectory throw.
        var dir = System.IO.Path.GetDirectoryName(localpath);
        if (string.IsNullOrEmpty(dir))
        {
            PlayerErrorHelper.WriteLogInfo($"DownloadManager.BuildTreeView no parent dir for path='{localpath}' — skipping mkdir");
            return;
        }
        try
        {
            System.IO.Directory.CreateDirectory(dir);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("DownloadManager.BuildTreeView ERROR " + dir, ex);
        }
    }


    /// <summary>
    /// Turns a server handler URL into a HandlerDownload URL. Only links that are neither streaming
    /// nor external are inspected; the query keys img, VideoPath and FilePath are tried in that
    /// order, matched case-sensitively, and the first non-empty value wins. For example, a handler
    /// URL carrying only VideoPath yields ServerRoot plus "HandlerDownload.ashx?FilePath=" plus
    /// that cleaned, encoded path. In every other case the input is returned unchanged.
    /// </summary>
    private static string GetServerPath(string server)
    {
        if (!IsAStreamingMediaLink(server))
        {
            if (!IsExternalLink(server))
            {
                var retour = string.Empty;
                var img = string.Empty;
                var querystring = server.ParseQueryString(true);
                var iscontainsImg = false;
                var iscontainsVideoPath = false;
                var iscontainsFilePath = false;

                foreach (var item in querystring)
                {
                    if (item.Equals("img"))
                    {
                        iscontainsImg = true;
                    }
                    else if (item.Equals("VideoPath"))
                    {
                        iscontainsVideoPath = true;
                    }
                    else if (item.Equals("FilePath"))
                    {
                        iscontainsFilePath = true;
                    }
                }
                // Each later block runs only while no value has been found, which gives img
                // priority over VideoPath, and VideoPath over FilePath.
                if (string.IsNullOrEmpty(retour) & iscontainsImg)
                {
                    img = querystring.GetParamQueryNS("img");
                    if (!string.IsNullOrEmpty(img))
                    {
                        retour = img;
                    }
                }
                if (string.IsNullOrEmpty(retour) & iscontainsVideoPath)
                {
                    img = querystring.GetParamQueryNS("VideoPath");

                    if (!string.IsNullOrEmpty(img))
                    {
                        retour = img;
                    }
                }
                if (string.IsNullOrEmpty(retour) & iscontainsFilePath)
                {
                    img = querystring.GetParamQueryNS("FilePath");
                    if (!string.IsNullOrEmpty(img))
                    {
                        retour = img;
                    }
                }
                if (!string.IsNullOrEmpty(retour))
                {
                    return CleanDownloadServerPath(retour);
                }
            }
        }
        return server;
    }

    /// <summary>
    /// The path is cleaned by the two string helpers before URL encoding, so the value in the query
    /// string is the cleaned form.
    /// </summary>
    private static string CleanDownloadServerPath(string serverpath)
    {
        serverpath = serverpath.PathCleaning().ReplacDoubleBackbySingle();
        return string.Format("{0}{1}{2}", AppContextParams.ServerRoot, HandlerDownload, serverpath.StrUrlEncode());
    }

    /// <summary>
    /// Decides whether a remote resource must be downloaded. Size -2 means "do not serve the local
    /// file" (in progress or mismatched), -1 means the server was unreachable, and CurFileExist
    /// false or CurForceUpdate true ask the caller to download. The server request is skipped only
    /// while one DB row matches the local file size and was checked within CompareCheckFileSize
    /// minutes.
    /// </summary>
    private static async Task<CheckUpdateResponse> CheckUpdateAsync(string oripath)
    {
        var lastCheck = DummyDate;
        var localpath = ToLocalPath(oripath);
        var dbModif = DummyDate;
        long dBfilesize = 0;
        var dbStatut = string.Empty;
        var filefullpath = localpath.ToFullPath();

        var serverpath = ToServerPath(oripath);



        var retour = new CheckUpdateResponse()
        {
            CurForceUpdate = false,
            CuRsiteUri = Uri.TryCreate(GetServerPath(serverpath), UriKind.RelativeOrAbsolute, out var siteUri) ? siteUri : null,
            CuRfilesize = -2,
            CuRlastmodif = DummyDate,
            CurFileExist = File.Exists(filefullpath),
            CuRdsDownload = await SQLiteDownloads.GetbyFilePathAsync(localpath),
        };


        var linecount = retour.CuRdsDownload.Count;
        // An in-progress marker set by DownloadServerResource returns at once with size -2, which
        // makes the caller return an empty path and keeps DownloadServerResource from starting a
        // second transfer.
        if (UseFullItems.GetCacheObject()[localpath] != null)
        {
            return retour;
        }

        FileInfo? fileInfo = null;
        if (retour.CurFileExist)
        {
            fileInfo = new FileInfo(filefullpath);
            retour.CuRfilesize = fileInfo.Length;
        }
        // The shortcut needs exactly one DB row; with zero or several rows lastCheck stays at
        // DummyDate and the server is always asked.
        if (linecount == 1 && retour.CurFileExist)
        {
            dBfilesize = retour.CuRdsDownload[0].Lenght;
            dbStatut = retour.CuRdsDownload[0].Statut;
            dbModif = retour.CuRdsDownload[0].DateModif;
            // LastSizeCheck is round-tripped through its string form; if parsing fails lastCheck
            // becomes DateTime.MinValue, which also forces a server check.
            DateTime.TryParse(retour.CuRdsDownload[0].LastSizeCheck.ToString(), out lastCheck);
            if (dBfilesize == fileInfo!.Length && DateTime.Now < lastCheck.AddMinutes(CompareCheckFileSize))
            {
                retour.CuRlastmodif = dbModif;
                await SQLiteDownloads.Update(retour.CuRdsDownload[0]);
                return retour;
            }
            else
            {
                // A local size that differs from the DB marks the file unusable (-2) and resets
                // lastCheck so the server is asked below.
                if (dBfilesize != fileInfo.Length)
                {
                    retour.CuRfilesize = -2;
                    lastCheck = DummyDate;
                }
            }
        }

        HttpResponseMessage? resp = null;
        // Only true when lastCheck is older than 1600 minutes; with lastCheck at DummyDate it
        // always holds. With a matching size and a recent check the method has already returned
        // above.
        if (DateTime.Now > lastCheck.AddMinutes(CompareCheckFileSize))
        {
            try
            {
                resp = await LorveRia.Web.ConnectionWeb.GetHttpResponseMessageAsync(retour.CuRsiteUri);
            }
            catch (Exception ex)
            {
                if (resp != null)
                {
                    resp.Dispose();
                    resp = null;
                }
                PlayerErrorHelper.SendError(serverpath + "     <<<<serverpath| Exception downloading CheckUpdate Oripath :" + oripath, ex);
            }
        }
        try
        {
            if (resp != null && resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // A missing Content-Length becomes 0 and a missing Last-Modified becomes
                // DummyDate, which DownloadServerResource later refuses to download.
                retour.CuRfilesize = resp.Content.Headers.ContentLength.HasValue ? resp.Content.Headers.ContentLength.Value : 0;
                retour.CuRlastmodif = resp.Content.Headers.LastModified.HasValue ? resp.Content.Headers.LastModified.Value.LocalDateTime : DummyDate;
                if (linecount == 1)
                {
                    try
                    {
                        await SQLiteDownloads.UpdateLastSizeCheck(localpath);
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError(localpath + " <<<<serverpath| Exception downloading CheckUpdate Oripath :" + oripath, ex);
                    }
                }
                if (linecount == 1 && retour.CurFileExist)
                {
                    // A completed file whose server size or modification time (compared at second
                    // precision) differs from the DB is forced to update; an unchanged completed
                    // file keeps the server size and is served.
                    if (((retour.CuRfilesize != dBfilesize ||
                        dbModif.ToString(frDateFormat) != retour.CuRlastmodif.ToString(frDateFormat))) && dbStatut == "Completed")
                    {
                        retour.CurForceUpdate = true;
                    }
                    else if (dbStatut == "En cours" || dbStatut == "Not Accessible")
                    {
                        localpath = string.Empty;
                    }
                }
                else if (linecount == 0 && retour.CurFileExist && retour.CuRfilesize == fileInfo!.Length)
                {
                    var rowitem = new PlayerFileDownloads()
                    {
                        SPath = localpath,
                        DateDownLoadStart = DateTime.Now,
                        DateDownLoadFinish = DateTime.Now,
                        Type_Files = MediaInfoUtil.GetMediaFileMimeTypeFromPath(localpath),
                        SType = DownLoadTypeDeFaultValue,
                        Statut = "Completed",
                        Info = $"LastChecked={DateTime.Now.ToString(frDateFormat)}",
                        Lenght = retour.CuRfilesize,
                        DateModif = retour.CuRlastmodif,
                        LastSizeCheck = DateTime.Now
                    };
                    if (PathIsValid(rowitem.SPath))
                    {
                        await SQLiteDownloads.Insert(rowitem);
                    }
                }
                else
                {
                    // Every other case (several rows, a row with no file, or an untracked file of
                    // the wrong size) is reported as missing so the caller downloads it.
                    retour.CurFileExist = false;
                }
            }
            else
            {
                //Impossible du telecharger
                retour.CuRlastmodif = DummyDate;
                // Size -1 marks the server as unreachable. DownloadServerResource refuses to start
                // when the size is -1, so an existing local file keeps being served. A local
                // file whose size differs from the DB keeps -2 and is not served.
                retour.CuRfilesize = retour.CuRfilesize == -2 && retour.CurFileExist ? -2 : -1;
                // The existence flag is read again from disk, since the earlier branch may have
                // cleared it.
                retour.CurFileExist = File.Exists(filefullpath);
                retour.CurForceUpdate = false;
            }
        }
        finally
        {
            if (resp != null)
            {
                resp.Dispose();
                resp = null;
            }
        }

        return retour;
    }


    /// <summary>
    /// Returns the path the caller should use, or an empty string when the resource is not
    /// available yet; callers are expected to ask again later. HTML content is returned trimmed,
    /// and a YouTube or DailyMotion link returns its video id rather than a path. Server and
    /// external resources go through CheckUpdateAsync: a missing or outdated file starts a download
    /// and yields an empty string, a -2 size yields an empty string, and anything else yields the
    /// computed local path. Any exception is reported and also yields an empty string.
    /// </summary>
    public static async Task<string> GetResourcePathAsync(string path, string title, string typemedia, bool update = false, bool forceError = false, bool isbackground = false, long filesize = -1, object? objectToUpdate = null)
    {
        PlayerErrorHelper.WriteLogInfo($"DownloadManager.GetResourcePathAsync >>> path='{path}' typemedia='{typemedia}' update={update}");

        var local = string.Empty;

        try
        {
            if (string.IsNullOrEmpty(path))
            {
                local = string.Empty;
            }
            if (typemedia == UseFullItems.MimeTypeHTML)
            {
                return path.Trim();
            }
            if (IsAStreamingMediaLink(path))
            {
                var movieid = string.Empty;
                if (MediaInfoUtil.IslnkFromYouTube(path))
                {
                    movieid = MediaInfoUtil.GetYTVideoId(path);
                }
                else if (MediaInfoUtil.IslnkFromDailyMotion(path, out _))
                {
                    movieid = MediaInfoUtil.GetDailyMotionVideoId(path);
                }
                if (!string.IsNullOrEmpty(movieid))
                {
                    return movieid;
                }
            }
            // Paths already under the resources folder, chart URLs and files under the application
            // directory are returned unchanged without any check or download.
            if (!path.StartsWith(AppContextParams.MBLocalResourcesFolder, StringComparison.InvariantCultureIgnoreCase) && !path.StartsWith(AppContextParams.ServerRoot + Cstchartpattern, StringComparison.InvariantCultureIgnoreCase) && !path.StartsWith(WPFCommon.App_Current_Directory, StringComparison.InvariantCultureIgnoreCase))
            {
                var infos = await CheckUpdateAsync(path);
                update = infos.CurForceUpdate;
                PlayerErrorHelper.WriteLogInfo($"DownloadManager.GetResourcePathAsync CheckUpdate: exist={infos.CurFileExist} update={update} filesize={infos.CuRfilesize}");
                if ((!infos.CurFileExist | update) && infos.CuRfilesize != 2)
                {
                    // A streaming link whose id could not be extracted gets size -1 here, so
                    // DownloadServerResource never starts a transfer for it.
                    if (IsAStreamingMediaLink(path))
                    {
                        infos.CuRfilesize = -1;
                    }
                    PlayerErrorHelper.WriteLogInfo("DownloadManager.GetResourcePathAsync → DownloadServerResource (file missing or update needed)");
                    await DownloadServerResource(path, title, isbackground, infos.CuRdsDownload, infos.CuRsiteUri, infos.CuRlastmodif, infos.CuRfilesize, null);
                    local = string.Empty;
                }
                else
                {
                    if (infos.CuRfilesize == -2)
                        PlayerErrorHelper.WriteLogInfo("DownloadManager.GetResourcePathAsync download already in progress → empty path");
                    if (infos.CuRfilesize == -2)
                    {
                        local = string.Empty;
                    }
                    else
                    {
                        // Reached with size -1 too (server unreachable), so an existing local copy
                        // keeps being served while offline.
                        local = ToLocalPath(path);

                        PlayerErrorHelper.WriteLogInfo("DownloadManager.GetResourcePathAsync file present → ToLocalPath='" + local + "'");
                    }
                }
            }
            else
            {
                local = path;
                PlayerErrorHelper.WriteLogInfo("DownloadManager.GetResourcePathAsync path already local → '" + local + "'");
            }
        }
        catch (Exception ex)
        {
            local = string.Empty;
            PlayerErrorHelper.SendError("DownloadManager.GetResourcePathAsync exception", ex);
        }

        PlayerErrorHelper.WriteLogInfo("DownloadManager.GetResourcePathAsync <<< returning '" + local + "'");
        return local;
    }

    /// <summary>
    /// Maps any supported reference to its local file path by testing, in order: chart URL
    /// (unchanged), streaming link (YOUTUBE or DAILYMOTION subfolder, id plus ".mp4"), external
    /// link (Webcontent subfolder), application directory (unchanged), then server paths. A
    /// streaming link whose id is empty falls through to the server path handling.
    /// </summary>
    public static string ToLocalPath(this string path)
    {
        // URLs using a different scheme than the server root would not startswith-match
        // and the local path would be built from the full remote URL.
        // Canonicalize first so every check matches the same local files.
        path = CanonicalizeSchemeToServerRoot(path);

        var fileName = string.Empty;
        if (path.StartsWith(AppContextParams.ServerRoot + Cstchartpattern, StringComparison.InvariantCultureIgnoreCase))
        {
            return path; //webstat=local chrat url
        }
        else if (IsAStreamingMediaLink(path))
        {
            var videoid = string.Empty;
            if (MediaInfoUtil.IslnkFromYouTube(path))
            {
                videoid = FolderStreamingYt + "\\" + MediaInfoUtil.GetYTVideoId(path);
            }
            else if (MediaInfoUtil.IslnkFromDailyMotion(path, out _))
            {
                videoid = FolderStreamingDailyMotion + "\\" + MediaInfoUtil.GetDailyMotionVideoId(path);
            }
            if (!string.IsNullOrEmpty(videoid) && !videoid.EndsWith("\\"))
            {
                return Path.Combine(AppContextParams.MBLocalResourcesFolder, videoid + ".mp4");
            }
        }
        else if (IsExternalLink(path))
        {
            // The first "://" is removed and backslashes become underscores, so the scheme is
            // glued to the host name and the whole URL becomes a relative path under Webcontent.
            return Path.Combine(AppContextParams.MBLocalResourcesFolder, CstWebcontent, path.ReplaceFirst(Uri.SchemeDelimiter, string.Empty).Replace("\\", "_").PathCleaning());
        }
        else if (path.StartsWith(WPFCommon.App_Current_Directory, StringComparison.InvariantCultureIgnoreCase))
        {
            return path; //Application
        }


        path = ToServerPath(path);
        // Handler URLs on the server take their file name from the img, VideoPath and FilePath
        // values joined together, HTML-decoded, cleaned and with doubled separators collapsed. A
        // name already under the resources folder is returned as is by the final return.
        if (path.StartsWith(AppContextParams.ServerRoot, StringComparison.InvariantCultureIgnoreCase) && path.Contains("handler", StringComparison.InvariantCultureIgnoreCase))
        {
            fileName += path.GetParamQueryNS("img", true);
            fileName += path.GetParamQueryNS("VideoPath", true);
            fileName += path.GetParamQueryNS("FilePath", true);
            fileName = fileName.StrHTMLDecode();
            var sep = Path.DirectorySeparatorChar;
            fileName = fileName.PathCleaning().Replace(new string(sep, 2), sep.ToString());
            if (!fileName.StartsWith(AppContextParams.MBLocalResourcesFolder, StringComparison.InvariantCultureIgnoreCase))
            {
                var tryxxx = Path.Combine(AppContextParams.MBLocalResourcesFolder, fileName);
                return tryxxx;//path handler du serveur
            }
        }
        else
        {
            // Every other server path keeps its part after ServerRoot; for example ServerRoot plus
            // "media/a.jpg" becomes the resources folder combined with the cleaned "media/a.jpg".
            return Path.Combine(AppContextParams.MBLocalResourcesFolder, path.ReplaceFirst(AppContextParams.ServerRoot, string.Empty).PathCleaning());
        }
        return fileName;
    }

    public static bool IsAStreamingMediaLink(string url)
    {
        return MediaInfoUtil.IslnkFromYouTube(url) || MediaInfoUtil.IslnkFromDailyMotion(url, out _);
    }

    /// <summary>
    /// A path may carry a different scheme (http→https or https→http) than ServerRoot
    /// while pointing at the same host. Such a path would not startswith-match ServerRoot,
    /// so it is rewritten to use ServerRoot's scheme. Host comparison INCLUDES the port:
    /// a localhost:8080 media server must never be treated as the localhost:80 root.
    /// </summary>
    private static string CanonicalizeSchemeToServerRoot(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        var root = AppContextParams.ServerRoot;
        if (string.IsNullOrEmpty(root))
        {
            return path;
        }
        if (path.StartsWith(root, StringComparison.InvariantCultureIgnoreCase))
        {
            return path;
        }
        // Uri.Authority carries host AND port (not host/DnsSafeHost).
        if (!Uri.TryCreate(path, UriKind.Absolute, out var pathUri) ||
            !Uri.TryCreate(root, UriKind.Absolute, out var rootUri))
        {
            return path;
        }
        if ((pathUri.Scheme == Uri.UriSchemeHttp || pathUri.Scheme == Uri.UriSchemeHttps) &&
            (rootUri.Scheme == Uri.UriSchemeHttp || rootUri.Scheme == Uri.UriSchemeHttps) &&
            !string.Equals(pathUri.Scheme, rootUri.Scheme, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(pathUri.Authority, rootUri.Authority, StringComparison.InvariantCultureIgnoreCase))
        {
            return rootUri.Scheme + Uri.SchemeDelimiter + path.Substring(pathUri.Scheme.Length + Uri.SchemeDelimiter.Length);
        }
        return path;
    }

    /// <summary>
    /// An external link is an http or https URL that is neither under ServerRoot nor a streaming
    /// link. Both prefixes are tested because "https:" does not start with "http:".
    /// </summary>
    private static bool IsExternalLink(string url)
    {
        return
            !url.StartsWith(AppContextParams.ServerRoot, StringComparison.InvariantCultureIgnoreCase) &&
            !IsAStreamingMediaLink(url) &&
            (url.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase) ||
            url.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Inverse of ToLocalPath for server files: a path under the resources folder becomes
    /// ServerRoot plus its remainder with leading slashes trimmed. Anything that is not an external
    /// link, including a bare relative path, is prefixed with ServerRoot when needed and gets
    /// forward slashes; external links come back unchanged apart from scheme canonicalisation.
    /// </summary>
    public static string ToServerPath(this string path)
    {
        path = CanonicalizeSchemeToServerRoot(path);
        var retour = path;
        if (retour.StartsWith(AppContextParams.MBLocalResourcesFolder, StringComparison.InvariantCultureIgnoreCase))
        {
            retour = AppContextParams.ServerRoot + retour.ReplaceFirst(AppContextParams.MBLocalResourcesFolder, string.Empty).TrimStart(new char[] { '\\', '/' });
        }
        if (!IsExternalLink(retour))
        {
            if (!retour.StartsWith(AppContextParams.ServerRoot, StringComparison.InvariantCultureIgnoreCase))
            {
                retour = AppContextParams.ServerRoot + retour;
            }
            retour = retour.Replace("\\", "/");
        }
        return retour;
    }

    /// <summary>
    /// Runs two passes over one snapshot of the download table. The first deletes "Completed" rows
    /// whose file is missing, recorded with size 0 or shorter than recorded. The second deletes
    /// files in streaming and "_cat_" folders that no row mentions. With MediaPurgeDryRun set, both
    /// passes only log what they would delete. Any exception ends the method and is reported.
    /// </summary>
    public static async Task CleanMediaAndDb()
    {
        try
        {
            // No resolution root yet: ABORT entirely instead of falling back to the exe dir,
            // otherwise every Completed row would look missing → bulk self-deletion.
            if (string.IsNullOrEmpty(AppContextParams.RootDataFolder))
            {
                return;
            }
            long filesize = 0;

            // The snapshot is taken once; rows added while the purge runs are never considered.
            var dt = await SQLiteDownloads.SelectAllAsync();

            if (MediaPurgeDryRun && dt.Count > 0)
            {
                PlayerErrorHelper.WriteLogInfo(
                    $"[PURGE-DRYRUN] DIAG format : SPath[0]='{dt[0].SPath}' Statut[0]='{dt[0].Statut}'" +
                    (dt.Count > 1 ? " SPath[1]='" + dt[1].SPath + "'" : string.Empty) +
                    $" | RootDataFolder='{AppContextParams.RootDataFolder}' BelvarioPlayerDataFolder='{AppContextParams.BelvarioPlayerDataFolder}' sep='{Path.DirectorySeparatorChar}'");
            }

            // Ne purger QUE les lignes "Completed" dont le fichier a disparu, est vide en base
            // ou est tronque, afin de supprimer les lignes fantomes qui bloquent le
            // re-telechargement. Les downloads "En cours" actifs sont preserves. On supprime
            // par chemin precis, a partir de la table snapshottee au debut.
            var dbRowsToPurge = 0;
            foreach (var line in dt)
            {
                var filePath = line.SPath;
                filesize = line.Lenght;
                // SPath is resolved against RootDataFolder; if SPath is already rooted,
                // Path.Combine returns it unchanged.
                var fullFilePath = Path.Combine(AppContextParams.RootDataFolder, filePath);
                // Reason-gated purge: never delete a download we cannot prove dead.
                string? purgeReason = null;
                if (line.Statut == "Completed")
                {
                    if (!File.Exists(fullFilePath))
                    {
                        purgeReason = "fichier absent";
                    }
                    else if (filesize == 0)
                    {
                        purgeReason = "taille DB=0";
                    }
                    else
                    {
                        // A file shorter than the recorded size is a truncated download;
                        // a failing stat is not proof of anything.
                        long actualLength = -1;
                        try { actualLength = new FileInfo(fullFilePath).Length; } catch { }
                        // Only a file shorter than the recorded size counts as truncated; a longer
                        // file, or one whose length cannot be read, is kept.
                        if (actualLength >= 0 && filesize > actualLength)
                        {
                            purgeReason = "fichier tronqué";
                        }
                    }
                }
                if (purgeReason != null)
                {
                    dbRowsToPurge++;
                    if (MediaPurgeDryRun)
                    {
                        // Per-row log lines stop after 200 purged rows so a mass purge cannot
                        // flood the log; the counter and deletions continue.
                        if (dbRowsToPurge <= 200)
                        {
                            PlayerErrorHelper.WriteLogInfo(
                                $"[PURGE-DRYRUN] ligne DB SERAIT supprimée : rel='{filePath}' (résolu='{fullFilePath}') raison={purgeReason}");
                        }
                    }
                    else
                    {
                        if (dbRowsToPurge <= 200)
                        {
                            PlayerErrorHelper.WriteLogInfo("[PURGE-LIVE] ligne DB supprimée : rel='" + filePath + "' raison=" + purgeReason);
                        }
                        await SQLiteDownloads.DeleteByPathAsync(filePath);
                    }
                }
                // "En cours" / "Not Accessible" rows are left untouched and unlogged.
            }
            if (dt.Count > 0)
            {
                if (MediaPurgeDryRun)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"[PURGE-DRYRUN] bilan lignes DB : {dbRowsToPurge}/{dt.Count} seraient supprimées — AUCUNE suppression (dry-run). ⚠ Si ≈ total, la résolution SPath→chemin est fausse (séparateur ?) : corriger AVANT de basculer MediaPurgeDryRun.");
                }
                else if (dbRowsToPurge > 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"[PURGE-LIVE] bilan lignes DB : {dbRowsToPurge}/{dt.Count} lignes supprimées (Completed, fichier absent/vide/tronqué).");
                }
            }

            // Fichiers orphelins : telecharges mais plus references en base. On ne touche que
            // les fichiers (jamais les dossiers) dans YOUTUBE / DAILYMOTION / *_cat_* et on ne
            // supprime JAMAIS un fichier dont le chemin RELATIF figure en base — y compris pour
            // un download "En cours" actuellement actif. Le chemin relatif est obtenu en
            // retirant RootDataFolder + separateur du chemin scanne.
            int filesScanned = 0, orphans = 0, deleted = 0;
            long deletedBytes = 0, orphanBytes = 0;
            string rootCanonPrefix = AppContextParams.RootDataFolder
                + Path.DirectorySeparatorChar;
            // Built from the same snapshot, so rows purged in the first pass still protect their
            // files here; a truncated file whose row was just removed is only deleted on a later
            // run.
            var knownRows = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in dt)
            {
                knownRows.Add(line.SPath);
            }
            // A missing or unreadable data folder throws here and ends the method through the
            // outer catch, after the row purge has already been done.
            foreach (var scanDir in Directory.GetDirectories(
                AppContextParams.BelvarioPlayerDataFolder, "*", SearchOption.AllDirectories))
            {
                // Only folders named YOUTUBE or DAILYMOTION, or whose name contains "_cat_", are
                // scanned, and only their direct files; other folders and subfolders are never
                // deleted.
                var dirName = Path.GetFileName(scanDir);
                if (!dirName.Equals(FolderStreamingYt, StringComparison.InvariantCultureIgnoreCase) &&
                    !dirName.Equals(FolderStreamingDailyMotion, StringComparison.InvariantCultureIgnoreCase) &&
                    !dirName.Contains("_cat_", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string[] files;
                try
                {
                    files = Directory.GetFiles(scanDir);
                }
                catch
                {
                    continue;
                }
                foreach (var file in files)
                {
                    filesScanned++;
                    // Scan path = RootDataFolder + sep → ReplaceFirst keeps no leading sep
                    // (same form as the DB rows).
                    var rel = file.ReplaceFirst(rootCanonPrefix, string.Empty);
                    if (!knownRows.Contains(rel))
                    {
                        orphans++;
                        // Stat size is best-effort (a failure must not abort the purge).
                        long flen = 0;
                        try { flen = new FileInfo(file).Length; } catch { }
                        orphanBytes += flen;
                        if (MediaPurgeDryRun)
                        {
                            if (orphans <= 200)
                            {
                                PlayerErrorHelper.WriteLogInfo(
                                    $"[PURGE-DRYRUN] orphelin : rel='{rel}' ({flen / 1024} Ko) — SERAIT supprimé");
                            }
                        }
                        else
                        {
                            // A failed delete is counted as an orphan but not as deleted, and
                            // appears in the summary as a failure.
                            var removed = FileFolderController.DeleteFile(file);
                            if (removed)
                            {
                                deleted++;
                                deletedBytes += flen;
                            }
                            if (orphans <= 200)
                            {
                                PlayerErrorHelper.WriteLogInfo(
                                    $"[PURGE-LIVE] orphelin {(removed ? "supprimé" : "ÉCHEC suppression")} : rel='{rel}' ({flen / 1024} Ko)");
                            }
                        }
                    }
                }
            }

            // Summary only when there was something to scan.
            if (filesScanned > 0)
            {
                if (MediaPurgeDryRun)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"[PURGE-DRYRUN] bilan : {orphans}/{filesScanned} fichiers orphelins (~{orphanBytes / (1024 * 1024)} Mo) — AUCUNE suppression (dry-run). ⚠ Si orphans≈scanned, le matching SPath est faux : corriger AVANT de basculer MediaPurgeDryRun.");
                }
                else if (orphans > 0)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"[PURGE-LIVE] bilan : {deleted}/{filesScanned} fichiers orphelins supprimés (~{deletedBytes / (1024 * 1024)} Mo libérés)" +
                        (orphans > deleted ? $" — ⚠ {orphans - deleted} échec(s) de suppression (retentés au prochain boot)" : string.Empty) + ".");
                }
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("DownloadManager.CleanMediaAndDb ", ex);
        }
    }

    /// <summary>
    /// Returns false only for PathTooLongException; any other exception from Path.GetFullPath, such
    /// as for an empty path, propagates to the caller.
    /// </summary>
    public static bool PathIsValid(string inputPath)
    {
        try
        {
            Path.GetFullPath(inputPath);
        }
        catch (PathTooLongException ex)
        {
            PlayerErrorHelper.SendError("DownloadManager.PathIsValid NON : ", ex);
            return false;
        }
        return true;
    }




    /// <summary>
    /// Download the Talker file from the server to make the tts audio cache
    /// File content file naming : langue_voice_actiontype_text.wav
    /// </summary>
    /// <param name="fileName">Filename</param>
    public static async Task<string?> GetTalkerFileAsync(string fileName)
    {
        var me = TalkerSoundRequest.Url(AppContextParams.ServerRoot, fileName, AppContextParams.Lng, AppContextParams.IDCompte);
        // Download to a temporary file that the completion handler moves into place,
        // so an aborted transfer never leaves a partial file under the final name.
        string? tempDest = null;
        try
        {
            var baseVoicesfolder = Path.Combine(AppContextParams.VoicesFolder, AppContextParams.Lng);
            if (!Directory.Exists(baseVoicesfolder))
            {
                Directory.CreateDirectory(baseVoicesfolder);
            }
            var hadIllegalChars = false;
            // The name is cleaned with a length argument of 230; if cleaning had to change
            // characters the request is refused rather than saved under a different name.
            var finalDest = Path.Combine(baseVoicesfolder, FileFolderController.CleanFileName(fileName + ".wav", out hadIllegalChars, 230));
            if (!PathIsValid(finalDest) || hadIllegalChars)
            {
                return null;
            }
            if (File.Exists(finalDest))
            {
                return finalDest;
            }
            // A random temporary name lets concurrent requests for different texts download into
            // the same folder without clashing.
            tempDest = Path.Combine(baseVoicesfolder, Path.GetRandomFileName() + ".tmp");
            var webClient = new Downloader();
            await webClient.DownloadFileAsync(
                new Uri(me),
                tempDest,
                (sender, e) => { new DownLoadEvent().TalkerDownloadFileCompleted(sender, e, tempDest, finalDest); }).ConfigureAwait(false);
            return File.Exists(finalDest) ? finalDest : null;
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("DownloadManager.GetTalkerFileAsync : ", ex);
            return null;
        }
        finally
        {
            try { if (tempDest != null && File.Exists(tempDest)) { File.Delete(tempDest); } } catch { }
        }
    }

    /// <summary>
    /// All downloads are started before the first await, so they run concurrently; results are
    /// collected in input order and null or blank results are dropped, so the list can be shorter
    /// than the input.
    /// </summary>
    public static async Task<List<string>> GetTalkerFilesAsync(IEnumerable<string> fileNames)
    {
        var files = new List<string>();
        var tasks = StartTalkerFileDownloads(fileNames);
        foreach (var task in tasks)
        {
            var item = await task.ConfigureAwait(false);
            if (!string.IsNullOrWhiteSpace(item))
            {
                files.Add(item);
            }
        }
        return files;
    }

    /// <summary>
    /// Returns tasks that are already running; a null sequence gives an empty list and blank names
    /// are skipped without a task.
    /// </summary>
    public static List<Task<string?>> StartTalkerFileDownloads(IEnumerable<string> fileNames)
    {
        var tasks = new List<Task<string?>>();
        if (fileNames == null)
        {
            return tasks;
        }

        foreach (var fileName in fileNames)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                continue;
            }

            tasks.Add(GetTalkerFileAsync(fileName));
        }

        return tasks;
    }
}
