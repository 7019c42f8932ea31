using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.IO.Compression;
using LorsaRo.Extensions;

namespace LorveRia.Controller
{
    /// <summary>
    /// Controlleur de fichier et dossier
    /// </summary>
    public static class FileFolderController
    {
        /// <summary>
        /// read le contenu du fichier
        /// </summary>
        /// <returns>retourn le buffer du fichier</returns>
        public static string ReadFile(string fullPath)
        {
            string retbuff = "";
            string filePath = fullPath;

            try
            {
                // A missing file, or any read error, returns an empty string, never null, so
                // callers cannot tell these cases from an empty file.
                if (File.Exists(filePath))
                    retbuff = File.ReadAllText(filePath);
            }
            catch (Exception exReadfile)
            {
                TracerLog.WriteLogError("FileFolderController.ReadFile ERROR", exReadfile);
            }
            return retbuff;

        }

        /// <summary>
        /// Write un fichier
        /// </summary>
        /// <returns>true si succed false otherwise</returns>
        public static bool WriteFile(string msg, string fullpath)
        {
            string filename = fullpath;

            try
            {
                // CreateText overwrites any existing file. The using block would already close the
                // writer, so the explicit Close is redundant.
                using (var sw = File.CreateText(filename))
                {
                    sw.Write(msg);
                    sw.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError("WriteFile Writing log ERROR  ", ex);
                return false;
            }
        }
        /// <summary>
        /// Unzip un buffer avec une chaine retourné en général json et retourne le string restored
        /// </summary>
        public static string Unzip(byte[] zippedBuffer)
        {
            // Throws on a null buffer or on data that is not a valid zip; no errors are caught
            // here.
            using (var zippedStream = new MemoryStream(zippedBuffer))
            {
                using (var archive = new ZipArchive(zippedStream))
                {
                    ZipArchiveEntry? entry = null;
                    // Only the first entry is read and its bytes are decoded as UTF-8. An archive
                    // with no entries returns null.
                    if (archive.Entries.Count > 0)
                        entry = archive.Entries[0];


                    if (entry != null)
                    {
                        using (var unzippedEntryStream = entry.Open())
                        {
                            using (var ms = new MemoryStream())
                            {
                                unzippedEntryStream.CopyTo(ms);
                                var unzippedArray = ms.ToArray();
                                return Encoding.UTF8.GetString(unzippedArray);
                            }
                        }
                    }
                    else return null;
                }
            }
        }

        /// <summary>Supprime le fichier sans exception, retourne vrai si le fichier n'existe pas suite à l'appel</summary>
        public static bool DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (UnauthorizedAccessException)
            {
               
                return false;
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, "LorveRia.Controller.FileFolderController.DeleteFolder");
                return false;
            }
            // Also returns true when the file did not exist to begin with.
            return true;
        } 

        /// <summary>
        /// Supprime le dossier avec le boolean si on suprime le dossier récursivement
        /// </summary>
        public static bool DeleteFolder(string directoryPath,bool recusively=true)
        {
            try
            {
                // The recursive path clears read-only flags first, because Directory.Delete fails
                // on read-only files. The non-recursive path fails if the folder is not empty.
                if(recusively)
                    DeleteDirectory(new DirectoryInfo(directoryPath));
                else
                   Directory.Delete(directoryPath,recusively);
            }
            catch (Exception ex)
            {
                ErrorController.ManagedMailError(ex, "LorveRia.Controller.FileFolderController.DeleteFolder");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A missing folder is not an error and does nothing.
        /// </summary>
        private static void DeleteDirectory(DirectoryInfo dir)
        {
            // delete dir is exist
            if (dir.Exists)
            {
                // first find all files
                foreach (var file in dir.GetFiles())
                {
                    // if file is read only we need to remove this property (ex font files)
                    if (file.IsReadOnly == true)
                        file.IsReadOnly = false;

                    // and delete file
                    file.Delete();
                }

                // Get all sub directories and call delete
                foreach (var subdir in dir.EnumerateDirectories())
                    DeleteDirectory(subdir);

                // finally delete dir and files again
                dir.Delete(true);   
            }
        }

        public static string CleanFileName(string filename, out bool shortened_sentence,int maxLength=230)
        {
            shortened_sentence = false;
            var text = filename.RemoveInvalidFileNameChars();
            if (text.Length > maxLength)
            {
                // The result can be up to maxLength + 3 characters: for example, 300 characters
                // become 230 plus "___", so 233.
                text = text.Substring(0, maxLength);
                text = text + "___";
                shortened_sentence = true;
            }

            return text;
        }
    }
}
