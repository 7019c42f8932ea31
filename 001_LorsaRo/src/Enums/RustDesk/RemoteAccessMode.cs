namespace LorsaRo.Enums.RustDesk
{
    /// <summary>
    /// Autorisation du relais de contrôle à distance associé à un compte.
    /// Portée par la colonne tCompte.RemoteAccessMode.
    /// La valeur par défaut est NotInstalled.
    /// </summary>
    public enum RemoteAccessMode
    {
        /// <summary>Relais non installé sur ce compte (état initial).</summary>
        NotInstalled = 0,

        /// <summary>Refus explicite.</summary>
        Denied = 1,

        /// <summary>Relais installé mais désactivé.</summary>
        Disabled = 2,

        /// <summary>Observation seule.</summary>
        ReadOnly = 3,

        /// <summary>Accès complet autorisé.</summary>
        Full = 4
    }
}
