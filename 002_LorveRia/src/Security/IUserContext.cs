namespace LorveRia.Security
{
    /// <summary>
    /// Contrat de l'identité et des informations de session de l'utilisateur courant. Implémenté par
    /// <c>LorveRia.Security.CurrentUserContext</c> (alimenté par <c>Utilisateur.Current</c>).
    /// </summary>
    public interface IUserContext
    {
        /// <summary>Indique si l'utilisateur est authentifié (<c>IdentificationDesktop.CurrentIdentif</c> initialisé).</summary>
        bool IsAuthenticated { get; }

        /// <summary>Identifiant de l'agent courant (<c>FCompte</c>).</summary>
        int IDAgent { get; }

        /// <summary>Identifiant <c>T_COMPTE.IDAGENT</c> de l'agent (constante signée ; <c>-1</c> si non renseigné).</summary>
        int IDFCompte { get; }

        /// <summary>Identifiant du site (<c>FSite</c>).</summary>
        int IDFSite { get; }

        /// <summary>Droit numérique de l'utilisateur (<c>Identif.Droit</c>).</summary>
        int Droit { get; }

        /// <summary>Code d'identification de l'agent.</summary>
        string Identifiant { get; }

        /// <summary>Code langue.</summary>
        string Lng { get; }

        /// <summary>Chaîne de connexion à la base.</summary>
        string ConnectionString { get; }

        /// <summary>Indique si l'utilisateur a le droit administrateur (<c>Droit</c> &gt;= <c>DroitAdmin</c>).</summary>
        bool IsAdmin { get; }

        /// <summary>Indique si l'utilisateur a le droit chef de centre (<c>Droit</c> &gt;= <c>DroitChefCentre</c>).</summary>
        bool IsChefDeCentre { get; }

        /// <summary>Indique si l'utilisateur a le droit agent (<c>Droit</c> &gt;= <c>DroitAgent</c>).</summary>
        bool IsAgent { get; }

        /// <summary>Indique si l'utilisateur a le droit super-user (<c>Droit</c> &gt;= <c>DroitSuperUser</c>).</summary>
        bool IsSuperUser { get; }

        /// <summary>Indique si l'utilisateur peut accéder au multi-média (<c>Droit</c> &gt;= <c>MultiMedia</c>).</summary>
        bool CanGoToMultiMedia { get; }
    }
}
