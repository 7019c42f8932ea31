namespace LorsaRo.Constantes
{
	/// <summary>
	/// Description résumée de TicketURLCst.
	/// </summary>
	public class TicketURLCst
	{
		/// <summary>
		/// Format de date court
		/// </summary>
		public const string DTShortFormat = "yyMMddHH";
		/// <summary>
		/// Durée de transmission d'un QS, en minute,
		/// </summary>
		public const int MinuteTimeValidity = 720;
		/// <summary>
		/// format d'URL de page pour produire l'URL SHP
		/// </summary>
		public const string Prfix4SHPPage = "~/shp.aspx?{0}";
		/// <summary>
		/// Format d'URL de l'URL reset password. Cette URL doit permettre
		/// de basculer vers une page de réinitialisation de mot de passe.
		/// </summary>
		public const string ResetPasswordVisiteurFormat = "rstpwd={3}&cid={4}&lng={5}&tv={6}&tiac=1";
		/// <summary>
		/// Format de l'URL reset agent password. Cette URL doit permettre
		/// de basculer vers une page de réinitialisation de mot de passe.
		/// </summary>
		public const string ResetPasswordAgentFormat = "ragpw={3}&cid={4}&lng={5}&tv={6}&tiac=1";
		/// <summary>
		/// Format d'URL de l'URL pour inscription au ce site.
		/// Cette URL doit permettre de basculer vers la page web ticket
		/// dun site pour y remplir un bulletin.
		/// </summary>
		public const string WebTicketPage = "regsi={1}&cid={0}&tiac=1";
		/// <summary>
		/// Format d'URL d'annulation d'un rendez-vous
		/// </summary>
		public const string CancelRDVFormat = "crdv={3}&cid={4}&lng={5}&tiac=1";
		/// <summary>
		/// Format d'URl de confirmation du rendez-vous
		/// </summary>
		public const string ConfirmRDVFormat = "ccfr={3}&cid={4}&lng={5}&tiac=1";
		/// <summary>
		/// QS ticket virtuel
		/// </summary>
		public const string VirtualTicketFormat = "cid={0}&sid={1}";
		/// <summary>
		/// Query-string format for the live-ticket page; the placeholders start at {3}, so a caller
		/// passes three leading arguments that the format ignores and then the ticket, account,
		/// site, task and language values. ltrdr=1 carries the QSLiveticketRedirection key.
		/// </summary>
		public const string LiveTicketFormat = "iid={3}&cid={4}&sid={5}&tid={6}&lng={7}&ltrdr=1";
		/// <summary>
		/// Same argument layout as LiveTicketFormat; only the trailing srv=1 (QSSurvey) flag
		/// differs, so both must keep their placeholder numbering in step.
		/// </summary>
		public const string SurveyTicketFormat = "iid={3}&cid={4}&sid={5}&tid={6}&lng={7}&srv=1";
		/// <summary>
		/// Query-string key for the ticket identifier; it must match the "iid=" prefix used in
		/// LiveTicketFormat and SurveyTicketFormat, or parsing will miss the value.
		/// </summary>
		public const string TicketID = "iid";
		/// <summary>
		/// ID du Compte
		/// </summary>
		public const string CompteID = "cid";
		/// <summary>
		/// ID du Site
		/// </summary>
		public const string SiteID = "sid";
		/// <summary>
		/// temps de validité du ticket en minute. A partir du moment de l'heure de génération
		/// (si pas de TiID ...)
		/// </summary>
		public const string TimeValidity = "tv";
		/// <summary>
		/// Commande permettnat d'inscrire un visiteur au site spédicfié en QS
		/// </summary>
		public const string SiteTicketRegistration = "regsi";
		/// <summary>
		/// Précise la tâche concernée
		/// </summary>
		public const string TaskID = "tid";
		/// <summary>
		/// Langue d'affichage des m essages du ticket
		/// </summary>
		public const string LngID = "lng";
		/// <summary>
		/// Commande d'annulation du rendez-vous
		/// </summary>
		public const string CmdCancelRDV = "crdv";
		/// <summary>
		/// commande de confirmation de présence
		/// </summary>
		public const string CmdConfirmRDV = "ccfr";
		/// <summary>
		/// Remise à zéro d'un mot pathe visiteur pour le compte concerné
		/// </summary>
		public const string CmdResetPassword = "rstpwd";
		/// <summary>
		/// Remise à zéro d'un mot pathe agent pour le compte concerné
		/// </summary>
		public const string CmdResetAgentPassword = "ragpw";
		/// <summary>
		/// Taille fixe pour tout générateur crypto
		/// </summary>
		public const int cstbcRedirTokensize = 5;
	}
	/// <summary>
	/// Description résumée de WebConst.
	/// </summary>
	public class Web_Const
	{
		/// <summary>
		/// Formatage d'URL compatible WebAPI
		/// </summary>
		public const string UrlPrefix = "api";
		/// <summary>
		/// App-relative form of UrlPrefix; the leading "~" needs resolving by ASP.NET before use in
		/// a client-side URL.
		/// </summary>
		public const string UrlPrefixRelative = "~/api";
		/// <summary>
		/// Format compatible BBA Mais acces sans cookie
		/// </summary>
		public const string UrlAPIWithSession = "apis";
		/// <summary>
		/// Route segment for API endpoints without session state; it must stay equal to the tail of
		/// UrlNoSessionDisabledPrefixRelative.
		/// </summary>
		public const string UrlAPIWithOUTSession = "apinos";
		/// <summary>
		/// formatage de chemin les points d'entrée API WebApi avec usage de cookie
		/// ASP.NET (Asynchronous), Connection dedicate (STREAM DB) pour temps de traitement
		/// très longs par exemple
		/// </summary>
		public const string UrlSessionEnabledPrefixRelative = "~/apis";
		/// <summary>
		/// Chemin relatif pour les points d'entré API WebApi SANS préservation de la session
		/// ASP.NET (Asynchronous), Connection dedicate (NOSESSION DB)pour temps de traitement
		/// très longs par exemple
		/// </summary>
		public const string UrlNoSessionDisabledPrefixRelative = "~/apinos";
		/// <summary>
		/// Clé de documentation pour trace d'informations du contact adminisé dans le cas
		/// d'une erreur grave sous application web
		/// </summary>
		public const string Cst_str_VosContacts = "*-Info contact : ";
		/// <summary>
		/// Séparateur adresse source lors du traitement 404 en blocage grave
		/// </summary>
		public const string Cst_str_SrcUrlSep = "\r\nSRC URL : ";

		//Dossier de stockage
		/// <summary>
		/// Dossier de stockage des fichiers images cote serveur pour les images publiques.
		/// </summary>
		public const string PublicImageFolderName = "PublicImages";
		/// <summary>
		/// Dossier de stockage des fichiers FLEX en cote serveur pour les images et vidéos publiques
		/// </summary>
		public const string PublicFlashFolderName = "PublicFlash";
        /// <summary>
        /// Dossier de stockage des fichiers flex exportés
        /// </summary>
        public const string LayoutExportFolderName = "LayoutExport";
		/// <summary>
		/// Dossier de stockage des fichiers images de fond d'écran en cote serveur pour les images publiques.
		/// </summary>
		public const string LayoutBackGroundImagesFolder = "BackgroundImages";
		/// <summary>
		/// Dossier de stockage des datas liées à la configuration de l'application -logs journaliers notamment-
		/// </summary>
		public const string DefaultConfigFolderName = "ConfigData";
		/// <summary>
		/// Dossier de stockage datas temporaires
		/// </summary>
		public const string DefaultTempFolderName = "Temp";
		/// <summary>
		/// Dossier de stockage des fichiers extraits pour les traitements externes aux flux web
		/// </summary>
		public const string DefaultDataHorsWebFolderName = "MB-IZ-Data";
		/// <summary>
		/// Dossier de stockage de view state
		/// </summary>
		public const string VSStorageFolder = "PersistedViewState";
		//Informations de tracage
		public const string FieldAuteur = "Auteur";
		/// <summary>
		/// Date de creation des données en base de données
		/// </summary>
		public const string FieldDtCreation = "Date_Creation";
		/// <summary>
		/// Date de modification des données en base de données
		/// </summary>
		public const string FieldDtModif = "Date_Modification";
		/// <summary>
		/// Cookie Book d'activté
		/// </summary>
		public const string CKACTIVITE = "CKACTIVITE";
		/// <summary>
		/// Cookie de rendez-vous disponibles
		/// </summary>
		public const string CKRDVDISPO = "CKRDVDISPO";
		/// <summary>
		/// Cookie ouverture-fermeture
		/// </summary>
		public const string CKHOUV = "CKHOUV";
		//File management constants
		/// <summary>
		/// Extension des fichiers vidéo de type MP4
		/// </summary>
        public const string Bratavex_VideoFormat = ".mp4";
		/// <summary>
		/// extension des fichiers XML
		/// </summary>
		public const string LayoutMBExt = ".selnonor";
		/// <summary>
		/// Page de lecture AlriTor en IZ
		/// </summary>
		public const string UI_DisplayPage = "Public.aspx";
		
		/// <summary>
		/// Page extension used to build or match .aspx page names such as UI_DisplayPage.
		/// </summary>
		public const string ASPX_Ext = ".aspx";

		/// <summary>
		/// Clé de l'identifiant du compte public en cours de consultation pour garder l'état de la langue cotée serveur 
		/// pour un compte donné et permttre la translation correspondant à la culture courante du compte
		/// </summary>
		public const string SessionLangPublic = "LNG_public";
		/// <summary>
		/// Nom du paramètre de requête pour identifier la langue en cours sous bratavex UI.
		/// </summary>
		public const string Request_LNG_KeyName = "LNG";

		/// <summary>
		/// Construction du code de culture par défaut
		/// </summary>
		public const string DefaultCultureCode = "FR";

		/// <summary>
		/// Clé de le variable de session contenant le contexte
		/// </summary>
        public const string SessionCtxName = "SELNONORContext";

		/// <summary>
		/// Nom de l'application AD (mais aussi PC)
		/// </summary>
		public const string AppNameAD = "AlriTor";
		/// <summary>
		/// Manière dont le kiosque s'appelle commercialement (barre de titre)
		/// </summary>
		public const string AppNameQM = "BrataVex";

		/// <summary>
		/// nom sous lequel le fichier de configuration peut être renomé pour des besoins spécifiques.
		/// Il doit obligatoirement exister un élément "attribute" avec pour attribut name la valeur 
		/// suivante : "NomDuFichierDeConfiguration" pour spécifier la valeur.
		/// Exemple :
		/// 	<configuration>
		/// 		<appSettings>
		/// 			<add key="NomDuFichierDeConfiguration" value="AlriTor.config" />
		/// 		</appSettings>
		/// 	</configuration>
		/// </summary>
		public const string NomDuFichierDeConfiguration = "ParamsBratavex";

		/// <summary>
		/// Nom du dossier de stockage des fichiers images du client (ou écran)
		/// </summary>
		public const string ScreenFolderName = "Screen";

		//Constante d'aperçu pour administration
		/// <summary>
		/// Extension des previews
		/// </summary>
		public const string TemplatePreviewExtension = ".jpg";
		/// <summary>
		/// calque de preview d'image de fond
		/// </summary>
		public const string BackGroundUIPreview = "{1}<img src=\"/images/loader/loader.svg\" data-src=\"/httphandlers/HandlerImg.ashx?img={0}&h=64\" alt=\"{1}\" title=\"{1}\" data-toggle=\"tooltip\" style =\"z-index:999999999;\" class=\"bkpreview aklazy-loader\" />";
		/// <summary>
		/// calque de preview d'image de fond
		/// </summary>
		public const string ModeleUIPreview = "{1}<img src=\"/images/loader/loader.svg\" data-src=\"/httphandlers/HandlerImg.ashx?img={0}{2}&h=64&istpl=true&idcompte={3}\" alt=\"{1}\" title=\"{1}\" data-toggle=\"tooltip\" style=\"z-index:999999999;\" class=\"bkpreview aklazy-loader\"/>";
		/// <summary>
		/// Page référencée pour sortir des preview d'écran
		/// </summary>
		public const string UIScreenHandlerPage = "public/screenhandlerpage.aspx";

		/// <summary>
		    /// délimiteur permettant le commentaire en HTML
		/// </summary>
		public const string comparateur = "</div><!-- END BRATAVEX-->";
		/// <summary>
		/// Calque logo transparent AlriTor
		/// </summary>
		public const string LogoMBInUIModeLite = "<img style=\"width: 237px; height: 70px; position: absolute; right: 20px; top: 20px;z-index:999999999\" src=\"/httphandlers/HandlerImg.ashx?img=ConfigData/0/PublicImages/LogoAlritor.png\" id=\"izyimg_000000000\" title=\"Alritor\" alt=\"Alritor\" />";
		/// <summary>
		/// calque de format des pictos dans les menus FA 
		/// </summary>
		public const string MenuPictoTemplate = "<i class=\"{0}\"></i>&nbsp;";
		/// <summary>
		/// calque de separateur des menus breadcrumb
		/// </summary>
		public const string MenuBreadCrumbSeparatorTemplate = " <i class=\"fa fa-angle-right\"></i> ";
		/// <summary>
		/// template de code javascript de confirmation requise
		/// </summary>
		public const string jstemplateREXMsg = "return MsgBoxConfirmDelete('{0}','{1}',this);";
		/// <summary>
		/// template de code javascript de confirmation ssuite à une requête parallèle
		/// </summary>
		public const string jstemplateCustomMsg = "return MsgBoxConfirmDelete('{0}','{1}',this);";
		/// <summary>
		/// API Key et Keys des différents hébergeurs VIDEO et IMAGES
		/// </summary>
		public const string PixaBayKey = "YOUR_PIXABAY_API_KEY";
		/// <summary>
		/// Placeholder key values; a real key has to be supplied before the YouTube and Dailymotion
		/// calls can authenticate.
		/// </summary>
		public const string YouTubeKey = "YOUR_YOUTUBE_API_KEY";
		public const string DailymotionApiKey = "YOUR_DAILYMOTION_API_KEY";
		public const string DailymotionPrivateKey = "YOUR_DAILYMOTION_PRIVATE_KEY";
		/// <summary>
		/// Filter suffixes start with "&amp;" so they can be appended directly after an existing
		/// query string; a URL without a prior "?" would be malformed.
		/// </summary>
		public const string DefaultPixaBayVideoFilters = "&min_width=500";
		public const string DefaultPixaBayImageFilters = "&image_type=photo&min_width=500&safesearch=true&response_group=high_resolution";
		public const string DefaultYouTubeFilters = "&videoLicense=any&videoSyndicated=true&videoEmbeddable=true&videoDefinition=high&type=video&part=snippet,id";
		/// <summary>
		/// Clé de cryptage du token standard AlriTor
		/// </summary>
		public const string IZTokenPrivateKey = "YOUR_TOKEN_PRIVATE_KEY";
		// Constante de Query Strings impactant le fonctionnement du programme - sert aussi en jSON
		/// <summary>
		/// Clé QS d'affichage de compte. Prioritaire devant QSPublic
		/// </summary>
		public const string QScustommpg = "custommpg";
		/// <summary>
		/// Clé QS du token we permettant d'isoler à la volpée le compte et la borne à afficher
		/// </summary>
		public const string QSiztoken = "iztoken";
		/// <summary>
		/// Clé QS correspondant au nom du compte public à afficher, correspondant au libellé du compte;
		/// </summary>
		public const string QSpublic = "public";
		/// <summary>
		/// clé identifiant l'action de ticket web. Doit être vide (est fixée à 1 uniquement depuis le site public pour signifier
		/// qu'il s'agit d'une inscription web. Si 2 est positionnée c'est qu'il s'agit d'un rendez-vous
		/// </summary>
		public const string QSTicketAction = "tiac";
		/// <summary>
		/// clé affichant un QS si le ticket est en type SURVEY. Sa valeur valant Prf4SRV n'a pas de signification particulière
		/// </summary>
		public const string QSSurvey = "srv";
		/// <summary>
		/// En chaîne à +  si l'envoi du ticket live doit s'accompagner d'une redirection (env. 10s) dans le cas du
		/// live chat en tant que guest
		/// </summary>
		public const string QSLiveticketRedirection = "ltrdr";
		/// <summary>
		/// Query-string key for the public appointment-page redirect; the value must not collide
		/// with the other keys read from the same query string.
		/// </summary>
		public const string QSPublicRDVPageRedir = "cdrdr";
	}
}
