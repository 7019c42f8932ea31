using System;
using System.Collections.Generic;
using LorsaRo.DTO.Playlist;

namespace SyleTia.Classes.Logic
{
    // Pure state machine extracted from PlayerViewModel. Owns the playlist iteration state :
    //   - _items / _errors lists (set by Reset)
    //   - CurrentIndex (advanced by AdvanceToNext)
    //   - the wrap-around decision (server reload at index 0 OR at last element)
    // Isolated, no Avalonia/I/O, unit-testable.
    public sealed class PlaylistSequencer
    {
        public const int NoIndex = -1;

        private List<PlaylistElement>?             _items;
        private List<Dictionary<string, string>>?  _errors;

        public List<PlaylistElement>? Items => _items;
        public int Count => _items?.Count ?? 0;
        public bool HasItems => _items is not null;

        public List<Dictionary<string, string>> Errors
        {
            get => _errors ??= new List<Dictionary<string, string>>();
            set => _errors = value;
        }

        public int CurrentIndex { get; set; } = NoIndex;

        // Replaces the loaded list, resets index to NoIndex and creates one empty
        // per-item error dict.
        public void Reset(List<PlaylistElement>? items)
        {
            // The index is reset even when items is null; the old errors list is then kept as it
            // was.
            CurrentIndex = NoIndex;
            _items = items;
            if (_items is null) return;
            _errors = new List<Dictionary<string, string>>();
            // One error entry per item keeps Errors aligned with Items by index.
            foreach (var _ in _items)
                _errors.Add(new Dictionary<string, string> { { "Error", string.Empty } });
        }

        // Advances to the next index, wrapping around at Count. Returns the PREVIOUS index
        // (so the caller can decide whether to reload from the server when about to wrap).
        public int AdvanceToNext()
        {
            int previous = CurrentIndex;
            // Throws on a null list and divides by zero on an empty one, so callers must check
            // Count first. Example: Count 3, index 2 becomes 0.
            CurrentIndex = (CurrentIndex + 1) % _items!.Count;
            return previous;
        }

        // Wrap-around decision:
        //   (index 0 && isFirst) || previous index was the last one → server reload
        //   otherwise                                               → iterate locally
        public bool ShouldReloadFromServer(int previousIdx, bool isFirst)
        {
            // Starting from NoIndex, the first advance lands on 0, which is where isFirst applies.
            return (CurrentIndex == 0 && isFirst) || previousIdx == Count - 1;
        }

        public PlaylistElement? CurrentItem
        {
            get
            {
                if (_items is null || CurrentIndex < 0 || CurrentIndex >= _items.Count) return null;
                return _items[CurrentIndex];
            }
        }

        public void SetCurrentError(string errorText)
        {
            // Out-of-range indexes, including NoIndex, are ignored silently.
            if (CurrentIndex >= 0 && CurrentIndex < Errors.Count)
                Errors[CurrentIndex]["Error"] = errorText;
        }

        public void ClearCurrentError()
        {
            SetCurrentError(string.Empty);
        }

        public string? GetCurrentError()
        {
            if (CurrentIndex < 0 || CurrentIndex >= Errors.Count) return null;
            Errors[CurrentIndex].TryGetValue("Error", out var v);
            return v;
        }

        // Max consecutive errors before ReloadScreen is requested.
        public int MaxConsecutiveErrors => Math.Max(Errors.Count, 10);
    }
}
