using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorveRia.Security
{
    /// <summary>
    ///     Contrat de l'affectation/inscription en cours de l'utilisateur (guichet, site opérationnel,
    ///     tâches primaires et secondaires). Implémenté par <c>AffectationContext</c> côté
    ///     <c>LorveRia.Security</c>.
    ///     <para/>
    ///     Alimente l'en-tête GUI <c>[Thèmes cliniques]</c> et la synthèse GUI #3 depuis un seul bloc.
    ///     <para/>
    ///     Les propriétés <see cref="PrimaryTaskIds"/> / <see cref="PrimaryTaskCodes"/> /
    ///     <see cref="SecondaryTaskIds"/> / <see cref="SecondaryTaskCodes"/> remplacent les anciennes
    ///     listes mutables <c>IDsTachePrincipale</c> / <c>CodeTachePrincipale</c> /
    ///     <c>IDsTacheSecondaire</c> / <c>CodeTacheSecondaire</c> du legacy : elles sont désormais
    ///     <c>IReadOnlyList{int}</c> / <c>IReadOnlyList{string}</c> et ne sont modifiables qu'au travers
    ///     de <see cref="ChooseAffectationAsync(int, IEnumerable{int}, IEnumerable{int})"/> /
    ///     <see cref="CloseAsync"/>.
    /// </summary>
    public interface IAffectationContext
    {
        /// <summary>Indique si une affectation (inscription avec guichet/site) est active actuellement.</summary>
        bool HasActiveAffectation { get; }

        /// <summary>Identifiant de l'affectation <c>T_AFFECTATION</c> courante (-1 si inactive).</summary>
        int IDAffectation { get; }

        /// <summary>Identifiant du guichet affecté à cet agent (-1 si inactif).</summary>
        int IDGuichet { get; }

        /// <summary>Libellé du guichet courant (chaîne vide si inactif).</summary>
        string LibGuichet { get; }

        /// <summary>Identifiant du site opérationnel courant (-1 si inactif).</summary>
        int IDSiteOperationnel { get; }

        /// <summary>Libellé du site opérationnel courant (chaîne vide si inactif).</summary>
        string LibSiteOperationnel { get; }

        /// <summary>Identifiant d'inscription actif (dérivé de <c>FCompte</c>, null si inactif).</summary>
        int? CurrentIDInscription { get; }

        /// <summary>Identifiants des tâches primaires actuellement assignées à cet agent (lecture seule).</summary>
        IReadOnlyList<int> PrimaryTaskIds { get; }

        /// <summary>Codes des tâches primaires actuellement assignées (parallèles à <see cref="PrimaryTaskIds"/>, union dédupliquée stable).</summary>
        IReadOnlyList<string> PrimaryTaskCodes { get; }

        /// <summary>Identifiants des tâches secondaires actuellement assignées (lecture seule).</summary>
        IReadOnlyList<int> SecondaryTaskIds { get; }

        /// <summary>Codes des tâches secondaires actuellement assignées (parallèles à <see cref="SecondaryTaskIds"/>, union dédupliquée stable).</summary>
        IReadOnlyList<string> SecondaryTaskCodes { get; }

        /// <summary>
        ///     Crée une nouvelle affectation / inscription côté serveur via l'appel REST
        ///     <c>ChooseAffectation</c>, puis met en cache le résultat (ids + codes).
        /// </summary>
        /// <param name="idGuichet">Guichet sélectionné pour l'affectation.</param>
        /// <param name="primaryTaskIds">Identifiants des tâches primaires choisies (pas de valeur nulle).</param>
        /// <param name="secondaryTaskIds">Identifiants des tâches secondaires choisies (pas de valeur nulle).</param>
        Task ChooseAffectationAsync(int idGuichet, IEnumerable<int> primaryTaskIds, IEnumerable<int> secondaryTaskIds);

        /// <summary>
        ///     Ferme l'affectation courante côté serveur via l'appel REST
        ///     <c>CloseAffectation</c> et réinitialise immédiatement le cache local (guichets,
        ///     tâches, site, identifiant d'affectation).
        /// </summary>
        Task CloseAsync();
    }
}
