namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Emplacements des données du player propres au système (dossier racine, sous-dossiers, logs).
    /// </summary>
    public interface IDataPathProvider
    {
        /// <summary>Dossier racine des données de l'application sur ce système.</summary>
        string GetRootDataFolder();

        /// <summary>
        /// Crée au besoin <paramref name="subFolder"/> sous la racine et rend son chemin ;
        /// chaîne vide en cas d'échec.
        /// </summary>
        string EnsureSubDirectory(string subFolder);

        /// <summary>Dossier où log4net écrit, à partir du dossier proposé par l'application.</summary>
        string GetLogFolderRoot(string defaultRoot);
    }
}
