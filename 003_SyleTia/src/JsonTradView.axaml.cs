using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using LorveRia;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using SyleTia.Resources;

namespace SyleTia;

public partial class JsonTradView : UserControl, IHostedDialogView
{
    /// <summary>
    /// Fichiers de custom trad nommés <c>_CustomTrad_XX.json</c>, <c>XX</c> = code langue à 2 lettres
    /// (<c>fr</c>, <c>en</c>, <c>es</c>…). Le groupe capture le code.
    /// </summary>
    private static readonly Regex CustomTradFilePattern =
        new(@"^_CustomTrad_([A-Za-z]{2})\.json$", RegexOptions.IgnoreCase);

    private readonly ObservableCollection<MyKeyValue> _jsonTradCollection = new();
    public ObservableCollection<MyKeyValue> JsonTradCollection => _jsonTradCollection;

    private ListSortDirection _currentSortDirection = ListSortDirection.Ascending;
    private string _currentSortMemberPath = string.Empty;

    /// <summary>
    /// La vue a été démontée. Les suites d'<c>await</c> (lecture/écriture JSON,
    /// scan du dossier) peuvent reprendre APRÈS la fermeture : tout accès UI ultérieur est
    /// alors gardé par <c>if (_detached) return;</c>.
    /// </summary>
    private bool _detached;

    /// <summary>Élément du sélecteur de langue : le code (libellé) + le chemin du fichier.</summary>
    public sealed class LangueItem
    {
        public string Langue { get; set; } = string.Empty;
        public string Chemin { get; set; } = string.Empty;
        public override string ToString() => Langue;
    }

    /// <summary>
    /// Une ligne éditable de la grille : la clé est en lecture seule à l'affichage, seule
    /// <see cref="Value"/> (la traduction) est modifiable et persistée au clic “Valider”.
    /// </summary>
    public sealed class MyKeyValue : INotifyPropertyChanged
    {
        private string _key;
        public string Key
        {
            get => _key;
            set
            {
                if (_key != value)
                {
                    _key = value;
                    OnPropertyChanged(nameof(Key));
                }
            }
        }

        private string _value;
        public string Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public JsonTradView()
    {
        InitializeComponent();
        ApplyUiScale();
        DataContext = this;
        KeyDown += HandleKeyDownEvent;
        Loaded += OnLoaded;
        DetachedFromVisualTree += OnDetached;
    }

    /// <summary>
    /// <c>UiScale</c> (Confort agrandit les polices/zones tactiles) : mini-dictionnaire dédié à la vue,
    /// dont les clés portent les mêmes NOMS que les tokens par défaut ; les jetons
    /// DynamicResource de la vue se rebranchent donc sur les valeurs Comfort. Résolution via
    /// <see cref="ConfigUiScalePolicy"/>.
    /// </summary>
    private void ApplyUiScale()
    {
        try
        {
            var standalone = (Avalonia.Application.Current?.ApplicationLifetime
                              is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)
                             || SyleTia.Classes.Platform.Device.DeviceInputCapabilities.HasTouchScreenOrFalse;
            // The Comfort dictionary is merged after the default tokens declared in XAML, so its
            // keys of the same name take precedence for DynamicResource lookups.
            if (ConfigUiScalePolicy.Resolve(SettingsHelper.AppSettings?.ConfigUiScale, standalone) == "Comfort")
                Resources.MergedDictionaries.Add(new Avalonia.Markup.Xaml.Styling.ResourceInclude((Uri)null)
                    { Source = new Uri("avares://SyleTia/Resources/Skins/ConfigTokens.Comfort.axaml") });
        }
        catch (Exception ex) { PlayerErrorHelper.WriteLogError("JsonTradView.ApplyUiScale", ex); }
    }

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        PlayerErrorHelper.WriteLogInfo("JsonTradView — montée, recherche des fichiers de traduction.");
        await LoadLanguagesAsync(AppContextParams.Ci.TwoLetterISOLanguageName);
    }

    private void OnDetached(object sender, VisualTreeAttachmentEventArgs e)
    {
        // Set first so that every await resuming after this point sees the flag and stops before
        // touching the UI.
        _detached = true;
        KeyDown -= HandleKeyDownEvent;
        Loaded -= OnLoaded;
        DetachedFromVisualTree -= OnDetached;

        _jsonTradCollection.Clear();
        comboBoxLanguage.ItemsSource = null;
        DataContext = null;
    }

    public event EventHandler RequestClose;
    private void RaiseRequestClose([CallerMemberName] string caller = null)
    {
        PlayerErrorHelper.WriteLogInfo($"JsonTradView.RaiseRequestClose — caller='{caller}'");
        RequestClose?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Découverte des langues : balaye <see cref="AppContextParams.BelvarioPlayerDataFolder"/> à la
    /// recherche des fichiers de custom trad <c>_CustomTrad_XX.json</c>. L'ensemble des fichiers
    /// trouvés FAIT la liste des langues sélectionnables.
    /// </summary>
    private async Task LoadLanguagesAsync(string defaultLng = null)
    {
        try
        {
            var folder = AppContextParams.BelvarioPlayerDataFolder;
            var langues = await Task.Run(() =>
            {
                if (!Directory.Exists(folder))
                    return new List<LangueItem>();
                // Only names of the form _CustomTrad_XX.json count, with XX two letters in any
                // case; codes are upper-cased, so _CustomTrad_fr.json and _CustomTrad_FR.json
                // would collide and DistinctBy keeps whichever file the directory listing returns
                // first.
                return Directory.GetFiles(folder)
                        .Select(f => new { Nom = Path.GetFileName(f), Chemin = f })
                        .Where(f => CustomTradFilePattern.IsMatch(f.Nom))
                        .Select(f => new LangueItem
                        {
                            Langue = CustomTradFilePattern.Match(f.Nom).Groups[1].Value.ToUpperInvariant(),
                            Chemin = f.Chemin,
                        })
                        // Dédoublonnage : une seule entrée par code langue.
                        .DistinctBy(item => item.Langue)
                        .OrderBy(item => item.Langue, StringComparer.Ordinal)
                        .ToList();
            }).ConfigureAwait(true);

            // The folder scan runs off the UI thread, so the view may have been detached
            // meanwhile; after OnDetached the combo box and hint must not be touched.
            if (_detached) return;

            comboBoxLanguage.ItemsSource = langues;
            // Sélection : la langue demandée si présente, sinon le premier élément.
            if (!string.IsNullOrWhiteSpace(defaultLng))
            {
                var byCode = langues.FirstOrDefault(x =>
                    string.Equals(x.Langue, defaultLng, StringComparison.OrdinalIgnoreCase));
                if (byCode != null)
                    comboBoxLanguage.SelectedItem = byCode;
            }
            // This also covers a requested language with no file, and leaves the selection empty
            // only when no file was found.
            if (comboBoxLanguage.SelectedIndex < 0 && langues.Count > 0)
                comboBoxLanguage.SelectedIndex = 0;

            var vide = langues.Count == 0;
            NoFileHint.IsVisible = vide;
            if (vide)
                NoFileHint.Text = string.Format(SyleTia.Resources.Resources.CfgHintNoCustomTradFile, folder);

            PlayerErrorHelper.WriteLogInfo(
                $"JsonTradView — inventaire : {langues.Count} fichier(s) _CustomTrad_XX.json dans « {folder} »"
                + $" ; langue demandée='{defaultLng ?? "(aucune)"}'"
                + $" ; retenue='{(comboBoxLanguage.SelectedItem as LangueItem)?.Langue ?? "(aucune)"}'"
                + $" ; langues={(langues.Count == 0 ? "-" : string.Join(",", langues.Select(f => f.Langue)))}.");

            // Setting SelectedItem above also raises SelectionChanged, which reloads the list too;
            // this explicit call makes sure the grid is filled even when the selection did not
            // change.
            await RefreshListAsync();
        }
        catch (Exception ex) { PlayerErrorHelper.WriteLogError("JsonTradView.LoadLanguagesAsync", ex); }
    }

    private async Task RefreshListAsync()
    {
        try
        {
            var pathJsonFile = GetPathFile();
            // With no selected language the grid is emptied rather than left showing another
            // language's entries.
            if (pathJsonFile == null)
            {
                _jsonTradCollection.Clear();
                return;
            }

            var trad = await Task.Run(() =>
                UsefullCommon.ReadJsonObjectFromFile<Dictionary<string, string>>(pathJsonFile)).ConfigureAwait(true);
            // Same guard as after the scan: a reload finishing after close must not refill a
            // collection that OnDetached already cleared.
            if (_detached) return;

            _jsonTradCollection.Clear();
            if (trad == null) return;
            foreach (var item in trad)
            {
                // Blank keys are dropped from display; since saving only rewrites keys that exist
                // in the file, such entries are kept unchanged in the file.
                if (string.IsNullOrWhiteSpace(item.Key)) continue;
                _jsonTradCollection.Add(new MyKeyValue { Key = item.Key, Value = item.Value });
            }
        }
        catch (Exception ex) { PlayerErrorHelper.WriteLogError("JsonTradView.RefreshListAsync", ex); }
    }

    /// <summary>
    /// Chemin du fichier de la langue sélectionnée — résolu par le
    /// scan (<see cref="LangueItem.Chemin"/>).
    /// </summary>
    private string GetPathFile()
    {
        var selected = comboBoxLanguage.SelectedItem as LangueItem;
        return selected?.Chemin;
    }

    /// <summary>
    /// Clavier : Échap ferme (comme “Fermer”), F5 recharge la liste (comme “Rafraîchir”) ;
    /// les autres touches appartiennent au contrôle focalisé.
    /// </summary>
    private async void HandleKeyDownEvent(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            e.Handled = true;
            RaiseRequestClose();
        }
        else if (e.Key == Key.F5)
        {
            e.Handled = true;
            await RefreshListAsync();
        }
    }

    /// <summary>Résultat d'enregistrement : message de réussite ou d'échec, avec la couleur d'état du thème.</summary>
    private void AfficherResultat(bool ok)
    {
        SaveResult.Text = ok ? SyleTia.Resources.Resources.SaveOk : SyleTia.Resources.Resources.SaveFailed;
        // Falls back to plain green or red when the theme does not define the state brush.
        SaveResult.Foreground = (this.FindResource(ok ? "ConfigStateOn" : "ConfigStateError") as Avalonia.Media.IBrush) ?? (ok ? Avalonia.Media.Brushes.Green : Avalonia.Media.Brushes.Red);
    }

    /// <summary>
    /// Enregistre les entrées dans le fichier de la langue sélectionnée : lecture du JSON
    /// existant, remplacement de la valeur des seules clés affichées (les clés absentes du
    /// fichier ne sont pas ajoutées), écriture, puis
    /// invalidation du cache (<see cref="CustomPlayerTrad.InvalidateCache"/>) pour que les
    /// nouveaux libellés soient pris en compte sans redémarrage.
    /// </summary>
    private async void BtnSave_Click(object sender, RoutedEventArgs e)
    {
        var pathJsonFile = GetPathFile();
        if (pathJsonFile == null)
        {
            AfficherResultat(false);
            return;
        }
        try
        {
            BtnSave.IsEnabled = false;
            SaveResult.Text = string.Empty; // efface le résultat précédent

            // Without this, a cell still in edit mode keeps its text in the editor and the last
            // typed value would be missing from the edits snapshot taken just below.
            dataGridJsonTrad.CommitEdit(); // valider l'édition de cellule courante avant lecture
            // The snapshot is built on the UI thread before Task.Run, so the background write
            // never reads the observable collection. Keys are unique because they come from one
            // dictionary, so ToDictionary cannot throw on duplicates here.
            var edits = _jsonTradCollection
                .Where(item => !string.IsNullOrWhiteSpace(item.Key))
                .ToDictionary(item => item.Key, item => item.Value);

            var ok = await Task.Run(() =>
            {
                var trad = UsefullCommon.ReadJsonObjectFromFile<Dictionary<string, string>>(pathJsonFile);
                if (trad == null)
                    return false; // fichier absent ou illisible : jamais réécrit à partir de rien
                foreach (var edit in edits)
                {
                    // Only keys already present are updated, so a file with keys A and B and edits
                    // for A and C ends with A changed, B kept and C ignored.
                    if (trad.ContainsKey(edit.Key))
                        trad[edit.Key] = edit.Value ?? string.Empty;
                }
                UsefullCommon.WriteJsonObjectToFile(trad, pathJsonFile);
                return true;
            }).ConfigureAwait(true);

            // The dialog may have been closed while the file was being written; the file is
            // already saved, but no control is touched and the cache is not invalidated here.
            if (_detached) return;

            if (ok)
            {
                // Invalidated only after a successful write, so the cache is reloaded from the new
                // file rather than from a half-finished one.
                CustomPlayerTrad.InvalidateCache();
                AfficherResultat(true);
                PlayerErrorHelper.WriteLogInfo(
                    $"JsonTradView — {edits.Count} libellé(s) enregistré(s) dans « {pathJsonFile} », cache invalidé.");
            }
            else
            {
                AfficherResultat(false);
                PlayerErrorHelper.WriteLogError(
                    new FileNotFoundException("Fichier de traduction absent ou illisible.", pathJsonFile),
                    "JsonTradView.BtnSave_Click — enregistrement sans effet");
            }
        }
        catch (Exception ex)
        {
            AfficherResultat(false);
            PlayerErrorHelper.WriteLogError("JsonTradView.BtnSave_Click", ex);
        }
        finally
        {
            // The button is re-enabled in every path, including a failed write, but not once the
            // view is detached.
            if (!_detached) BtnSave.IsEnabled = true;
        }
    }

    private async void BtnRefresh_Click(object sender, RoutedEventArgs e)
    {
        await RefreshListAsync();
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e)
    {
        RaiseRequestClose();
    }

    private async void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Changement de langue : le résultat d'enregistrement de la langue
        // précédente est effacé.
        SaveResult.Text = string.Empty;
        await RefreshListAsync();
    }

    private void DataGridJsonTrad_Sorting(object sender, DataGridColumnEventArgs e)
    {
        if (e?.Column == null) return;
        // Tri maison : on prend la main sur le tri intégré.
        e.Handled = true;
        var sortMemberPath = e.Column.SortMemberPath;
        if (string.IsNullOrWhiteSpace(sortMemberPath)) return;

        // A click on the column already sorted ascending flips it to descending; any other click,
        // or a click on a different column, starts again at ascending. Example: Key, Key, Key
        // gives ascending, descending, ascending.
        var nextDirection = string.Equals(_currentSortMemberPath, sortMemberPath, StringComparison.Ordinal)
                            && _currentSortDirection == ListSortDirection.Ascending
                            ? ListSortDirection.Descending
                            : ListSortDirection.Ascending;

        _currentSortMemberPath = sortMemberPath;
        _currentSortDirection = nextDirection;

        var sorted = nextDirection == ListSortDirection.Ascending
            ? _jsonTradCollection.OrderBy(item => GetSortValue(item, sortMemberPath), StringComparer.CurrentCultureIgnoreCase).ToList()
            : _jsonTradCollection.OrderByDescending(item => GetSortValue(item, sortMemberPath), StringComparer.CurrentCultureIgnoreCase).ToList();

        // The collection is rebuilt in place rather than replaced, because the grid stays bound to
        // this same instance through JsonTradCollection.
        _jsonTradCollection.Clear();
        foreach (var item in sorted)
        {
            _jsonTradCollection.Add(item);
        }
    }

    private static string GetSortValue(MyKeyValue item, string sortMemberPath)
    {
        // A column whose sort path is neither Key nor Value sorts on null for every row, which
        // leaves the order unchanged.
        return sortMemberPath switch
        {
            nameof(MyKeyValue.Key) => item.Key,
            nameof(MyKeyValue.Value) => item.Value,
            _ => null
        };
    }
}
