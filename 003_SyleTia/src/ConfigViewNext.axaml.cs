using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using SyleTia.Classes.Helper;
using System;
using System.Net.Http;

namespace SyleTia;

/// <summary>
/// Vue de configuration : panneau latéral + onglets de configuration.
/// </summary>
public partial class ConfigViewNext : UserControl, IMessageBoxHost
{
    // Timer auto-close pour les MessageBox d'information
    private DispatcherTimer? _autoCloseTimer;

    // Super admin — compteur de taps pour l'accès à l'onglet super admin
    private int _superAdminTapCount;
    /// <summary>
    /// Number of taps needed before the super admin tab becomes reachable; internal so code
    /// elsewhere in the assembly can compare against the same target.
    /// </summary>
    internal const int SuperAdminTapTarget = 10;

    // État du mode proxy affiché
    private bool _proxyChanged;
    /// <summary>
    /// Set while the displayed proxy mode is being loaded, so that changes raised by the load
    /// itself are not treated as user edits.
    /// </summary>
    private bool _chargementModeProxy;
    private ProxyMode _modeProxyAffiche;

    // Garde : empêche les mutations de singletons d'agir après le détachement de la vue
    private bool _detached;

    // ── Mode portrait ─────────────────────────────────────────────────────────
    private const string PortraitClass = "portrait";            // classe de style appliquée en mode portrait
    private const int PortraitNavColumns = 3;                   // nombre de colonnes des onglets en portrait
    private bool _operatedUpClose;
    private System.IDisposable? _orientationSubscription;       // abonnement au relayout du mode portrait
    private System.IDisposable? _navWidthSubscription;          // abonnement au relayout des onglets selon la largeur
    private const double ReservePortraitDip = 2.0;              // marge basse minimale

    /// <summary>
    /// Same guard for the printer combo box while its items are being filled.
    /// </summary>
    private bool _printerComboLoading;

    // ── Mode document des outils ──────────────────────────────────────────────
    private bool _uiDocumentMode;
    private IHostedDialogView? _toolView; // vue outil hébergée — null hors outil

    private bool _suppressToggleInit;   // évite la ré-application lors du set de l'état initial des toggles

    /// <summary>
    /// Static, so one callback is shared by every instance and outlives any single detached view.
    /// </summary>
    private static Action<object>? _sharedCallback;
}
