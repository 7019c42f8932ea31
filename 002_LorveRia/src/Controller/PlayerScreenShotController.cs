/*
 * Prunes aged JPEG screenshots from a directory, then rebuilds a JSON index of the JPEGs that
 * remain, which readers load through a cache that holds each entry for 60 seconds. File names
 * carry a device prefix before the first underscore and a yyyyMMddHHmmss stamp between that
 * underscore and the first dot. The parsing helpers split names on those marks and fall back to
 * empty text or the current UTC time when a name does not fit. ScreenShotCleaner deletes files and
 * then calls BuildJson, which rewrites screenshotslist.json and evicts the directory's cache
 * entry, so the next ReadFileList reloads the fresh index from disk.
 */
using LorsaRo.BO.Com;
using LorsaRo.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LorveRia.Controller
{
    public static class PlayerScreenShotController
    {
        /// <summary>
        /// Returns false when a step outside the per-file handlers throws, such as listing a
        /// missing directory; a failure on a single file is mailed, and the loop goes on.
        /// </summary>
        public async static Task<bool> ScreenShotCleaner(string fulldirpath, int idcompte, bool isfree, string relto)
        {
            try
            {
                var dirInfo = new DirectoryInfo(fulldirpath);
                // Only files created more than 20 minutes ago are candidates, so recent captures
                // are never touched; sorting by name keeps each device's files next to each other,
                // which the per-device check below relies on.
                var dynamicfiles =
                    from file in dirInfo.GetFiles("*.jpg").Where(delegate (FileInfo filefilter)
                    {
                        return filefilter.CreationTimeUtc < DateTime.UtcNow.AddMinutes(-20);
                    })
                    orderby file.Name
                    select file;

                var custfiles = dynamicfiles.ToArray();
                if (custfiles.Length > 0)
                {
                    //Supprimer plus vieux par device
                    string last = string.Empty, current = string.Empty;
                    foreach (var fileToRemove in custfiles)
                    {
                        var creationtime = fileToRemove.CreationTimeUtc;
                        var fileName = fileToRemove.Name;
                        var fullname = fileToRemove.FullName;
                        // Deletion also requires the full path to contain the given directory,
                        // compared without regard to case.
                        bool isInDir = fullname.Contains(fulldirpath, StringComparison.InvariantCultureIgnoreCase);
                        try
                        {
                            //Keep at least last screenshot per device unless older than 30 days
                            string boucledevice = PlayerScreenShotController.ParseFileImmatPart(fileName);
                            // Runs once per device run in the sorted list: it finds the newest
                            // candidate of that device and protects it only if it was created
                            // within the last 30 days; otherwise current stays empty and every
                            // file of the device faces the deletion rules.
                            if (last != boucledevice)
                            {
                                last = boucledevice;
                                current = string.Empty;
                                FileInfo filex = custfiles.Where(sf=> 
                                 PlayerScreenShotController.ParseFileImmatPart(sf.Name).Equals(boucledevice, StringComparison.InvariantCultureIgnoreCase)
                                ).OrderByDescending(so => so.CreationTimeUtc).FirstOrDefault();

                                if(filex != null)
                                {
                                    if (filex.CreationTimeUtc > DateTime.UtcNow.AddDays(-30))
                                    {
                                        current = filex.Name;
                                    }
                                }
                            }
                            //-- Exception last screenshot per device
                            if(!string.IsNullOrEmpty(current) && current.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)) continue;
                        }
                        catch(Exception exy)
                        {
                            // If the keep check fails, the file is not protected and still goes
                            // through the deletion rules.
                            ErrorController.ManagedMailError(exy, "PlayerScreenShot.ScreenShotCleaner error trying to keep most recent:" + fileName);
                        }

                        // Worked case with isfree false: a file created 3 hours ago at minute 32
                        // is kept, one created at minute 15 is deleted, and any file older than
                        // one day is deleted whatever its minute.
                        try
                        {
                            //Suppress if older than 24 hour
                            if (creationtime < DateTime.UtcNow.AddDays(-1) && fileToRemove.Exists && isInDir)
                            {
                                FileFolderController.DeleteFile(fullname);
                                continue;
                            }

                            //Suppress if older than 20 minute
                            if (creationtime < DateTime.UtcNow.AddMinutes(-20) && isInDir)
                            {
                                // With isfree set, every candidate past 20 minutes is deleted
                                // except the device's protected newest file.
                                if (isfree && fileToRemove.Exists)
                                {
                                    FileFolderController.DeleteFile(fullname);
                                    continue;
                                }
                                //suppress if not minute 2 minute 32
                                if (creationtime.Minute != 2 && creationtime.Minute != 32 && fileToRemove.Exists)
                                {
                                    FileFolderController.DeleteFile(fullname);
                                }
                            }
                        }
                        catch(Exception exy)
                        {
                            ErrorController.ManagedMailError(exy, "PlayerScreenShot.ScreenShotCleaner error trying to delete file :" + fileName);
                        }

                    }

                }
                // The index is rebuilt on a thread-pool thread even when nothing was deleted.
                await Task.Run(delegate ()
                {
                    BuildJson(fulldirpath, relto);
                }).ConfigureAwait(false);

                return true;
            }
            catch (Exception exc)
            {
                ErrorController.ManagedMailError(exc, "PlayerScreenShot.ScreenShotCleaner");
                return false;
            }
        }
        static void BuildJson(string fulldirpath, string relto)
        {
            try
            {
                var dirInfo = new DirectoryInfo(fulldirpath);
                var dynamicfiles2 = dirInfo.GetFiles("*.jpg")
                    .Select(fobj => new ScreenshotFile
                    {
                        Immat = ParseFileImmatPart(fobj.Name),
                        RelPath = fobj.FullName.ReplaceFirst(relto, ""),
                        FileName = fobj.Name,
                        DateTimeScreenShot = ExtractDtFromName(fobj.Name)
                    })
                    .ToList();

                var fileList = dynamicfiles2.ToArray();
                UsefullCommon.WriteJsonObjectToFile(fileList, Path.Combine(fulldirpath, "screenshotslist.json"));

                //Delete from cache
                if (UseFullItems.GetCacheObject()[fulldirpath] != null)
                {
                    UseFullItems.GetCacheObject().Remove(fulldirpath);
                }

            }
            catch(IOException) { }
            catch (Exception exc)
            {
                // I/O errors are dropped without a mail, other errors are mailed, and in neither
                // case does the caller see a failure.
                ErrorController.ManagedMailError(exc, "PlayerScreenShot.BuildJson");
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the index file does not exist or reading it fails;
        /// a cached list is returned without touching the disk.
        /// </summary>
        public static async Task<List<ScreenshotFile>> ReadFileList(string fulldirpath)
        {
            List<ScreenshotFile> fileList = new List<ScreenshotFile>();
            string cachekey = fulldirpath;
            try
            {
                if (UseFullItems.GetCacheObject()[cachekey] != null)
                {
                    fileList = (List<ScreenshotFile>)UseFullItems.GetCacheObject()[cachekey];
                }
                else
                {
                    var jsonFilePath = Path.Combine(fulldirpath, "screenshotslist.json");
                    if(!File.Exists(jsonFilePath))
                    {
                        return null;
                    }
                    
                    fileList = await UsefullCommon.ReadJsonObjectFromFileAsync<List<ScreenshotFile>>(jsonFilePath);
                    UseFullItems.GetCacheObject().Add(cachekey, fileList, DateTimeOffset.Now.AddSeconds(60));
                }
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "PlayerScreenShot.ReadFileList");
                fileList = null;
            }
            return fileList;
        }

        public static string ParseFileDatePart(string Name)
        {
            try
            {
                // Takes the text between the first underscore and the first dot: "CAM7_123.jpg"
                // gives "123". With no underscore the start is 0, so everything before the dot
                // comes back; a dot before the underscore gives a negative length, which throws,
                // so empty text is returned after a mail.
                int datebegin = Name.IndexOf('_') + 1;
                int dateend = Name.IndexOf('.');
                var sr = Name.Substring(datebegin, dateend - datebegin);
                return sr;
            }
            catch (Exception exc)
            {
                ErrorController.ManagedMailError(exc, "PlayerScreenShot.ParseFileDatePart" + Name);
                return string.Empty;
            }
        }
        public static string ParseFileImmatPart(string Name)
        {
            try
            {
                // With no underscore IndexOf gives -1 and Substring throws, so the name is mailed
                // and an empty device key is returned.
                int Immat = Name.IndexOf('_');
                return Name.Substring(0, Immat);
            }
            catch (Exception exc)
            {
                ErrorController.ManagedMailError(exc, "PlayerScreenShot.ParseFileImmatPart" + Name);
                return string.Empty;
            }
        }

        public static DateTime ExtractDtFromName(string name)
        {
            try
            {
                      
                // The stamp must match yyyyMMddHHmmss exactly and is labelled UTC without
                // conversion; any failure returns the current UTC time, so a badly named file is
                // listed as taken now.
                DateTime rdt = DateTime.ParseExact(ParseFileDatePart(name),"yyyyMMddHHmmss",CultureInfo.InvariantCulture);
                rdt = DateTime.SpecifyKind(rdt, DateTimeKind.Utc);
                return rdt;
            }
            catch (Exception exc)
            {
                ErrorController.ManagedMailError(exc, "PlayerScreenShot.ExtractDtFromName" + name);
                return DateTime.UtcNow;
            }
        }

    }
}
