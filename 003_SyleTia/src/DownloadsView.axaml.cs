using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using LorsaRo.DTO.Player;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.DAL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyleTia
{
    public partial class DownloadsView : UserControl, IHostedDialogView
    {
        private readonly ObservableCollection<PlayerFileDownloads> _downloadsCollection = new ObservableCollection<PlayerFileDownloads>();
        public ObservableCollection<PlayerFileDownloads> DownloadsCollection => _downloadsCollection;

        // Tri par colonne : on tri nous-mêmes (la liste est un ObservableCollection pas une
        // vue), on préserve donc la direction pour basculer Asc/Desc sur chaque clic.
        private string _currentSortMemberPath = string.Empty;
        /// <summary>
        /// The default is Ascending, but the path starts empty, so the first click always sorts
        /// ascending.
        /// </summary>
        private ListSortDirection _currentSortDirection;

        // Cycle de vie : true pendant/après le détachement, pour que les rafraîchissements
        // async en cours ignorent la mise à jour sur une vue déjà fermée.
        private bool _detached;

        public event EventHandler RequestClose;

        public DownloadsView()
        {
            InitializeComponent();
            ApplyUiScale();
            // The XAML compiled bindings (x:DataType) expect the view itself as DataContext.
            DataContext = this;

            KeyDown += HandleKeyDownEvent;
            Loaded += OnLoaded;
            DetachedFromVisualTree += OnDetached;
        }

        private void ApplyUiScale()
        {
            try
            {
                bool hasStandardInput =
                    Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime
                    || SyleTia.Classes.Platform.Device.DeviceInputCapabilities.HasTouchScreenOrFalse;

                // The Comfort tokens are merged after InitializeComponent, so they override the
                // sizes from the XAML resources. On failure the error is logged and the default
                // sizes stay.
                if (ConfigUiScalePolicy.Resolve(SettingsHelper.AppSettings?.ConfigUiScale, hasStandardInput) == "Comfort")
                    Resources.MergedDictionaries.Add(
                        new ResourceInclude((Uri)null) { Source = new Uri("avares://SyleTia/Resources/Skins/ConfigTokens.Comfort.axaml") });
            }
            catch (Exception excp) { PlayerErrorHelper.WriteLogError("DownloadsView.ApplyUiScale", excp); }
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            PlayerErrorHelper.WriteLogInfo("DownloadsView — montée, chargement de la liste.");
            await RefreshListAsync();
        }

        private void OnDetached(object sender, VisualTreeAttachmentEventArgs e)
        {
            // Désabonne les handlers d'instance (anti-fuite) et libère la liste + le
            // DataContext pour que les rafraîchissements async déjà en cours n'écrasent
            // plus rien sur une vue fermée.
            _detached = true;
            // The handlers are unhooked so the closed view is not held alive or called again.
            KeyDown -= HandleKeyDownEvent;
            Loaded -= OnLoaded;
            DetachedFromVisualTree -= OnDetached;
            // Clearing the rows here, together with _detached, keeps a late refresh from writing
            // to the closed view.
            _downloadsCollection.Clear();
            DataContext = null;
        }

        // Log + signale la fermeture.
        private void RaiseRequestClose([CallerMemberName] string caller = null)
        {
            PlayerErrorHelper.WriteLogInfo($"DownloadsView.RaiseRequestClose — caller='{caller}'");
            // The view only asks to close; the host listens to RequestClose and decides.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private async Task RefreshListAsync()
        {
            try
            {
                // Lecture SQLite puis enrichissement (taille sur disque, progression) hors du
                // thread UI ; la reprise se fait sur le thread UI pour mettre à jour la collection.
                var dbRows = await DAL.SQLiteDownloads.SelectAllAsync().ConfigureAwait(true);

                // The rows are enriched on a worker thread; ToList() forces every file check to
                // run there rather than lazily on the UI thread. A missing file counts as 0 bytes.
                var enriched = await Task.Run(() =>
                    dbRows.Select(row =>
                    {
                        long fileLen = GetFileLength(row.SPath);
                        return new PlayerFileDownloads
                        {
                            IDDownload = row.IDDownload,
                            FileName = row.FileName,
                            SPath = row.SPath,
                            DateDownLoadStart = row.DateDownLoadStart,
                            DateDownLoadFinish = row.DateDownLoadFinish,
                            Type_Files = row.Type_Files,
                            SType = row.SType,
                            Statut = row.Statut,
                            Info = row.Info,
                            Lenght = row.Lenght / 1024L,
                            DateModif = row.DateModif,
                            LastSizeCheck = row.LastSizeCheck,
                            LastPlayed = row.LastPlayed,
                            CurrentLenght = fileLen / 1024L,
                            Progress = row.Lenght > 0
                                ? Math.Round((double)fileLen / Convert.ToDouble(row.Lenght), 2) * 100
                                : 0
                        };
                    }).ToList()
                ).ConfigureAwait(true);

                // La vue a pu être fermée pendant le travail (hors UI thread) : on ignore
                // plutôt que d'écraser/notifier sur une collection en cours de libération.
                if (_detached)
                    return;

                // The collection is refilled in place instead of replaced, because the DataGrid is
                // bound to this one instance.
                _downloadsCollection.Clear();
                foreach (var item in enriched)
                    _downloadsCollection.Add(item);

                // This is guarded in case the refresh finishes before the named control exists.
                if (CountBadge != null)
                    CountBadge.Text = _downloadsCollection.Count.ToString();
            }
            catch (Exception excp)
            {
                PlayerErrorHelper.WriteLogError("DownloadsView.RefreshListAsync", excp);
            }
        }

        public static long GetFileLength(string path)
        {
            long fileLen = 0;
            string cleanPath = StringExtension.ToFullPath(path);
            if (File.Exists(cleanPath))
                fileLen = new FileInfo(cleanPath).Length;
            return fileLen;
        }

        // Échap ferme la vue, F5 recharge la liste.
        private async void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The key is marked handled so the host does not also act on Escape or F5.
                e.Handled = true;
                RaiseRequestClose();
            }
            else if (e.Key == Key.F5)
            {
                e.Handled = true;
                await RefreshListAsync();
            }
        }

        // Supprime l'entrée de la ligne cliquée puis recharge la liste.
        private async void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row item, which is inherited from the DataGrid row.
            var item = (sender as Control)?.DataContext as PlayerFileDownloads;
            if (item == null) return;
            try
            {
                // The entry is removed by SPath, not by IDDownload.
                await DAL.SQLiteDownloads.DeleteByPathAsync(item.SPath).ConfigureAwait(true);
                await RefreshListAsync();
            }
            catch (Exception excp)
            {
                PlayerErrorHelper.WriteLogError("DownloadsView.BtnDelete_Click", excp);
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

        // ------------------------------------------------------------------
        // Tri par colonne : clic sur en-tête → tri ascendant, reclic → descendant.
        // La liste est un ObservableCollection (pas une vue), on trie donc nous-mêmes via
        // LINQ + clear/add sur la liste sous-jacente, d'après le SortMemberPath de la colonne.
        private void DgDownloads_Sorting(object sender, DataGridColumnEventArgs e)
        {
            if (e?.Column == null)
                return;

            // The event is marked handled before the path check, so a column without a
            // SortMemberPath is never sorted by the grid itself either.
            e.Handled = true; // on gère le tri qu'on applique à notre ObservableCollection.

            string memberPath = e.Column.SortMemberPath;
            if (string.IsNullOrWhiteSpace(memberPath))
                return;

            // Only a second click on the same column while it is ascending gives descending. Any
            // other click, including a click on a new column, starts ascending.
            var nextDir = string.Equals(_currentSortMemberPath, memberPath, StringComparison.Ordinal)
                       && _currentSortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            _currentSortMemberPath = memberPath;
            _currentSortDirection = nextDir;

            // Both orders use the same comparer, so null values come first ascending and last
            // descending.
            var sorted = nextDir == ListSortDirection.Descending
                ? _downloadsCollection.OrderByDescending(item => GetSortValue(item, memberPath), Comparer<object>.Create(CompareSortValues)).ToList()
                : _downloadsCollection.OrderBy(item => GetSortValue(item, memberPath), Comparer<object>.Create(CompareSortValues)).ToList();

            // The sort is applied by refilling the bound collection, so a later refresh returns
            // rows in database order and the header state can drift from the displayed order.
            _downloadsCollection.Clear();
            foreach (var item in sorted)
                _downloadsCollection.Add(item);
        }

        private static object GetSortValue(PlayerFileDownloads item, string sortMemberPath)
        {
            // An unknown property name gives null for every row, and the stable OrderBy then
            // leaves the order unchanged.
            return typeof(PlayerFileDownloads).GetProperty(sortMemberPath)?.GetValue(item);
        }

        private static int CompareSortValues(object left, object right)
        {
            if (ReferenceEquals(left, right)) return 0;
            if (left is null) return -1;
            if (right is null) return 1;

            // Strings compare in the current culture and ignore case.
            if (left is string leftStr && right is string rightStr)
                return string.Compare(leftStr, rightStr, StringComparison.CurrentCultureIgnoreCase);

            // This assumes both values share a type, as every value in one column comes from the
            // same property.
            if (left is IComparable comparable)
                return comparable.CompareTo(right);

            // Dernier recours : comparaison en clair des représentations textuelles.
            return string.Compare(left.ToString(), right.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
