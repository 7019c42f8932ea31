namespace LorsaRo.Enums.RustDesk
{
    /// <summary>Mode d'installation du client RustDesk sur le poste du compte.</summary>
    public enum InstallMode
    {
        /// <summary>Service système.</summary>
        Service = 0,
        /// <summary>Version portable.</summary>
        Portable = 1
    }
}
