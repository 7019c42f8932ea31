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
        Full = 4,

        /// <summary>Même valeur que <see cref="Denied"/>.</summary>
        Deny = Denied,

        /// <summary>Accès privé : contrôle autorisé, mot de passe propre au poste.</summary>
        Private = 5,

        /// <summary>Invité : relais arrêté.</summary>
        Guest = 6,

        /// <summary>Session sans fenêtre de confirmation.</summary>
        SessionSF = 7,

        /// <summary>Session standard, acceptée sur le poste.</summary>
        Standard = 8,

        /// <summary>Assistance technicien, observation.</summary>
        TechnicianSupport = 9,

        /// <summary>Assistance avec prise de contrôle (service d'accessibilité requis).</summary>
        SupportActive = 10
    }
}
