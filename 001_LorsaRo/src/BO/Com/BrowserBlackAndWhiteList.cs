namespace LorsaRo.BO.Com
{
    /// <summary>
    /// Filters URLs against a blocklist, then an allowlist. A null or empty allowlist adds no
    /// restriction. The blocklist always wins over the allowlist.
    /// </summary>
    public class BrowserBlackAndWhiteList
    {
        public BrowserBlackAndWhiteList(List<string> _Whitelist, List<string> _Blacklist)
        {
            this.Whitelist = _Whitelist;
            this.Blacklist = _Blacklist;
        }

        /// <summary>
        /// Liste des entrées bloquées. Mêmes règles de correspondance que <see cref="Whitelist"/> :
        /// une URL est refusée si son domaine correspond à une entrée.
        /// </summary>
        public List<string>? Blacklist { get; set; }

        /// <summary>
        /// Liste blanche du browser. Une entrée est un <b>domaine</b>, le site lui-même compris :
        /// l'entrée <c>google.fr</c> couvre <c>google.fr</c> et tous ses sous-domaines
        /// (<c>www.</c>, <c>images.</c>…), sans couvrir <c>evilgoogle.fr</c>.
        /// <list type="bullet">
        /// <item>Forme recommandée : le domaine nu — <c>google.fr</c>. Il couvre le site seul,
        /// toutes ses déclinaisons <c>www.</c> et tous les sous-domaines présents ou à venir.</item>
        /// <item>Forme acceptée pour des saisies manuelles : protocole (<c>https://</c>),
        /// sous-domaine spécifique (<c>images.google.fr</c>), chemin (<c>/maps</c>, ignoré),
        /// et plus généralement toute la syntaxe d'URI.</item>
        /// </list>
        /// <para>Une entrée sans protocole vaut pour <c>http</c> comme pour <c>https</c>. Une entrée
        /// explicitement en <c>http://</c> autorise aussi <c>https</c> sur le même domaine, en
        /// revanche une entrée en <c>https://</c> n'autorise jamais du <c>http://</c> en clair.</para>
        /// <para>Quand l'utilisateur n'a saisi aucun protocole, l'URL tapée est préfixée du schéma
        /// auquel il a droit (<c>http</c>, ou <c>https</c> si seule une entrée en <c>https://</c> la couvre).
        /// Sitôt que l'utilisateur indique lui‑même un protocole, cette forme est respectée.</para>
        /// <para>Exemple, avec entrée <c>google.fr</c> : <c>https://www.google.fr/maps</c> et
        /// <c>http://www.google.fr/</c> sont autorisées telles quelles.</para>
        /// </summary>
        public List<string>? Whitelist { get; set; }


        /// <summary>
        /// Vérifie si l'URL est autorisée.
        ///
        /// Construit une <see cref="Uri"/> à partir de l'URL fournie (préfixée de <c>http://</c> si
        /// aucun protocole n'est saisi) et refuse les URL mal formées, les schémas interdits,
        /// les URL de la liste noire et, si la liste blanche est renseignée, celles qui n'y figurent pas.
        /// </summary>
        /// <param name="urlsent">URL à vérifier</param>
        /// <param name="oriurl">URL d'origine</param>
        /// <param name="newurl">
        /// Nouvelle URL calculée (retour utilisé par l'appelant).
        /// Vaut <paramref name="oriurl"/> si l'URL est refusée.
        /// </param>
        /// <returns>true si l'URL est autorisée, false sinon</returns>
        public bool AllowedURL(string? urlsent, string oriurl, out string newurl)
        {
            // Set up front so the out value is assigned on every path, including an early return.
            newurl = string.Empty;

            try
            {
                // garde-fou : une url nulle ou vide ne peut pas matcher
                if (string.IsNullOrEmpty(urlsent))
                {
                    // On every refusal the caller gets oriurl back, so the browser stays on its
                    // current page.
                    newurl = oriurl;
                    return false;
                }

                // valeurs internes du navigateur (page vide, contenu HTML généré sans liste blanche) : passage tel quel
                if (urlsent.Equals("about:blank", StringComparison.InvariantCultureIgnoreCase) ||
                    (urlsent.StartsWith("data:text/html;", StringComparison.InvariantCultureIgnoreCase)
                     && (Whitelist is null || Whitelist.Count == 0)))
                {
                    // These are checked before the scheme filter, which would otherwise refuse
                    // "about" and "data".
                    newurl = urlsent;
                    return true;
                }

                // L'utilisateur a-t-il fourni un protocole ?
                bool schemaFourniParUtilisateur = urlsent.Contains(Uri.SchemeDelimiter);

                // Construction de l'URL candidate :
                // - schéma absent : on ajoute http:// (évite des erreurs de parsing d'Uri)
                string urlOpenModif = urlsent;
                if (!schemaFourniParUtilisateur)
                { urlOpenModif = Uri.UriSchemeHttp + Uri.SchemeDelimiter + urlsent; }

                // Construction de l'URI normalisée pour analyse
                // Si l'URL est mal formée, on refuse pour ne pas donner une URL invalide au navigateur
                if (!Uri.TryCreate(urlOpenModif, UriKind.Absolute, out Uri? url))
                {
                    // Refused here so a string Uri cannot parse is never handed to the browser.
                    newurl = oriurl;
                    return false; // URL arbitraire mal formée
                }

                // Schémas de script, de données, de fichier local ou internes : refusés
                if (EstSchemaRefuse(url.Scheme))
                {
                    // This runs before the list checks, so no list entry can let these schemes
                    // through.
                    newurl = oriurl;
                    return false;
                }

                // on refuse si l'URL correspond à une entrée de la liste noire
                if (Blacklist is not null && Blacklist.Any(entree => CorrespondAuSite(url, entree, schemaFourniParUtilisateur)))
                {
                    // An entry present in both lists is refused here, before the allowlist is
                    // consulted.
                    newurl = oriurl;
                    return false; // liste noire
                }

                // Si liste blanche définie (Count > 0) =>
                // on autorise UNIQUEMENT les domaines qui y sont listés
                if (Whitelist is not null && Whitelist.Count > 0 && !Whitelist.Any(entree => CorrespondAuSite(url, entree, schemaFourniParUtilisateur)))
                {
                    // With an empty allowlist (Count 0) this check is skipped, and anything not
                    // blocklisted passes.
                    newurl = oriurl;
                    return false;
                }

                // Utilisateur n'a rien précisé : si le site en clair (http) n'est pas
                // autorisé mais que sa version chiffrée (https) l'est, on passe en https.
                if (!schemaFourniParUtilisateur && Whitelist is not null && Whitelist.Count > 0 && !Whitelist.Any(entree => CorrespondAuSite(url, entree, true)))
                {
                    string urlOpenHttps = Uri.UriSchemeHttps + Uri.SchemeDelimiter + urlsent;
                    if (Uri.TryCreate(urlOpenHttps, UriKind.Absolute, out Uri? urlHttps)
                        && Whitelist.Any(entree => CorrespondAuSite(urlHttps, entree, true)))
                    {
                        // This is reached only when the http form matched while the scheme was
                        // ignored but fails once the scheme is enforced.
                        urlOpenModif = urlOpenHttps;
                    }
                }

                newurl = urlOpenModif;
                return true;
            }
            catch
            {
                // Any exception is treated as a refusal.
                newurl = oriurl;
                return false; // en cas de pépin on autorise rien (par sécurité)
            }
        }

        /// <summary>
        /// Décompose une entrée de référentiel (blacklist/whitelist).
        /// Format libre :
        ///   "domaine" | "https://domaine" | "www.domaine" | "domaine/chemin"
        /// Le préfixe www. et la casse sont normalisés.
        /// </summary>
        /// <param name="entree">Entrée à décomposer (domaine, URL, variante avec www.…).</param>
        /// <param name="domaine">Domaine normalisé en sortie (host sans www.).</param>
        /// <param name="schemeExige">Schéma réclamé explicitement par l'entrée (null si absent).</param>
        /// <returns>true si l'entrée est exploitable, false sinon.</returns>
        public static bool TryDecomposerEntree(string? entree, out string domaine, out string? schemeExige)
        {
            // domaine is only meaningful when the method returns true.
            domaine = null!; // Init
            schemeExige = null; // Init

            if (string.IsNullOrWhiteSpace(entree))
            {
                return false;
            }

            string reste = entree.Trim();

            // Schéma explicite éventuel (https://...) — sinon aucune exigence de schéma
            int indexSchema = reste.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal);
            // A delimiter at index 0 means there is no scheme name, so no scheme is required.
            if (indexSchema > 0)
            {
                schemeExige = reste.Substring(0, indexSchema).ToLowerInvariant();
                reste = reste.Substring(indexSchema + Uri.SchemeDelimiter.Length);
            }

            // Coupure de l'éventuel chemin (on ne garde que le domaine)
            int indexSlash = reste.IndexOfAny(new char[] { '/', '?', '#' });
            if (indexSlash >= 0)
            {
                reste = reste.Substring(0, indexSlash);
            }

            // Eventuel userinfo (partie située avant le @)
            int indexArobase = reste.LastIndexOf('@');
            // LastIndexOf keeps only what follows the final "@", even when the userinfo itself
            // contains one.
            if (indexArobase >= 0)
            {
                reste = reste.Substring(indexArobase + 1);
            }

            // Coupure de l'éventuel port (jamais transmis à Uri.Host)
            int indexPort = reste.IndexOf(':');
            if (indexPort >= 0)
            {
                reste = reste.Substring(0, indexPort);
            }

            // Le point final est la forme absolue du DNS, il ne fait pas partie du domaine
            string hote = reste.Trim().TrimEnd('.').ToLowerInvariant();

            if (hote.Length == 0)
            {
                return false;
            }

            // Normalisation : on retire le préfixe www. pour stocker un domaine nu
            if (hote.StartsWith("www.", StringComparison.Ordinal))
            {
                hote = hote.Substring(4);
            }

            if (hote.Length == 0)
            {
                return false;
            }

            domaine = hote;
            return true;
        }

        /// <summary>
        /// Détermine si une URL correspond à une entrée de référentiel (fonctionnement domaine+sous-domaines).
        /// </summary>
        /// <param name="url">URL analysée (format Uri normalisé).</param>
        /// <param name="entree">Entrée de la liste (domaine, URL…).</param>
        /// <param name="schemaFourniParUtilisateur">True si l'utilisateur a saisi un schéma.</param>
        /// <returns>true si le domaine de l'URL correspond au domaine de l'entrée (ou à un de ses sous-domaines).</returns>
        internal static bool CorrespondAuSite(Uri? url, string entree, bool schemaFourniParUtilisateur)
        {
            // A null Uri never matches, so it counts as neither blocked nor allowed.
            if (url == null)
            {
                return false;
            }

            if (!TryDecomposerEntree(entree, out string domaine, out string? schemeExige))
            {
                return false; // entrée inexploitable
            }

            // On compare le protocole uniquement si l'utilisateur a saisi un schéma.
            // Si l'utilisateur n'a pas fourni de schéma, un schéma
            // https sur l'entrée autorise alors aussi l'URL équivalente en http.
            if (schemaFourniParUtilisateur && !ProtocoleCompatible(url.Scheme, schemeExige))
            {
                // When the user gave no scheme, the protocol is ignored and only the domain
                // decides.
                return false;
            }

            // Host normalisé
            string hoteUrl = (url.Host ?? string.Empty).TrimEnd('.').ToLowerInvariant();

            // URIs without a host, such as "mailto:", never match any entry.
            if (hoteUrl.Length == 0)
            {
                return false;
            }

            // Comparaison domaine + sous-domaines :
            //   hôte == domaine  OU  hôte se termine par ".domaine"
            return hoteUrl.Equals(domaine, StringComparison.Ordinal)
                || hoteUrl.EndsWith("." + domaine, StringComparison.Ordinal);
        }

        /// <summary>
        /// Teste un hôte nu contre un référentiel, sans exigence de protocole
        /// (l'hôte est évalué comme s'il était ouvert en http).
        /// </summary>
        /// <param name="hote">Hôte à tester (domaine nu).</param>
        /// <param name="entrees">Entrées du référentiel (domaine, URL…).</param>
        public static bool HoteCouvertPar(string? hote, IEnumerable<string>? entrees)
        {
            // A null list means the host is not covered.
            if (entrees == null || !TryFabriquerUriDHote(hote, out Uri? uri))
            {
                return false;
            }
            return entrees.Any(entree => CorrespondAuSite(uri, entree, false));
        }

        /// <summary>Simple variante de <see cref="HoteCouvertPar(string?, IEnumerable{string}?)"/> pour une seule entrée.</summary>
        public static bool HoteCouvertPar(string? hote, string? entree)
        {
            return TryFabriquerUriDHote(hote, out Uri? uri) && CorrespondAuSite(uri, entree, false);
        }

        /// <summary>Fabrique l'Uri "http://hôte" d'un hôte nu.</summary>
        private static bool TryFabriquerUriDHote(string? hote, out Uri? uri)
        {
            uri = null;
            // A blank host gives false with uri left null; no Uri is attempted.
            return string.IsNullOrWhiteSpace(hote)
                ? false
                : Uri.TryCreate(Uri.UriSchemeHttp + Uri.SchemeDelimiter + hote.Trim(), UriKind.Absolute, out uri);
        }


        /// <summary>
        /// Schémas refusés : scripts, données, fichiers locaux et pages internes.
        /// Un schéma vide est refusé.
        /// </summary>
        /// <param name="scheme">schéma de l'URL</param>
        /// <returns>true si le schéma est refusé</returns>
        private static bool EstSchemaRefuse(string scheme)
        {
            // Uri.TryCreate does not yield an empty scheme for an absolute Uri; this guards other
            // callers.
            if(string.IsNullOrEmpty(scheme))
            {  return true;  }

            // Uri.Scheme is always lowercase, so ordinal equality is enough here.
            return scheme.Equals("javascript", StringComparison.Ordinal)
                || scheme.Equals("vbscript", StringComparison.Ordinal)
                || scheme.Equals("data", StringComparison.Ordinal)
                || scheme.Equals("file", StringComparison.Ordinal)
                || scheme.Equals("about", StringComparison.Ordinal);
        }

        /// <summary>
        /// L'entrée liste blanche/noire peut spécifier un protocole (facultatif) :
        /// <list type="bullet">
        ///   <item>si absent : tout protocole est compatible</item>
        ///   <item>si présent : il doit correspondre, une entrée http autorisant aussi https</item>
        /// </list>
        /// </summary>
        /// <param name="schemeUrl">scheme de l'URL</param>
        /// <param name="schemeEntree">scheme de l'entrée blacklist/whitelist</param>
        /// <returns>true si compatible, false sinon</returns>
        private static bool ProtocoleCompatible(string? schemeUrl, string? schemeEntree)
        {
            // An entry without a scheme is compatible with any URL scheme.
            if (string.IsNullOrEmpty(schemeEntree))
            { return true; }

            // The entry scheme is already lowercased by TryDecomposerEntree, so only the URL side
            // needs it.
            schemeUrl = (schemeUrl ?? string.Empty).ToLowerInvariant();

            if (schemeUrl.Equals(schemeEntree, StringComparison.Ordinal))
            {
                return true;
            }

            // une entrée http autorise aussi https
            if (schemeEntree == "http" && schemeUrl == "https")
            {
                // This is one-way: an https entry never accepts http.
                return true;
            }

            // toutes les autres comparaisons sont refusées
            return false;
        }

    }
}
