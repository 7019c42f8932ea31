using System.Text.RegularExpressions;

namespace LorsaRo.Constantes
{
    public class Cst_Inscription
    {
        // specific data fields 
        public const string DataNameOpeNumber = "OpeNumber";
        public const string DatakeyOnlineMeetingProducer = "OnlineMeetingProducer";
        public const string DatakeyOnlineMeetingJoinURL = "OnlineMeetingJoinURL";
        public const string DatakeyOnlineMeetingID = "OnlineMeetingID";

        public const string RDVExpectedEnd = "RDVExpectedEnd";
        public const string RDVExpectedStart = "RDVExpectedStart";
        /// <summary>
        /// The stored key is "ServiceOrdering", not the member name, and renaming the value would
        /// orphan existing entries.
        /// </summary>
        public const string ServiceOrder = "ServiceOrdering";
        public const string ServiceColor = "ServiceColor";
        /// <summary>
        /// The key value differs from the member name, so data already stored under "ServiceHasImg"
        /// must keep this exact string.
        /// </summary>
        public const string ServiceImagePath = "ServiceHasImg";
        public const string SiteRDVAppelParSMS = "SiteRDVAppelParSMS";
        public const string SiteVTicketAppelParSMS = "SiteVTicketAppelParSMS";
        public const string ServiceRDVAutorise = "ServiceRDVAutorise";
        public const string ServiceVTicketAutorise = "ServiceVTicketAutorise";
        public const string ModeFileUnique = "ModeFileUnique";

        /// <summary>
        /// Unlike the Trans pair, RedirFromOld and RedirFrom have different values and name two
        /// separate data items.
        /// </summary>
        public const string RedirFromOld = "RedirFromOld";
        public const string RedirFrom = "RedirFrom";
        /// <summary>
        /// This key has the same value as TransFrom, so lookups through either constant read and
        /// write the same data item.
        /// </summary>
        public const string TransFromOld = "TransFrom";
        public const string TransFrom = "TransFrom";

        public const string TypeTacheSel_Sorting = "TypeTache";
        /// <summary>
        /// Comma-separated sort spec with two fields applied in order, first Type_Tache and then
        /// Libelle.
        /// </summary>
        public const string button_tache_Sorting = "Type_Tache,Libelle";
        public const string FieldOrderName = "_TaskOrderVal";
        public const string FieldBtnColrName = "_TaskBtnColrVal";
        public const string FieldBtnImagePath = "_TaskBtnImgPath";

        /// <summary>
        /// Error text that callers may compare by value, so the exact wording, including case,
        /// matters.
        /// </summary>
        public const string ErrorSlotNotAvailableanymore = "Slot is not available";
        /// <summary>
        /// Double-bracket marker that stays in text only as a tag. Because it is matched as a
        /// literal, changing it would make previously tagged slots unrecognised.
        /// </summary>
        public const string RDVBlockerTag = "[[IZReserved_Slot]]";
        /// <summary>
        /// The prefix and the suffix below combine into ticket file names. For example, a ticket
        /// "42" of an appointment gives "Ticket_42$RDV" when both are applied.
        /// </summary>
        public const string PreFixTicket = "Ticket_";
        public const string SuffixRDVTicketFile = "$RDV";
        /// <summary>
        /// Same double-bracket marker style as RDVBlockerTag. Existing data carrying the old text
        /// would no longer be detected if the value changed.
        /// </summary>
        public const string FlagRDVCanceled = "[[RDVCanceled]]";
        public const string cstDefaultSMSSender = "BrataVex";
        public const string cstDefaultWebUser = "WebUser";

        /// <summary>
        /// Default pixel height passed into the CodeHeight slot of the barcode templates.
        /// </summary>
        public const int defaultBarCodeHeight = 140;
        public const string BCQRtype = "QRCode";
        /// <summary>
        /// The space is part of the type name sent in Barcodetype. Inside a URL query it needs
        /// encoding, or the handler may receive "Code" only, depending on how the URL is built.
        /// </summary>
        public const string defaultBCodeType = "Code 128";
        /// <summary>
        /// The "~/" prefix is an application-relative path and must be resolved before the URL is
        /// sent to a browser.
        /// </summary>
        public const string logourl = "~/httphandlers/HandlerImg.ashx?img=";
        /// <summary>
        /// Composite format string with eight slots, so String.Format needs at least eight
        /// arguments or it throws FormatException. Slot {6} is emitted before the img tag and {7}
        /// sits between the handler URL in {0} and the first query parameter, so the caller
        /// supplies the "?" or "&amp;" separator there. {3} appears twice, as the code to encode
        /// and as the title.
        /// </summary>
        public const string templateBarCode = @"{6}<img src=""{0}{7}CodeHeight={1}&CodeWidth={4}&imgFormat=png&Barcodetype={2}&code={3}&IncludeLabel={5}"" title=""{3}"" />";
        /// <summary>
        /// Slot {5} also sits between {0} and CodeHeight, so at least six arguments are needed even
        /// though the trailing note lists only {0} to {4}. The barcode type is always QRCode here
        /// and no width or label parameter is sent.
        /// </summary>
        public const string liveTicketPattern = @"<img src=""{0}{5}CodeHeight={1}&imgFormat=png&Barcodetype=QRCode&code={3}"" alt=""lnkQR"" data-targeturl=""{4}"" title=""{2}"" />";  // {0}=URL,{1}=Height,{2}=Title,{3}=PassCode,{4}=TargetUrl

        // Named key data
        public const string NamedKeyName = "Name";
        public const string NamedKeySurname = "Surname";
        public const string NamedKeyInterneRef = "InterneRef";
        /// <summary>
        /// A single key name made of three fields joined with "+", not three separate keys.
        /// </summary>
        public const string NamedKeyVitaleInfo = "Nom+Prenom+Nir";
        public const string NamedKeyEmail = "AK_Email";
        public const string NamedKeyTel = "AK_Tel";
        public const string NamedKeyMob = "AK_Mob";
        public const string NamedKeyAdditionnalProp = "AdditionnalProp";
        public const string AutoTradTag = "{Auto}";
        /// <summary>
        /// Opening of a placeholder token. Only the "{$TB_" start is fixed here, and the closing
        /// part is not defined in this class.
        /// </summary>
        public const string TBPrefix = "{$TB_";
        /// <summary>
        /// The suffixes end with "_idx_", which is read as the position where an index is appended
        /// to build per-question control names.
        /// </summary>
        public const string QuestionLabelNameSuffix = "_lb___idx_";
        public const string QuestionTextboxNameSuffix = "_tb___idx_";
        // Multiple side effect
        public const string DataItemMAXRDV = "MAXRDV";
        public const string DataItemServiceIDs = "ServiceIDs";
    }
    /// <summary>
    /// Built-in fallback credentials. Each value here is a literal text to be replaced by real keys
    /// before the services work.
    /// </summary>
    public static class Keys
    {
        // SMS Key global
        public const string DefaultSMSPartnerAPiKey = "YOUR_SMS_PARTNER_API_KEY";


        // Global accès à facebook
        public const string FacebookAPPID = "YOUR_FACEBOOK_APP_ID";
        public const string FacebookAPPSecret = "YOUR_FACEBOOK_APP_SECRET";

        // Weather key
        public const string DefaultWeatherKey = "YOUR_WEATHER_API_KEY";

        // Global accès à azure
        public const string Default_AZURE_TEXT_TRANSLATION_API_SUBSCRIPTION_KEY = "YOUR_AZURE_TRANSLATION_KEY";
        /// <summary>
        /// Unlike the rest of this class these are static fields, not const. They can be reassigned
        /// at runtime, and their values are read at run time rather than baked into calling
        /// assemblies.
        /// </summary>
        public static string Default_AZURE_Region = "francecentral";
        public static string Default_AZURE_TalkerKey = "YOUR_AZURE_SPEECH_KEY";

        // Clef de la traduction
        public const string DeepLTradKey = "YOUR_DEEPL_API_KEY";
        /// <summary>
        /// This points at the free-tier endpoint of the DeepL API, and keys from another tier are
        /// expected at a different host.
        /// </summary>
        public const string DeepLTradUrl = "https://api-free.deepl.com/v2/translate";

        public const string DWAgentInstallPass = "YOUR_DWAGENT_INSTALL_PASSWORD";
        public const string ReadWriteGoCardLessToken = "YOUR_GOCARDLESS_ACCESS_TOKEN";

        // Syncfusion licence
        public const string SyncFusionLicenceKey = "YOUR_SYNCFUSION_LICENCE_KEY";

        //EO Licence  
        public const string EOBrowserLicenceKey = "YOUR_EO_BROWSER_LICENCE_KEY";
    }
    /// <summary>
    /// Names of configuration parameters, used as lookup keys. Only the string values matter for
    /// stored data, and members may be renamed freely.
    /// </summary>
    public class ParameterName
    {
        // mail message
        public const string Apo_EveryMailSignature = "EveryMailSignature";
        /// <summary>
        /// The member names say "Duration" while the stored keys say "WaitingTime". The stored
        /// strings are what get looked up.
        /// </summary>
        public const string Apo_AlerteEmailRealDurationNbMinute = "AlerteEmailRealWaitingTimeNbMinute";
        public const string Apo_AlerteEmailRealDurationSubject = "AlerteEmailRealWaitingTimeSubject";
        public const string Apo_AlerteEmailRealDurationBody = "AlerteEmailRealWaitingTimeBody";
        /// <summary>
        /// These two keys carry no "Estimated" word, so they are the generic alert subject and body
        /// names in storage.
        /// </summary>
        public const string Apo_AlerteEmailEstimatedDurationSubject = "AlerteEmailSubject";
        public const string Apo_AlerteEmailEstimatedDurationBody = "AlerteEmailBody";
        /// <summary>
        /// "Lenght" is part of the stored key name and must be kept as written for existing
        /// settings to match.
        /// </summary>
        public const string Apo_AlerteEmailQueueLenght = "AlerteEmailQueueLenght";

        public const string Apo_AlertePrinterEmailBody = "AlertePrinterEmailBody";
        public const string Apo_AlertePrinterEmailSubject = "AlertePrinterEmailSubject";
        public const string Apo_AlerteQueueEmailBody = "AlerteQueueEmailBody";
        public const string Apo_AlerteQueueEmailSubject = "AlerteQueueEmailSubject";
        public const string Apo_TicketAgentConnectedRequired = "TicketAgentConnectedRequired";

        //Exchange 
        public const string Apo_EmailAlertExchangeProblemBodyDest = "EmailAlertExchangeProblemBodyDest";
        public const string Apo_EmailAlertExchangeProblemBodySrc = "EmailAlertExchangeProblemBodySrc";
        public const string Apo_EmailAlertExchangeProblemSubject = "EmailAlertExchangeProblemSubject";
        public const string Apo_MsgEmailExchangeBody = "MsgEmailExchangeBody";
        public const string Apo_MsgEmailExchangeBodyFree = "MsgEmailExchangeBodyFree";
        public const string Apo_MsgEmailExchangeTitle = "MsgEmailExchangeTitle";
        public const string Apo_MsgExchangeRequestBody = "MsgExchangeRequestBody";
        public const string Apo_MsgExchangeRequestTitle = "MsgExchangeRequestTitle";

        public const string Apo_MsgEmailSupport = "MsgEmailSupport";
        public const string Apo_MsgEmailSupportEnTraitement = "MsgEmailSupportEnTraitement";
        public const string Apo_MsgEmailSupportTraitee = "MsgEmailSupportTraitee";
        public const string Apo_SbjReponseSupport = "SbjReponseSupport";

        public const string Apo_DefaultBodySuggestionPosted = "DefaultBodySuggestionPosted";
        public const string Apo_DefaultSubjectSuggestionPosted = "DefaultSubjectSuggestionPosted";

        public const string Apo_EmailBodyConfirmInscription = "EmailBodyConfirmInscription";
        public const string Apo_EmailBodyInscription = "EmailBodyInscription";
        public const string Apo_EmailSubjectConfirmInscription = "EmailSubjectConfirmInscription";
        public const string Apo_EmailSubjectInscription = "EmailSubjectInscription";


        public const string Apo_EmailSubject = "EmailSubject";
        public const string Apo_EmailBody = "EmailBody";

        public const string Apo_EmailBodyPaymentKO = "EmailBodyPaymentKO";
        public const string Apo_EmailBodyPaymentOK = "EmailBodyPaymentOK";
        public const string Apo_EmailSubjectPaymentKO = "EmailSubjectPaymentKO";
        public const string Apo_EmailSubjectPaymentOK = "EmailSubjectPaymentOK";

        public const string Apo_EmailSubjectAboOK = "EmailSubjectAboOK";
        public const string Apo_EmailSubjectAboKO = "EmailSubjectAboKO";
        public const string Apo_EmailBodyAboOK = "EmailBodyAboOK";
        public const string Apo_EmailBodyAboKO = "EmailBodyAboKO";

        public const string Apo_EmailSubjectAboChangeCardOK = "EmailSubjectAboChangeCardOK";
        public const string Apo_EmailSubjectAboChangeCardKO = "EmailSubjectAboChangeCardKO";
        public const string Apo_EmailBodyAboChangeCardOK = "EmailBodyAboChangeCardOK";
        public const string Apo_EmailBodyAboChangeCardKO = "EmailBodyAboChangeCardKO";

        public const string Apo_EmailSubjectPaymentRecurOK = "EmailSubjectPaymentRecurOK";
        public const string Apo_EmailBodyPaymentRecurOK = "EmailBodyPaymentRecurOK";
        public const string Apo_EmailSubjectPaymentRecurKO = "EmailSubjectPaymentRecurKO";
        public const string Apo_EmailBodyPaymentRecurKO = "EmailBodyPaymentRecurKO";


        // Paramétrage général de la page d'accueil
        public const string Apo_HomeMessageInfo = "HomeMessageInfo";
        public const string Apo_Voice = "Voice";
        public const string Apo_HasPremiumVoice = "HasPremiumVoice";
        public const string Apo_TextFileVirtuelle = "TextFileVirtuelle";
        public const string Apo_TextFileUnique = "TextFileUnique";
        public const string Apo_AlerteEmailTimeToResend = "AlerteEmailTimeToResend";
        /// <summary>
        /// The stored key is spelled "Waintingtime"; any rename breaks lookups of saved values.
        /// </summary>
        public const string Apo_AlerteEmailEstimatedWaitingTime = "AlerteEmailWaintingTime";
        public const string Apo_Affluencefaible = "Affluencefaible";
        public const string Apo_Affluenceforte = "Affluenceforte";
        public const string Apo_AlerteEmailDest = "AlerteEmail";
        public const string Apo_CanChooseAffectation = "CanChooseAffectation";
        public const string Apo_CustomLogoXMLFile = "CustomLogoXMLFile";
        public const string Apo_DefaultChatHistory = "DefaultChatHistory";
        public const string Apo_DefaultHoraireClosing = "DefaultHoraireClosing";
        public const string Apo_DefaultHoraireOpening = "DefaultHoraireOpening";
        public const string Apo_DefaultstatBegin = "DefaultstatBegin";
        public const string Apo_DefaultstatEnd = "DefaultstatEnd";
        public const string Apo_DiffusionSoundFileType = "DiffusionSoundFileType";
        public const string Apo_ExceptionForNxtNDays = "ExceptionForNxtNDays";
        public const string Apo_FormatTrad = "FormatTrad";
        public const string Apo_licenceKey = "licenceKey";
        /// <summary>
        /// Spelling "Lenght" is part of the stored parameter name.
        /// </summary>
        public const string Apo_MaxLenghtCode = "MaxLenghtCode";
        public const string Apo_UserPasswordPolicy = "UserPasswordPolicy";

        public const string Apo_SatisfactionAllowed = "SatisfactionAllowed";

        public const string Apo_DEFAULTLNG = "DEFAULTLNG";
        public const string Apo_LNGDISPLAY = "LNGDISPLAY";
        public const string Apo_LNGDISPLAYPRIVATE = "LNGDISPLAYPRIVATE";
        public const string Apo_LNGDISPLAYPUBLIC = "LNGDISPLAYPUBLIC";
        public const string Apo_OTHERLNG = "OTHERLNG";
        public const string Apo_OTHERLNGPRIVATE = "OTHERLNGPRIVATE";
        public const string Apo_OTHERLNGPUBLIC = "OTHERLNGPUBLIC";

        public const string Apo_ENABLE2FA = "Enable2FA";

        public const string Apo_QualifQuestionProperties = "QualifQuestionProperties";

        public const string Apo_StatParTachePublicnbMinute = "StatParTachePublicnbMinute";
        public const string Apo_ShowDetailedVisitorOnGrid = "ShowDetailedVisitorOnGrid";
        /// <summary>
        /// The stored key "PublicAPIKey" has no "IZ" part.
        /// </summary>
        public const string Apo_PublicIZApiKey = "PublicAPIKey";
        public const string Apo_ScreenShowVisitorName = "ScreenShowVisitorName";
        public const string Apo_TpsParSiteBaseCalcul = "TpsParSiteBaseCalcul";
        public const string Apo_TpsReelBaseCalcul = "TpsReelBaseCalcul";
        public const string Apo_TransfertCustomerKeepTicketNum = "TransfertCustomerKeepTicketNum";
        public const string Apo_TransfertCustomerMinTimeCalled = "TransfertCustomerMinTimeCalled";
        public const string Apo_ModeNumerotationTicket = "ModeNumerotationTicket";
        public const string Apo_UseCustomWavFiles = "UseCustomWavFiles";
        public const string Apo_VoiceRate = "VoiceRate";
        public const string Apo_VoiceVolume = "VoiceVolume";
        /// <summary>
        /// Member says "Trime" but the key is "VoiceTrimEnd"; the key string is what is stored.
        /// </summary>
        public const string Apo_VoiceTrimeEnd = "VoiceTrimEnd";
        public const string Apo_webmasterMail = "webmasterMail";

        public const string Apo_PrisedeRDVMax = "PrisedeRDVMax";
        public const string Apo_PrisedeRDVMin = "PrisedeRDVMin";
        public const string Apo_MaxConfirmRDV = "MaxConfirmRDV";
        public const string Apo_MinConfirmRDV = "MinConfirmRDV";

        public const string Apo_DelaiRDV = "DelaiRDV";
        public const string Apo_DoConfirmRDV = "DoConfirmRDV";

        /// <summary>
        /// The key name marks the value as a UTC time, so readers should not treat it as local
        /// time.
        /// </summary>
        public const string Apo_SMSSendingTime = "SMS_SendingTimeUTC";
        public const string Apo_SMSSendingApiKey = "SMS_SendingApiKey";

        public const string Apo_RDVReminderDaysBefore = "RDVReminderDaysBefore";
        public const string Apo_RDVInsertUpdateCancelSendMean = "RDVInsertUpdateCancelSendMean";
        public const string Apo_RDVRappelSendMean = "RDVRappelSendMean";
        public const string Apo_RDVSMSCountryAllowed = "RDVSMSCountryAllowed";


        public const string Apo_AppUpdateURL = "AppUpdateURL";
        public const string Apo_BelvarioBtnAllowed = "BelvarioBtnAllowed";
        /// <summary>
        /// The key value is shorter than the member name and does not mention a site list.
        /// </summary>
        public const string Apo_TeamsMeetingSiteListAllowed = "TeamsMeetingAllowed";
        public const string Apo_SiteWithOnDemandCall = "SiteWithOnDemandCall";
        public const string Apo_RGPD_DataDestroyer = "RGPD_DataDestroyer";
        public const string Apo_RGPD_DataAnonymizer = "RGPD_DataAnonymizer";
        public const string Apo_RGPD_CustomerHyperLink = "RGPD_CustomerHyperLink";
        public const string Apo_RouteSMS = "SMS_Route";

        public const string Apo_RDVRequiredFields = "RDVRequiredFields";
        public const string Apo_RDVInvisibleFields = "RDVInvisibleFields";
        public const string Apo_RDVPublicInvisibleFields = "RDVPublicInvisibleFields";
        /// <summary>
        /// "VTicktet" is the stored spelling for both keys, so it must be kept.
        /// </summary>
        public const string Apo_VTicktetVisibleFields = "VTicktetVisibleFields";
        public const string Apo_VTicktetRequiredFields = "VTicktetRequiredFields";

        public const string Apo_RDVManagementAllowed = "RDVManagementAllowed";
        public const string Apo_CustomBarCodeAllowed = "CustomBarCodeAllowed";
        public const string Apo_VTicketAllowed = "VTicketAllowed";
        public const string Apo_LastAppVersion = "LastAppVersion";
        /// <summary>
        /// "Defautl" is the stored spelling.
        /// </summary>
        public const string Apo_DefautlLongueurTache = "DefautlLongueurTache";
        public const string Apo_StatMaxWaitingTime = "MaxWaitingTime";
        public const string Apo_DelaiReactionMaxSec = "DelaiReactionMaxSec";
        public const string Apo_AppBaseURL = "AppBaseURL";
        public const string Apo_AppPublicBaseURL = "AppPublicURL";

        public const string Apo_RDVEmailListAsBCC = "RDVEmailListAsBCC";
    }

    /// <summary>
    /// Ready-made flag sets. Every set includes Compiled, which makes a Regex slower to construct
    /// but faster to match, so these suit patterns that are built once and reused.
    /// </summary>
    public class RegexOption
    {
        /// <summary>
        /// IgnorePatternWhitespace makes unescaped spaces in a pattern be ignored and enables #
        /// comments, so literal spaces need escaping.
        /// </summary>
        public const RegexOptions RegExOptionsIgnorePatternWhitespaceCompiled = RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace;
        public const RegexOptions RegExOptionsIgnoreCaseCompiled = RegexOptions.IgnoreCase | RegexOptions.Compiled;
        /// <summary>
        /// Singleline makes "." also match newline characters.
        /// </summary>
        public const RegexOptions RegExOptionsIgnoreCaseSingleLineCompiled = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline;
        /// <summary>
        /// Multiline makes ^ and $ match at each line boundary instead of only at the start and end
        /// of the input.
        /// </summary>
        public const RegexOptions RegExOptionsIgnoreCaseMultiLineCompiled = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled;
    }

    public class SettingKeys
    {
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant sur quelle source de données on veut lire les infos DomainSessionState.
        /// La valeur String doit correspondre à un élément du Enum DataMode.
        /// </summary>
        public const string SettingKeyDefaultMode = "DefaultMode";
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant sur quelle source de données on veut lire les infos de Configuration (souvent c'est l'acces service mais pour les traductions on sélectionne aussi FILE).
        /// La valeur String doit correspondre à un élément du Enum DataMode.
        /// </summary>
        public const string SettingKeyConfigData = "ConfigData";
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant sur quelle source de données on veut lire les infos temporaires. 
        /// La valeur String doit correspondre à un élément du Enum DataMode.
        /// </summary>
        public const string SettingKeyTempData = "TempData";
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant ou sont les données dur.  
        /// La valeur String doit correspondre au chemin d'accès de la racine du dossier de données. 
        /// </summary>
        public const string SettingKeyRootDataFolder = "RootDataFolder";
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant si la clé __viewstate est stockée dans un fichier. 
        /// </summary>
        public const string SettingKeyUseFileViewState = "UseFileViewState";
        /// <summary>
        /// Clef de valeur string dans DomainSettings nous permettant de spécifier pour le domaine courant la liste des comptes à utiliser pour les envois de mails.  
        /// </summary>
        public const string SettingKeyAllowedSendingAccounts = "AllowedSendingAccounts";
        /// <summary>
        /// Clef de Bool dans DomainSettings nous permettant de spécifier pour le domaine courant s'il faut supprimer tous les éléments du cache lors du RemoveAllSiteModel.
        /// </summary>
        public const string SettingKeyCacheRemoveAll = "CacheRemoveAll";
        /// <summary>
        /// Clef de integer dans DomainSettings permettant d'activer dans le webconfig le mode debog cache désactivé pendant le nombre de secondes indiqué.
        /// </summary>
        public const string SettingKeyCacheDebugSeconds = "CacheDebugSeconds";

        /// <summary>
        /// Clef de l'identifiant marchand pour la plateforme de paiement de LYRA
        /// </summary>
        public const string SettingKeyMerchantID = "MerchantID";
        /// <summary>
        /// Clef du certificat pour la plateforme de paiement de LYRA
        /// </summary>
        public const string SettingKeyPaymentCertificat = "PaymentCertificat";
        /// <summary>
        /// Clef du mode de contexte (TEST, undefine ou PRODUCTION) pour la plateforme de paiement de LYRA
        /// </summary>
        public const string SettingKeyPaymentCtxMode = "ctxMode";


        /// <summary>
        /// Page de requete de paiement pour la plateforme de paiement de LYRA
        /// </summary>
        public const string SettingKeyRequestPaymentPage = "Soldezo.Payment RequestPaymentPage";
        /// <summary>
        /// Page de réponse de paiement pour la plateforme de paiement de LYRA
        /// </summary>
        public const string SettingKeyResponsePaymentPage = "Soldezo.Payment ResponsePaymentPage";

        /// <summary>
        /// Key pour la traduction
        /// </summary>
        public const string SettingKeyAZURE_TEXT_TRANSLATION_API_SUBSCRIPTION_KEY = "AZURE_TEXT_TRANSLATION_API_SUBSCRIPTION_KEY";

        /// <summary>
        /// key pour l'api metéo
        /// </summary>
        public const string SettingKeyWeatherAPIKey = "weatherKey";
        /// <summary>
        /// Clef pour la recherche sur Pixabay 
        /// </summary>
        public const string SettingKeyPixaBayVideoFilters = "PixaBayVideoFilters";
        /// <summary>
        /// Clef pour la recherche sur Pixabay 
        /// </summary>
        public const string SettingKeyPixaBayImageFilters = "PixaBayImageFilters";
        /// <summary>
        /// Clef pour la recherche sur YouTube 
        /// </summary>
        public const string SettingKeyYouTubeFilters = "YouTubeFilters";


        /// <summary>
        /// Applocation ID pour l'api de Facebook
        /// </summary>
        public const string SettingKeyInstagramAppId = "instagram:AppId";
        /// <summary>
        /// Applocation Secret pour l'api de Facebook
        /// </summary>
        public const string SettingKeyInstagramAppSecret = "instagram:AppSecret";

        /// <summary>
        /// Paypal API
        /// </summary>
        public const string SettingKeyPayPalAPIUsername = "PayPalAPIUsername";
        /// <summary>
        /// Same credential group as PayPalAPIUsername. All four keys are read as one set.
        /// </summary>
        public const string SettingKeyPayPalAPIPassword = "PayPalAPIPassword";
        public const string SettingKeyPayPalAPISignature = "PayPalAPISignature";
        /// <summary>
        /// Separate flag that selects the sandbox rather than the live PayPal endpoint.
        /// </summary>
        public const string SettingKeyPayPalAPISandBox = "PayPalAPISandBox";

    }
}
