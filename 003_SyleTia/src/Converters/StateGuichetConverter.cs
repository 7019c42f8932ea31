/*
 * Turns a guichet state, taken either from a named DataRow column or from the bound value itself,
 * into display text. Integer values become GuichetState, and their enum name is looked up in
 * CustomPlayerTrad first; a missing or blank result falls back to Guichet.GetStateGuichetString.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Avalonia.Data.Converters;
using LorveRia.EnumToCommonResx;
using LorsaRo.Enums.Guichet;
using SyleTia.Classes;

namespace SyleTia.Converters
{
    public class StateGuichetConverter : IValueConverter
    {
        public object Convert(
                    object? value,
                    Type targetType,
                    object? parameter,
                    CultureInfo culture)
        {
            var rowValue = value as DataRow;
            var colName = parameter as string;

            // A missing column or a value that is not a row passes the raw value through rather
            // than throwing.
            object? val =
                rowValue != null &&
                colName != null &&
                rowValue.Table != null &&
                rowValue.Table.Columns.Contains(colName)
                    ? rowValue[colName]
                    : value;
            // Null formats to an empty string, fails parsing and goes straight to the fallback.
            if (int.TryParse(
                val as string ??
                System.Convert.ToString(val, CultureInfo.InvariantCulture),
                out int enumValue))
            {
                // The cast is unchecked, so an undefined number such as 99 yields the key "99".
                var state = (GuichetState)enumValue;
                var customTradName = state.ToString();

                // 2️⃣ Trad player en priorité si elle existe
                if (!string.IsNullOrWhiteSpace(customTradName) &&
                    CustomPlayerTrad.TryGetTrad(customTradName, out var customTrad) &&
                    !string.IsNullOrWhiteSpace(customTrad))
                {
                    return customTrad;
                }
            }

            // 3️⃣ Fallback : ResX classique
            return Guichet.GetStateGuichetString(val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
