/*
 * Turns each virtual-keyboard action into a JavaScript snippet that runs in the hosted page
 * against document.activeElement. Every public action goes through RunScript, which drops the call
 * when the adapter is not ready or no page is loaded, and otherwise starts the script without
 * awaiting it. The method therefore returns before the page has acted. Editing actions use
 * execCommand. Navigation keys dispatch synthetic keydown/keyup events and then move the caret or
 * scroll themselves, because synthetic events do not trigger the browser's built-in handling.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
/// <see cref="IKeyboardTarget"/> that routes actions into an <see cref="IWebBrowserAdapter"/>.
/// The browser is driven via <c>document.execCommand</c> and synthetic keyboard events inside
/// the loaded page context, which updates the focused input/textarea without requiring DOM
/// references to be resolved on the C# side.
/// </summary>
public class BrowserKeyboardTarget : IKeyboardTarget
{
    /// <summary>
    /// Readiness is checked on each call rather than in the constructor, so a target can be created
    /// before the page has loaded.
    /// </summary>
    private readonly IWebBrowserAdapter _browser;

    public BrowserKeyboardTarget(IWebBrowserAdapter browser)
    {
        _browser = browser;
    }

    /// <summary>
    /// Fire-and-forget JS snippet executor; a faulted script is reported and swallowed.
    /// Nothing runs while the browser is not ready or the page is not loaded.
    /// </summary>
    private void RunScript(string caller, string script)
    {
        // A key pressed while either flag is false is discarded, not queued for later.
        if (!_browser.IsReady || !_browser.IsPageLoaded) return;

        // The continuation runs only for a faulted task, so a successful or cancelled script
        // reports nothing. GetBaseException unwraps the AggregateException so that the underlying
        // error is what gets reported.
        _ = _browser.ExecuteScriptAsync(script).ContinueWith(t =>
        {
            PlayerErrorHelper.SendError(
                $"KeyboardManager.BrowserKeyboardTarget.{caller} script failed",
                t.Exception?.GetBaseException());
        }, TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Because the serialized literal escapes quotes, backslashes and control characters, user text
    /// cannot end the string early and run as script.
    /// </summary>
    public void InsertText(string text)
    {
        // The text is serialized as a JSON string literal so it is safely quoted in the script.
        RunScript("InsertText", $"document.execCommand('insertText', false, {JsonSerializer.Serialize(text)})");
    }

    public void Backspace()
    {
        // 'delete' is execCommand's backward delete, which removes the selection or the character
        // before the caret, as Backspace does.
        RunScript("Backspace", "document.execCommand('delete', false, null)");
    }

    public void Delete()
    {
        // 'forwardDelete' removes the selection or the character after the caret.
        RunScript("Delete", "document.execCommand('forwardDelete', false, null)");
    }

    /// <summary>
    /// keyup is dispatched even when keydown was cancelled, so page listeners always see a matching
    /// pair. keypress is sent only on the unhandled path.
    /// </summary>
    public void Enter()
    {
        // Dispatches keydown/keypress/keyup for Enter on the focused element. If a page
        // handler calls preventDefault on keydown, its decision is respected; otherwise the
        // default effect is simulated (newline in a textarea, form submit for an input).
        RunScript("Enter", @"
                (function() {
                    var el = document.activeElement;
                    if (!el) return;
                    function mk(type) {
                        return new KeyboardEvent(type, {
                            bubbles: true, cancelable: true,
                            key: 'Enter', code: 'Enter',
                            keyCode: 13, which: 13
                        });
                    }
                    // Dispatch keydown : si un handler (ex. chatbot Dydu/Crisp) appelle
                    // preventDefault, l'envoi du message est géré → on s'arrête là.
                    // Sinon (ex. textarea standard sans handler), on simule l'effet
                    // par défaut nous-mêmes car les events synthétiques JS ne déclenchent
                    // PAS les actions natives du navigateur (insert \n, submit form).
                    var notHandled = el.dispatchEvent(mk('keydown'));
                    if (notHandled) {
                        el.dispatchEvent(mk('keypress'));  // legacy listeners
                        if (el.tagName === 'TEXTAREA') {
                            document.execCommand('insertText', false, '\n');
                        } else if (el.tagName === 'INPUT' && el.form) {
                            if (el.form.requestSubmit) el.form.requestSubmit();
                            else el.form.submit();
                        }
                    }
                    el.dispatchEvent(mk('keyup'));
                })();
            ");
    }

    public void Space()
    {
        // Reusing InsertText gives the space the same quoting and readiness checks as typed text.
        InsertText(" ");
    }

    /// <summary>
    /// Focus does not move on this path. For an INPUT, an unhandled Tab produces only the keydown
    /// and keyup events.
    /// </summary>
    public void Tab()
    {
        // Simulate Tab keystroke: dispatch keydown (pages can hook it); if it is not
        // handled and the focused element is a TEXTAREA, insert a tab character; then keyup.
        RunScript("Tab", @"
                (function() {
                    var el = document.activeElement;
                    if (!el) return;
                    function mk(type) {
                        return new KeyboardEvent(type, {
                            bubbles: true, cancelable: true,
                            key: 'Tab', code: 'Tab',
                            keyCode: 9, which: 9
                        });
                    }
                    var notHandled = el.dispatchEvent(mk('keydown'));
                    if (notHandled && (el.tagName === 'TEXTAREA' || el.tagName === 'INPUT')) {
                        // Pas de focus traversal natif via JS — on insère juste un \t
                        // dans la textarea (comportement sensé pour saisie de code).
                        // Pour un input, le \t n'a pas de sens → no-op silencieux.
                        if (el.tagName === 'TEXTAREA')
                            document.execCommand('insertText', false, '\t');
                    }
                    el.dispatchEvent(mk('keyup'));
                })();
            ");
    }

    /// <summary>
    /// delta is written into the script as a literal, so +1 appears as 1 and -1 as -1.
    /// </summary>
    public void MoveLeft() => DispatchAndMoveCaret("ArrowLeft", 37, delta: -1);
    public void MoveRight() => DispatchAndMoveCaret("ArrowRight", 39, delta: +1);

    /// <summary>
    /// Unlike Enter and Tab, the result of dispatching keydown is not checked, so the caret moves
    /// even if a page handler cancelled the event. The new position is selectionStart + delta,
    /// clamped to the range 0 to value.length, and any selection collapses. Example: value "abc"
    /// with caret 0 and delta -1 gives -1, which clamps to 0. A selection from 2 to 5 with MoveLeft
    /// gives a caret at 1.
    /// </summary>
    private void DispatchAndMoveCaret(string keyName, int keyCode, int delta)
    {
        RunScript(nameof(DispatchAndMoveCaret), $@"
                (function() {{
                    var el = document.activeElement;
                    if (!el) return;
                    el.dispatchEvent(new KeyboardEvent('keydown', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                    if ((el.tagName === 'INPUT' || el.tagName === 'TEXTAREA')
                        && typeof el.selectionStart === 'number') {{
                        var pos = el.selectionStart + ({delta});
                        if (pos < 0) pos = 0;
                        if (pos > (el.value || '').length) pos = (el.value || '').length;
                        el.setSelectionRange(pos, pos);
                    }}
                    el.dispatchEvent(new KeyboardEvent('keyup', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                }})();
            ");
    }

    public void MoveUp() => DispatchVerticalNav("ArrowUp", 38, up: true);
    public void MoveDown() => DispatchVerticalNav("ArrowDown", 40, up: false);

    /// <summary>
    /// The caret moves only in a TEXTAREA; other elements receive just the key events. The up flag
    /// is baked into the script as a literal true or false, so each key runs a fixed branch.
    /// </summary>
    private void DispatchVerticalNav(string keyName, int keyCode, bool up)
    {
        // Trace with v = "ab\ncdef\ngh" and caret 6: prevNL is 2 and col is 3. Up finds prevPrev =
        // -1, lineStart 0 and lineLen 2, giving newPos 0 + min(3, 2) = 2. Down finds nextNL 7,
        // nextLineStart 8 and lineLen 10 - 8 = 2, giving newPos 10. On the first line Up goes to
        // 0; on the last line Down goes to v.length.
        RunScript(nameof(DispatchVerticalNav), $@"
                (function() {{
                    var el = document.activeElement;
                    if (!el) return;
                    el.dispatchEvent(new KeyboardEvent('keydown', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                    if (el.tagName === 'TEXTAREA' && typeof el.selectionStart === 'number') {{
                        var v = el.value || '';
                        var caret = el.selectionStart;
                        var prevNL = v.lastIndexOf('\n', caret - 1);
                        var col = caret - prevNL - 1;
                        var newPos;
                        if ({(up ? "true" : "false")}) {{
                            if (prevNL < 0) {{ newPos = 0; }}
                            else {{
                                var prevPrev = v.lastIndexOf('\n', prevNL - 1);
                                var lineStart = prevPrev + 1;
                                var lineLen = prevNL - lineStart;
                                newPos = lineStart + Math.min(col, lineLen);
                            }}
                        }} else {{
                            var nextNL = v.indexOf('\n', caret);
                            if (nextNL < 0) {{ newPos = v.length; }}
                            else {{
                                var nextLineStart = nextNL + 1;
                                var nextNextNL = v.indexOf('\n', nextLineStart);
                                var lineLen = (nextNextNL < 0 ? v.length : nextNextNL) - nextLineStart;
                                newPos = nextLineStart + Math.min(col, lineLen);
                            }}
                        }}
                        el.setSelectionRange(newPos, newPos);
                    }}
                    el.dispatchEvent(new KeyboardEvent('keyup', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                }})();
            ");
    }

    public void MoveHome() => DispatchLineEdge("Home", 36, home: true);
    public void MoveEnd() => DispatchLineEdge("End", 35, home: false);

    /// <summary>
    /// This also works in an INPUT: with no newline, Home lands on 0 and End on value.length.
    /// </summary>
    private void DispatchLineEdge(string keyName, int keyCode, bool home)
    {
        // With v = "ab\ncdef\ngh" and caret 6, Home finds the newline at 2 and sets pos 3. End
        // finds the newline at 7 and sets pos 7, just before it.
        RunScript(nameof(DispatchLineEdge), $@"
                (function() {{
                    var el = document.activeElement;
                    if (!el) return;
                    el.dispatchEvent(new KeyboardEvent('keydown', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                    if ((el.tagName === 'INPUT' || el.tagName === 'TEXTAREA')
                        && typeof el.selectionStart === 'number') {{
                        var v = el.value || '';
                        var caret = el.selectionStart;
                        var pos;
                        if ({(home ? "true" : "false")}) {{
                            var prevNL = v.lastIndexOf('\n', caret - 1);
                            pos = prevNL + 1;
                        }} else {{
                            var nextNL = v.indexOf('\n', caret);
                            pos = nextNL < 0 ? v.length : nextNL;
                        }}
                        el.setSelectionRange(pos, pos);
                    }}
                    el.dispatchEvent(new KeyboardEvent('keyup', {{ bubbles: true, cancelable: true, key: '{keyName}', code: '{keyName}', keyCode: {keyCode}, which: {keyCode} }}));
                }})();
            ");
    }

    /// <summary>
    /// Only keydown is sent here, with no keyup. The caret is not moved; instead the focused
    /// element scrolls by one visible height (clientHeight).
    /// </summary>
    public void MovePageUp()
    {
        // Math.max keeps scrollTop from going below 0. For example, scrollTop 150 with
        // clientHeight 400 becomes 0.
        RunScript(nameof(MovePageUp), @"
                (function() {
                    var el = document.activeElement;
                    if (!el) return;
                    el.dispatchEvent(new KeyboardEvent('keydown', { bubbles: true, cancelable: true, key: 'PageUp', code: 'PageUp', keyCode: 33, which: 33 }));
                    if (el.scrollTop !== undefined) el.scrollTop = Math.max(0, el.scrollTop - el.clientHeight);
                })();
            ");
    }

    public void MovePageDown()
    {
        // The code sets no upper bound; scrolling past the end is left to the browser's own
        // clamping of scrollTop.
        RunScript(nameof(MovePageDown), @"
                (function() {
                    var el = document.activeElement;
                    if (!el) return;
                    el.dispatchEvent(new KeyboardEvent('keydown', { bubbles: true, cancelable: true, key: 'PageDown', code: 'PageDown', keyCode: 34, which: 34 }));
                    if (el.scrollTop !== undefined) el.scrollTop += el.clientHeight;
                })();
            ");
    }

    /// <summary>
    /// These commands act on the page's current focus and selection. Whether copy, cut and paste
    /// take effect is decided by the browser's own execCommand rules.
    /// </summary>
    public void SelectAll() => RunScript(nameof(SelectAll), "document.execCommand('selectAll', false, null)");
    public void Undo() => RunScript(nameof(Undo), "document.execCommand('undo', false, null)");
    public void Copy() => RunScript(nameof(Copy), "document.execCommand('copy', false, null)");
    public void Cut() => RunScript(nameof(Cut), "document.execCommand('cut', false, null)");
    public void Paste() => RunScript(nameof(Paste), "document.execCommand('paste', false, null)");
}
