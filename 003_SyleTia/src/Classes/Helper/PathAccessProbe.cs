using System;
using System.IO;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Sondes de diagnostic d’accès aux chemins (existence, attributs, écriture dans le dossier).
    /// </summary>
    internal static class PathAccessProbe
    {
        /// <summary>Méta-info d’un chemin de fichier pour le diagnostic :
        /// existence, readonlyAttr, sizeKo, lastWrite, dossier existant et inscriptible.</summary>
        internal static string Describe(string path)
        {
            // Null and empty both give a fixed text, so a log line is produced without any file
            // I/O.
            if (string.IsNullOrEmpty(path)) return "chemin absent";
            var sb = new System.Text.StringBuilder();
            sb.Append("path='").Append(path).Append('\'');
            try
            {
                bool exists = File.Exists(path);
                sb.Append(" fileExists=").Append(exists);
                if (exists)
                {
                    var fi = new FileInfo(path);
                    // sizeKo uses integer division: files under 1024 bytes report 0.
                    sb.Append(" readonlyAttr=").Append((fi.Attributes & FileAttributes.ReadOnly) != 0)
                      .Append(" sizeKo=").Append(fi.Length / 1024)
                      .Append(" lastWrite=").Append(fi.LastWriteTimeUtc.ToString("O"));
                }
                string dir = Path.GetDirectoryName(path);
                sb.Append(" dir='").Append(dir).Append('\'')
                  .Append(" dirExists=").Append(Directory.Exists(dir))
                  .Append(" dirWritable=").Append(ProbeDirWritable(dir));
            }
            catch (Exception ex)
            {
                // Everything gathered before the failure is kept; only the exception type name is
                // appended.
                sb.Append(" [describe KO: ").Append(ex.GetType().Name).Append(']');
            }
            return sb.ToString();
        }

        /// <summary>Sonde l’écriture dans un répertoire (temp → delete). Retour : "true", "FALSE(exception)" en cas d’échec, "n/a" si dossier absent.</summary>
        internal static string ProbeDirWritable(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return "n/a";
            // A random file name avoids colliding with an existing file or with a concurrent probe
            // in the same folder.
            string probe = Path.Combine(dir, ".mbwrite_" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(probe, "x");
                File.Delete(probe);
                return "true";
            }
            catch (Exception ex)
            {
                // Cleanup is attempted in case writing succeeded but deletion failed; any error
                // there is swallowed so the probe result is still returned.
                try { if (File.Exists(probe)) File.Delete(probe); } catch { }
                return "FALSE(" + ex.GetType().Name + ")";
            }
        }
    }
}
