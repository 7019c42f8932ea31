/*
 * One-way binding converter that reads one column from a DataRow, taking the binding parameter as
 * the column name; any other value or parameter gives null, and ConvertBack throws.
 */
using Avalonia.Data.Converters;
using System;
using System.Data;
using System.Globalization;

namespace SyleTia.Converters;

public class DataRowViewColumnNameConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is DataRow dataRow && parameter is string columnName)
        {
            return dataRow[columnName];
        }
        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
