using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
/// <see cref="IKeyboardTarget"/> that routes actions into an Avalonia <see cref="TextBox"/>.
/// </summary>
public class TextBoxKeyboardTarget : IKeyboardTarget
{
    private readonly TextBox _textBox;

    public TextBoxKeyboardTarget(TextBox textBox)
    {
        _textBox = textBox;
    }

    public void InsertText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        // The selection is removed first and the caret moves to its start, so the insert lands
        // where the selection was. Example: "abcdef" with 1..3 selected, insert "X", gives "aXdef"
        // with the caret at 2.
        var current = _textBox.Text ?? string.Empty;
        int caretIdx = _textBox.CaretIndex;
        int selStart = _textBox.SelectionStart;
        int selEnd = _textBox.SelectionEnd;

        if (selStart != selEnd)
        {
            // Sélection non vide : remplacer texte sélectionné par inserted.
            int begin = Math.Min(selStart, selEnd);
            // Abs and Min allow for a selection made backwards, where SelectionEnd is less than
            // SelectionStart.
            int len = Math.Abs(selEnd - selStart);
            current = current.Remove(begin, len);
            caretIdx = begin;
        }

        // Assigning Text resets the caret, so the caret is set again afterwards to sit just past
        // the inserted text.
        _textBox.Text = current.Insert(caretIdx, text);
        _textBox.CaretIndex = caretIdx + text.Length;
    }

    public void Backspace()
    {
        var current = _textBox.Text ?? string.Empty;
        int selStart = _textBox.SelectionStart;
        int selEnd = _textBox.SelectionEnd;

        if (selStart != selEnd)
        {
            int begin = Math.Min(selStart, selEnd);
            int len = Math.Abs(selEnd - selStart);
            _textBox.Text = current.Remove(begin, len);
            _textBox.CaretIndex = begin;
            return;
        }

        // With no selection and the caret at 0 there is nothing before the caret, and nothing
        // changes.
        if (_textBox.CaretIndex > 0)
        {
            int ci = _textBox.CaretIndex;
            _textBox.Text = current.Remove(ci - 1, 1);
            _textBox.CaretIndex = ci - 1;
        }
    }

    public void Delete()
    {
        int ci = _textBox.CaretIndex;
        var current = _textBox.Text ?? string.Empty;
        // A selection is removed as Backspace removes it.
        if (_textBox.SelectionStart != _textBox.SelectionEnd)
        {
            Backspace();
            return;
        }
        if (ci >= current.Length) return;  // fin du texte, rien à supprimer
        _textBox.Text = current.Remove(ci, 1);
        // The caret is set back to the same index because replacing Text moves it.
        _textBox.CaretIndex = ci;
    }

    public void Enter()
    {
        // Multi-line TextBox : insert a newline.
        // Single-line TextBox (AcceptsReturn=false) : behave like the OS would.
        if (_textBox.AcceptsReturn)
        {
            InsertText("\n");
            return;
        }

        // Single-line : simulate the OS Enter keystroke by firing a synthetic
        // KeyDown with Key.Enter on the TextBox, so that handlers bound to
        // TextBox.KeyDown can react to it.
        RaiseSyntheticKeyDown(Key.Enter);
    }

    public void Space()
    {
        InsertText(" ");
    }

    public void Tab()
    {
        // Multi-line TextBox (AcceptsTab=true) : insert a tab character.
        // Otherwise : simulate the OS Tab keystroke so Tab-handled bindings fire.
        if (_textBox.AcceptsTab)
        {
            InsertText("\t");
            return;
        }

        RaiseSyntheticKeyDown(Key.Tab);
    }

    /// <summary>
    /// Raises a synthetic <see cref="Avalonia.Input.InputElement.KeyDownEvent"/> on
    /// the underlying TextBox. Any control that subscribed to TextBox.KeyDown will
    /// receive it.
    /// </summary>
    private void RaiseSyntheticKeyDown(Key key)
    {
        var args = new KeyEventArgs
        {
            RoutedEvent = InputElement.KeyDownEvent,
            Key = key,
            KeyModifiers = KeyModifiers.None,
            Source = _textBox
        };
        _textBox.RaiseEvent(args);
    }

    public void MoveLeft()
    {
        if (_textBox.CaretIndex > 0) _textBox.CaretIndex--;
    }

    public void MoveRight()
    {
        var text = _textBox.Text ?? string.Empty;
        if (_textBox.CaretIndex < text.Length) _textBox.CaretIndex++;
    }

    public void MoveUp()
    {
        // Move caret up one line keeping the column when possible.
        // When there is no line above, the caret stays where it is.
        var text = _textBox.Text ?? string.Empty;
        int col = _textBox.CaretIndex;

        // Find the '\n' that ends the previous line.
        int lineStart = text.LastIndexOf('\n', Math.Max(0, col - 1));
        if (lineStart < 0) return;  // single-line: nothing to do

        int prevNL = lineStart > 0 ? text.LastIndexOf('\n', lineStart - 1) : -1;
        // Continuing the example, colInLine = 4 - 2 - 1 = 1, prevLineLen = 2 - 0 = 2, and the
        // caret lands at 0 + min(1, 2) = 1.
        int colInLine = col - lineStart - 1;  // chars from current line start to col

        // The previous line starts right after the second-to-last \n (or at 0).
        int prevLineStart = prevNL + 1;
        int prevLineLen = lineStart - prevLineStart;  // exclusive of the \n at lineStart

        // The column is clamped to the length of the previous line, so moving up from a long line
        // never passes that line's '\n'.
        _textBox.CaretIndex = prevLineStart + Math.Min(colInLine, prevLineLen);
    }

    public void MoveDown()
    {
        var text = _textBox.Text ?? string.Empty;
        int col = _textBox.CaretIndex;

        int prevNL = col > 0 ? text.LastIndexOf('\n', col - 1) : -1;
        int colInLine = col - prevNL - 1;

        // A '\n' exactly at the caret ends the current line, so its successor is the next line.
        int nextNL = text.IndexOf('\n', col);
        if (nextNL < 0) return;  // single-line: nothing to do

        int nextLineStart = nextNL + 1;
        int nextNextNL = text.IndexOf('\n', nextLineStart);
        // The last line has no closing '\n', so its length runs to the end of the text.
        int nextLineLen = (nextNextNL < 0 ? text.Length : nextNextNL) - nextLineStart;

        _textBox.CaretIndex = nextLineStart + Math.Min(colInLine, nextLineLen);
    }

    public void MoveHome()
    {
        // Move caret to start of current line (after the previous '\n', or 0).
        var text = _textBox.Text ?? string.Empty;
        int col = _textBox.CaretIndex;
        int prevNL = col > 0 ? text.LastIndexOf('\n', col - 1) : -1;
        _textBox.CaretIndex = prevNL + 1;
    }

    public void MoveEnd()
    {
        // Move caret to end of current line (just before next '\n', or text end).
        var text = _textBox.Text ?? string.Empty;
        int nextNL = text.IndexOf('\n', _textBox.CaretIndex);
        _textBox.CaretIndex = nextNL < 0 ? text.Length : nextNL;
    }

    public void MovePageUp()
    {
        // A page is ten lines.
        for (int i = 0; i < 10; i++) MoveUp();
    }

    public void MovePageDown()
    {
        for (int i = 0; i < 10; i++) MoveDown();
    }

    public void SelectAll()      => _textBox.SelectAll();
    public void Undo()           { if (_textBox.CanUndo) _textBox.Undo(); }
    public void Copy()           => _textBox.Copy();
    public void Cut()            => _textBox.Cut();
    public void Paste()          => _textBox.Paste();
}
