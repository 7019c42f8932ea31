using System;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Updater
{
    /// <summary>
    /// Accesseur d'exécution du versionCode NATIF (binaire wrapper Android) pour les
    /// acteurs d'update du CÔTÉ COMMUN.
    /// </summary>
    /// <remarks>
    /// Le code partagé ne peut pas lire PackageManager directement : le process
    /// Android pose un hook au démarrage, et cet accesseur se contente de renvoyer
    /// la valeur brute sans imposer de format.
    /// </remarks>
    public static class NativeVersionCodeProvider
    {
        /// <summary>
        /// Static: the failure is logged once per process, however often the hook throws.
        /// </summary>
        private static bool _hookEnErreur;

        /// <summary>
        /// Hook posé par le process Android au démarrage. Renvoie le versionCode natif
        /// du binaire en cours, ou <c>null</c> s'il est indisponible.
        /// </summary>
        public static Func<long?>? VersionCodeHook { get; set; }

        /// <summary>
        /// Essaie de lire le versionCode natif. <c>false</c> signifie « indisponible »
        /// (hook non posé, valeur nulle ou ≤ 0, hook en erreur) — JAMAIS « version 0 » :
        /// l'appelant doit se mettre en mode dégradé plutôt qu'inventer une valeur.
        /// </summary>
        public static bool TryGetVersionCode(out long versionCode)
        {
            // Set before any return, so callers can rely on 0 on every failure path.
            versionCode = 0;

            // The hook is copied to a local so a concurrent reassignment can't null it between the
            // check and the call.
            var hook = VersionCodeHook;
            if (hook == null)
                return false;

            try
            {
                var code = hook();
                // Zero and negative values count as unavailable, so callers never have to handle
                // version 0.
                if (code == null || code.Value <= 0)
                    return false;

                versionCode = code.Value;
                return true;
            }
            catch (Exception ex)
            {
                if (!_hookEnErreur)
                {
                    _hookEnErreur = true;
                    PlayerErrorHelper.WriteLogError(
                        "[NativeVersionCodeProvider] le hook de plateforme a levé — "
                        + "versionCode natif indisponible.", ex);
                }

                return false;
            }
        }
    }
}
