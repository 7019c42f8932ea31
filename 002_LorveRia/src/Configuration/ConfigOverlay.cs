using System.Configuration;
using System.IO;

namespace LorveRia.Configuration
{
    /// <summary>
    /// Overlay d'environnement pour les fichiers de configuration : le nom de l'overlay est lu dans la variable
    /// d'environnement BRATAVEX_OVERLAY et inséré avant l'extension du fichier (ex: DAL.config -> DAL.staging.config).
    /// </summary>
    public static class ConfigOverlay
    {
        /// <summary>Variable d'environnement consommée.</summary>
        public const string EnvVarName = "BRATAVEX_OVERLAY";

        /// <summary>Overlay courant (ex: staging) ou null si inactif.</summary>
        public static string Current => System.Environment.GetEnvironmentVariable(EnvVarName);

        /// <summary>Vrai si BRATAVEX_OVERLAY est positionné (et non vide).</summary>
        public static bool IsActive => !string.IsNullOrWhiteSpace(Current);

        /// <summary>
        /// Infixe l'extension d'un nom de fichier par "." + overlay (avant la dernière extension):
        ///   Infix("DAL.config")        -> "DAL.staging.config"
        ///   Infix("log4net.config")    -> "log4net.staging.config"
        ///   Infix("Invoice.exe.config")-> "Invoice.exe.staging.config"
        ///   </summary>
        public static string Infix(string fileName, string overlay = null)
        {
            // An explicit overlay wins over the environment variable.
            overlay = overlay ?? Current;
            if (string.IsNullOrWhiteSpace(overlay) || string.IsNullOrEmpty(fileName)) return fileName;
            int i = fileName.LastIndexOf('.');
            // Only the last extension is infixed: "Invoice.exe.config" becomes
            // "Invoice.exe.staging.config". A name with no dot simply gets ".overlay" appended.
            if (i >= 0) return fileName.Substring(0, i) + "." + overlay + fileName.Substring(i);
            return fileName + "." + overlay;
        }

        /// <summary>
        /// Résolution DISQUE : si la forme overlaid existe dans dir, la retenir; sinon fallback base.
        /// usedFallback = overlay actif ET la forme overlaid n'existe pas.
        /// </summary>
        public static string ResolvePath(string dir, string fileName, out bool usedFallback)
        {
            usedFallback = false;
            var overlay = Current;
            if (string.IsNullOrWhiteSpace(overlay)) return Path.Combine(dir, fileName); // inactif: fichier de base
            var overlaidName = Infix(fileName, overlay);
            var overlaidPath = Path.Combine(dir, overlaidName);
            // Falls back to the base file when the overlaid file is missing; usedFallback lets the
            // caller report this.
            if (File.Exists(overlaidPath)) return overlaidPath;
            usedFallback = true;
            return Path.Combine(dir, fileName);
        }

        /// <summary>Idem sans signal (path overlaid ou base selon l'existence).</summary>
        public static string ResolvePath(string dir, string fileName)
        {
            return ResolvePath(dir, fileName, out _);
        }

        /// <summary>
        /// Résolution STRICTE (overlay actif) : retourne le path overlaid MÊME s'il n'existe pas (no fallback).
        /// </summary>
        public static string ResolvePathStrict(string dir, string fileName)
        {
            var overlay = Current;
            if (string.IsNullOrWhiteSpace(overlay)) return Path.Combine(dir, fileName);
            return Path.Combine(dir, Infix(fileName, overlay));
        }
    }
}
