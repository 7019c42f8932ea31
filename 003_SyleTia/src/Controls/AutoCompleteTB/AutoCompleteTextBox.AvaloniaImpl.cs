using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Controls.AutoCompleteTB
{
    /// <summary>
    /// Holds a single suggestion entry so the dropdown can split it into
    /// "before-bold" / "bold" / "after-bold" inline runs.
    /// </summary>
    public class AutoCompleteEntry
    {
        public string Text { get; }
        public string BeforeBold { get; }
        public string BoldPart { get; }
        public string AfterBold { get; }

        public AutoCompleteEntry(string text, string searchTerm)
        {
            Text = text;
            // A null or whitespace search term skips the search, so the whole text falls in
            // BeforeBold and nothing is highlighted.
            int left = string.IsNullOrWhiteSpace(searchTerm)
                ? -1
                : text.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase);
            // Only the first case-insensitive match is highlighted; for "Star Trek" and "tr",
            // BeforeBold is "S", BoldPart is "ta"... no: it is "Star Trek".IndexOf("tr") = 5, so
            // the parts are "Star ", "Tr" and "ek".
            if (left > -1)
            {
                BeforeBold = text.Substring(0, left);
                // BoldPart keeps the casing from the entry text rather than from the search term.
                BoldPart = text.Substring(left, searchTerm.Length);
                AfterBold = text.Substring(left + searchTerm.Length);
            }
            else
            {
                BeforeBold = text;
                BoldPart = string.Empty;
                AfterBold = string.Empty;
            }
        }

        public override string ToString() => Text;
    }

    /// <summary>
    /// Avalonia-only auto-complete textbox with Bold/Orange inline highlighting in the popup.
    /// Uses <see cref="AutoCompleteBox"/> as the base so that Avalonia's built-in dropdown
    /// rendering is used.
    /// The custom <see cref="AutoCompleteBox.ItemTemplate"/> with a <see cref="TextBlock"/>
    /// provides inline font weight / foreground highlighting within the popup.
    /// </summary>
    public class AutoCompleteTextBox : AutoCompleteBox
    {
        /// <summary>
        /// Style key override to resolve the base AutoCompleteBox theme.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(AutoCompleteBox);

        public double EntryFontSize
        {
            get;
            set;
        } = 22;

        public event EventHandler<string>? EntryClicked;

        private ObservableCollection<string> _autoSuggestionList = new();

        public AutoCompleteTextBox()
        {
            // A prefix length of zero lets the dropdown populate even when the box is empty, and
            // PopulateAsync then returns the full list.
            MinimumPrefixLength = 0;
            AsyncPopulator = PopulateAsync;
            // Filtering is done in PopulateAsync, so the base filter is turned off to keep it from
            // removing entries a second time.
            FilterMode = AutoCompleteFilterMode.None;
            // The entry type is passed to the template instead of plain strings so each row can
            // carry its highlight split.
            ItemTemplate = new FuncDataTemplate<AutoCompleteEntry>(BuildEntryView, true);
        }

        /// <summary>
        /// Suggestion source. Setting null replaces it with an empty list.
        /// </summary>
        public ObservableCollection<string> AutoSuggestionList
        {
            get => _autoSuggestionList;
            set => _autoSuggestionList = value ?? new ObservableCollection<string>();
        }

        /// <summary>
        /// Manually expand the dropdown with the current suggestion list.
        /// Used when the host wants to show all suggestions regardless of populator.
        /// </summary>
        public bool ShowAllSuggestions()
        {
            if (_autoSuggestionList.Count == 0) return false;

            // Duplicate strings are collapsed and passed with an empty search term, so no row is
            // highlighted.
            ItemsSource = _autoSuggestionList
                .Distinct()
                .Select(s => new AutoCompleteEntry(s, string.Empty))
                .ToList();
            IsDropDownOpen = true;
            return true;
        }

        /// <summary>
        /// Async populator driven by AutoCompleteBox while the user types.
        /// Filters the suggestion list by the typed text (case-insensitive)
        /// OR returns the full list when the text is empty.
        /// </summary>
        private Task<IEnumerable<object>> PopulateAsync(string text, CancellationToken token)
        {
            // The typed text is trimmed before matching, so leading or trailing spaces never
            // prevent a match or change the highlight.
            var trimmed = text?.Trim() ?? string.Empty;
            var matches = _autoSuggestionList
                .Where(s => trimmed.Length == 0 || s.Contains(trimmed, StringComparison.InvariantCultureIgnoreCase))
                .Distinct()
                .Select(s => (object)new AutoCompleteEntry(s, trimmed));
            // The query is deferred and runs when the base enumerates it, reading whatever the
            // list holds at that moment, and the cancellation token is not checked.
            return Task.FromResult<IEnumerable<object>>(matches);
        }

        // --------------- Visual template ---------------

        /// <summary>
        /// Build the inline-highlighted entry view used inside the dropdown.
        /// </summary>
        private Control BuildEntryView(AutoCompleteEntry entry, INameScope _)
        {
            // A font size of zero or less falls back to 22.
            double entryFs = EntryFontSize > 0 ? EntryFontSize : 22;

            var textBlock = new TextBlock
            {
                FontSize = entryFs,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };

            // With no match the row is plain text; otherwise it is split into up to three runs,
            // and empty parts are skipped.
            if (string.IsNullOrEmpty(entry.BoldPart))
            {
                textBlock.Text = entry.Text;
            }
            else
            {
                if (!string.IsNullOrEmpty(entry.BeforeBold))
                    textBlock.Inlines!.Add(new Run { Text = entry.BeforeBold });

                textBlock.Inlines!.Add(new Run
                {
                    Text = entry.BoldPart,
                    FontWeight = FontWeight.Bold,
                    Foreground = Brushes.DarkOrange
                });

                if (!string.IsNullOrEmpty(entry.AfterBold))
                    textBlock.Inlines!.Add(new Run { Text = entry.AfterBold });
            }

            // Larger row height proportional to entry font size.
            double rowHeight = Math.Max(48, entryFs * 2.0);
            // At the default size of 22, the row height is 48 (44 is below the floor), the
            // horizontal padding is 13.2 and the vertical padding 9.9.
            double padH = Math.Max(8, entryFs * 0.6);
            double padV = Math.Max(6, entryFs * 0.45);

            var grid = new Border
            {
                MinHeight = rowHeight,
                Padding = new Thickness(padH, padV),
                Child = textBlock,
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // With handledEventsToo set to true, the handler still fires after the dropdown has
            // marked the press as handled.
            grid.AddHandler(Avalonia.Input.InputElement.PointerPressedEvent,
                (_, _) => EntryClicked?.Invoke(this, entry.Text),
                RoutingStrategies.Bubble, true);

            return grid;
        }
    }
}
