using LorveRia;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Étiquettes EXACTES des widgets RustDesk — source unique des gestes automatisés.
///
/// Les libellés sont BILINGUES parce que RustDesk suit la langue du SYSTÈME :
/// FR en tête, puis EN.
/// </summary>
public static class RustDeskUiLabels
{
    /// <summary>Package de l'IHM RustDesk — désambiguïse le sélecteur d'a11y.</summary>
    public const string RustDeskPackage = "com.carriez.flutter_hbb";

    /// <summary>Onglet Réglages — 4e onglet.</summary>
    public static readonly string[] TabSettings = ["Onglet 4 sur 4", "Tab 4 of 4"];

    /// <summary>Onglet Partage de l'écran — 3e onglet.</summary>
    public static readonly string[] TabShare = ["Onglet 3 sur 4", "Tab 3 of 4"];

    /// <summary>Entrée « Serveur ID/relais ».</summary>
    public static readonly string[] ServerMenu = ["Serveur ID/relais", "ID/Relay Server"];

    /// <summary>Validation d'un dialogue.</summary>
    public static readonly string[] Ok = ["Valider", "OK"];

    /// <summary>Annulation d'un dialogue.</summary>
    public static readonly string[] Cancel = ["Annuler", "Cancel"];

    /// <summary>Bouton « Démarrer le service ».</summary>
    public static readonly string[] StartService = ["Démarrer le service", "Start service"];

    /// <summary>Carte « Votre appareil » de l'IHM RustDesk.</summary>
    public static readonly string[] YourDevice = ["Votre appareil", "Your Device"];

    /// <summary>Bouton du dialogue de consentement du premier lancement.</summary>
    public static readonly string[] ScamAccept = ["J’accepte", "J'accepte", "I Agree"];

    /// <summary>Titre du dialogue d'avertissement RustDesk.</summary>
    public static readonly string[] Warning = ["Avertissement", "Warning"];

    /// <summary>Entrée de menu : ouvre l'éditeur du mot de passe permanent.</summary>
    public static readonly string[] SetPermanentPassword = ["Définir le mot de passe permanent", "Set permanent password"];

    /// <summary>Titre du dialogue de définition du mot de passe.</summary>
    public static readonly string[] SetPasswordDialogTitle = ["Définir le mot de passe", "Set Password"];

    /// <summary>Option « Utiliser un mot de passe permanent ».</summary>
    public static readonly string[] UsePermanentPassword = ["Utiliser un mot de passe permanent", "Use permanent password"];

    /// <summary>Option « Accepter les sessions via mot de passe ».</summary>
    public static readonly string[] AcceptByPassword = ["Accepter les sessions via mot de passe", "Accept sessions via password"];

    /// <summary>Option « Lancer au démarrage ».</summary>
    public static readonly string[] StartOnBoot = ["Lancer au démarrage", "Start on boot"];
}
