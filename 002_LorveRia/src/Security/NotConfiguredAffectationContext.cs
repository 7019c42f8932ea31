/*
 * Null-object version of IAffectationContext, exposed through a single shared Instance. Every
 * property reports that no affectation is active: ids are 0, labels are empty, the current
 * inscription is null and all four task lists are empty. Any property can be read without an
 * exception. The two actions that would open or close an affectation throw
 * NotImplementedException, so code holding this instance must not call them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LorveRia.Security
{

    /// <summary>Implémentation par défaut : aucune affectation active ; le choix et la clôture d'affectation ne sont pas câblés.</summary>
    public sealed class NotConfiguredAffectationContext : IAffectationContext
    {
        /// <summary>
        /// The private constructor leaves the static Instance as the only object of this type.
        /// </summary>
        private NotConfiguredAffectationContext() {}

        public static readonly NotConfiguredAffectationContext Instance = new NotConfiguredAffectationContext();

        public bool HasActiveAffectation { get { return false; } }
        public int IDAffectation { get { return 0; } }
        public int IDGuichet { get { return 0; } }
        public string LibGuichet { get { return string.Empty; } }
        public int IDSiteOperationnel { get { return 0; } }
        public string LibSiteOperationnel { get { return string.Empty; } }
        /// <summary>
        /// This returns null rather than 0, so callers can tell "no inscription" apart from an id.
        /// </summary>
        public int? CurrentIDInscription { get { return null; } }

        /// <summary>
        /// These empty arrays are shared by every list property, so each read returns the same
        /// empty instance and allocates nothing.
        /// </summary>
        private static readonly IReadOnlyList<int> EmptyInts = new int[0];
        private static readonly IReadOnlyList<string> EmptyStrings = new string[0];

        public IReadOnlyList<int> PrimaryTaskIds { get { return EmptyInts; } }
        public IReadOnlyList<string> PrimaryTaskCodes { get { return EmptyStrings; } }
        public IReadOnlyList<int> SecondaryTaskIds { get { return EmptyInts; } }
        public IReadOnlyList<string> SecondaryTaskCodes { get { return EmptyStrings; } }

        public Task ChooseAffectationAsync(int idGuichet, IEnumerable<int> primaryTaskIds, IEnumerable<int> secondaryTaskIds)
        {
            // Both actions throw directly instead of returning a faulted Task, so the exception
            // appears at the call itself, before any await.
            throw new System.NotImplementedException(
                "IAffectationContext n'est pas câblé. Implémenter AlriTorWebNext.Web.Security.AffectationContext et l'enregistrer en DI lors du portage de la première page Interface Agent (controls/ui_agent/ctrl_InterfaceAgent.ascx ou équivalent).");
        }

        public Task CloseAsync()
        {
            throw new System.NotImplementedException(
                "IAffectationContext n'est pas câblé. Voir IAffectationContext.ChooseAffectationAsync pour le détail.");
        }
    }
}
