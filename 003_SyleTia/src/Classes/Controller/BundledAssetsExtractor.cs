using System;
using System.IO;
using Avalonia.Platform;
using LorveRia;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Controller;

/// <summary>
/// Android : les fichiers de l'application sont attendus dans le dossier de données
/// (<see cref="WPFCommon.App_Current_Directory"/>). Au premier démarrage d'une version, les
/// ressources embarquées sous avares://SyleTia/Assets/ y sont copiées.
/// </summary>
public static class BundledAssetsExtractor
{
    private static readonly Uri AssetsRoot = new Uri("avares://SyleTia/Assets/");
    private const string VersionMarker = ".assets-version";

    public static void ExtractIfNeeded()
    {
        string target = Path.Combine(WPFCommon.App_Current_Directory, "Assets");
        string marker = Path.Combine(target, VersionMarker);
        string version = AssemblyInfoHelper.GetAppVersion ?? string.Empty;
        // The stored version must match exactly; any other value, including an older version,
        // triggers a full re-copy.
        if (File.Exists(marker) && File.ReadAllText(marker) == version)
            return;

        int copied = 0;
        foreach (Uri asset in AssetLoader.GetAssets(AssetsRoot, null))
        {
            // The path is relative to Assets/ and unescaped, so names with spaces get their real
            // name.
            string relative = Uri.UnescapeDataString(asset.AbsolutePath.Substring(AssetsRoot.AbsolutePath.Length));
            string destination = Path.Combine(target, relative.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
            using Stream input = AssetLoader.Open(asset);
            using FileStream output = File.Create(destination);
            input.CopyTo(output);
            copied++;
        }
        // Also needed when no asset was copied, so the marker can still be written.
        Directory.CreateDirectory(target);
        // Written last: if copying stops midway, no marker exists and the next start copies
        // everything again.
        File.WriteAllText(marker, version);
        PlayerErrorHelper.WriteLogInfo($"BundledAssetsExtractor : {copied} ressource(s) copiée(s) vers {target} (version {version})");
    }
}
