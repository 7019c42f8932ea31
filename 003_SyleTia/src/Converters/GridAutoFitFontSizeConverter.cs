/*
 * Binding converter that turns a DataRow into a font size for one column's text, so that the text
 * fits a given width. The column, width, font and start size are fixed when it is built. Convert
 * reads the cell text either through an optional inner converter or straight from the row, then
 * passes it to FontSizeOptimizerHelper.CalcFontSizeForWidth. Whenever the value is not a DataRow,
 * the text is null or empty, or reading fails, the start size comes back unchanged. It works one
 * way only.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using SyleTia.Classes.Helper;
using System;
using System.Data;
using System.Globalization;

namespace SyleTia.Converters;

/// <summary>
/// Bindings insensibles (B-59) : le TextBlock est déjà remplacé au changement de ligne, mais le premier binding
/// peut encore évaluer l’ancienne DataRow puis la nouvelle pendant le même DataGrid.Refresh().
/// On évite donc d’indexer la colonne sur une row detached.
/// </summary>
public sealed class GridAutoFitFontSizeConverter : IValueConverter
{
    private readonly string _columnName;
    private readonly double _maxWidth;
    private readonly FontFamily _fontFamily;
    private readonly FontWeight _fontWeight;
    private readonly double _startSize;
    /// <summary>
    /// Optional converter called with the row as value and the column name as parameter, the same
    /// shape DataRowViewColumnNameConverter accepts; when set, it fully replaces direct column
    /// indexing.
    /// </summary>
    private readonly IValueConverter? _textConverter;

    public GridAutoFitFontSizeConverter(string columnName, double maxWidth, FontFamily fontFamily, FontWeight fontWeight, double startSize)
        : this(columnName, maxWidth, fontFamily, fontWeight, startSize, null)
    {
    }

    public GridAutoFitFontSizeConverter(string columnName, double maxWidth, FontFamily fontFamily, FontWeight fontWeight, double startSize, IValueConverter? textConverter)
    {
        _columnName = columnName;
        _maxWidth = maxWidth;
        _fontFamily = fontFamily;
        _fontWeight = fontWeight;
        _startSize = startSize;
        _textConverter = textConverter;
    }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture)
    {
        if (value is not DataRow row || string.IsNullOrEmpty(_columnName))
        {
            return _startSize;
        }

        String? stringValue;
        if (_textConverter != null)
        {
            // Every exception here falls back to the start size, not just the row-state ones
            // caught on the direct path.
            try
            {
                var converted = _textConverter.Convert(row, typeof(String), _columnName, culture ?? CultureInfo.CurrentCulture);
                stringValue = System.Convert.ToString(converted, culture ?? CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return _startSize;
            }
            return string.IsNullOrEmpty(stringValue)
                ? _startSize
                : FontSizeOptimizerHelper.CalcFontSizeForWidth(stringValue, _fontFamily, _fontWeight, _startSize, _maxWidth);
        }

        try
        {
            // Indexing throws ArgumentException for an unknown column, and the two row-state
            // exceptions for deleted or detached rows; each one maps to the start size below.
            var raw = row[_columnName];
            if (raw == null || raw == DBNull.Value)
            {
                return _startSize;
            }

            stringValue = System.Convert.ToString(raw, culture ?? CultureInfo.CurrentCulture);
        }
        catch (ArgumentException)
        {
            return _startSize;
        }
        catch (DeletedRowInaccessibleException)
        {
            return _startSize;
        }
        catch (RowNotInTableException)
        {
            return _startSize;
        }

        if (string.IsNullOrEmpty(stringValue))
        {
            return _startSize;
        }

        return FontSizeOptimizerHelper.CalcFontSizeForWidth(stringValue, _fontFamily, _fontWeight, _startSize, _maxWidth);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotSupportedException();
    }
}
