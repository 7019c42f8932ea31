using System.Collections.Generic;

namespace LorsaRo.Constantes
{
    /// <summary>
    /// Conventions de serialisation de <c>ContextInfo.MB_TachesAffectation</c> :
    /// taches principales (CSV) puis taches secondaires (CSV), separees par <see cref="TaskTypeSep"/>.
    /// Source de verite unique — les valeurs sont dupliquees au cote serveur dans
    /// <c>ParamCookieHelper.cs</c>, <c>StoredProceduresHelper.cs</c>, <c>CallHtmlObjects.cs</c> :
    /// toute modification doit etre synchronisee aux trois endroits.
    /// </summary>
    public static class ContextAffectation
    {
        /// <summary>Separateur principal/secondaire dans <c>MB_TachesAffectation</c>.</summary>
        public const string TaskTypeSep = "$$";

        /// <summary>Separateur entre ids de taches d'une liste.</summary>
        public const string TaskListSep = ",";

        /// <summary>Joint les ids de taches avec <see cref="TaskListSep"/> (en-tete <c>x-MB-TachesAffectation</c>).</summary>
        public static string JoinTaskList(IEnumerable<int> taskIds) =>
            taskIds != null ? string.Join(TaskListSep, taskIds) : string.Empty;

        /// <summary>
        /// Construit la cle <c>MB_TachesAffectation</c> a partir des listes deja jointes.
        /// Ne depend pas du modele de stockage des ids (List, HashSet...) : le caller joint avant.
        /// </summary>
        public static string BuildTachesParam(string primaryJoined, string secondaryJoined) =>
            (primaryJoined ?? string.Empty)
            + (string.IsNullOrEmpty(secondaryJoined) ? string.Empty : TaskTypeSep + secondaryJoined);
    }
}
