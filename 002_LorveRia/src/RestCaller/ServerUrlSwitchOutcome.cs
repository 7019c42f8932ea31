namespace LorveRia.RestCaller
{
    /// <summary>
    ///     Résultat typé d'une bascule de serveur REST (`IRestCallerService.TrySwitchToServerUrlAsync`).
    ///     <para/>
    ///     **Backlog P-04** : remplace le paramètre `bool surToutesLesErreurs` et la logique
    ///     d'erreur implicite encodée uniquement via les messages serveur ("Aucun appareil n'a été
    ///     répertorié dans «x» !", "Inscription appareil :..."). Côté appelant, la décision est
    ///     désormais faite via **cet enum** — le service REST renvoie un outcome typé, pas une
    ///     bascule d'exception qui force `restCaller.Current` dans un état incohérent.
    /// </summary>
    public enum ServerUrlSwitchOutcome
    {
        /// <summary>
        ///     Bascule réussie : le service est connecté au serveur cible, l'inscription est
        ///     validée, `restCaller.Current.Service.BaseUrl` est positionné sur la nouvelle URL.
        /// </summary>
        Applied = 0,

        /// <summary>
        ///     Le slot `IRestCallerService.SwitchToServerUrlAsync` était déjà occupé (single-writer
        ///     gate non gagné). Aucune écriture n'a eu lieu.
        /// </summary>
        Busy,

        /// <summary>
        ///     L'URL cible n'a pas pu être parsée (scheme/host/port invalides). Aucune écriture.
        /// </summary>
        InvalidUrl,

        /// <summary>
        ///     L'URL cible est identique au serveur déjà connecté — no-op.
        /// </summary>
        SameServer,

        /// <summary>
        ///     Inscription côté serveur refusée avec le message côté périphérique
        ///     ("Aucun appareil n'a été répertorié dans «x» !"). Le service n'a PAS basculé
        ///     (l'inscription échoue avant l'écriture de l'URL).
        /// </summary>
        UnknownLocalDevice,

        /// <summary>
        ///     Transport ou timeout côté serveur cible. Le service n'a PAS basculé.
        /// </summary>
        Unreachable,

        /// <summary>
        ///     Erreur HTTP non transport (5xx / status non-OK). Le service n'a PAS basculé.
        /// </summary>
        HttpError,

        /// <summary>
        ///     Réponse serveur mal formée. Le service n'a PAS basculé.
        /// </summary>
        InvalidResponse,

        /// <summary>
        ///     Défense P-04 : le `deviceUniqueId` inscrit côté serveur diffère de l'identifiant local
        ///     stocké. La bascule est **refusée** (sinon `PingAppareil(newAvecId)` actualiserait
        ///     `stats_periph` avec un mismatch silencieux).
        /// </summary>
        DeviceMismatch
    }
}
