namespace SyleTia.Classes.Platform.Web
{
    /// <summary>
    /// Issue de la configuration du proxy du navigateur intégré (<see cref="EmbeddedBrowserProxy"/>).
    /// </summary>
    public enum EmbeddedBrowserProxyOutcome
    {
        /// <summary>Pas de configurateur sur cette plateforme : le navigateur suit le proxy du système.</summary>
        NotApplicable,

        /// <summary>Le configurateur a appliqué le proxy demandé.</summary>
        Applied,

        /// <summary>Le configurateur a échoué, n'a pas répondu à temps ou a levé une exception.</summary>
        Failed
    }
}
