using SyleTia.Classes.Services;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Façade path helpers exposant les opérations courantes sur les chemins, délèguent à
    /// <see cref="DataPathProviderManager"/>.
    /// </summary>
    public static class PlatformPaths
    {
        /// <summary>
        /// Every call goes through whichever provider is current at that moment; nothing is cached
        /// here.
        /// </summary>
        public static string GetRootDataFolder() => DataPathProviderManager.Current.GetRootDataFolder();

        public static string EnsureSubDirectory(string subFolder)
            => DataPathProviderManager.Current.EnsureSubDirectory(subFolder);
    }
}
