/*
 * Shows an element only when the bound count is a positive int, and converts in one direction
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LANTENOR.IDBAnalyzer.Contracts.Converters
{
    public class CountToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int is checked, so 0, negative counts, null and other numeric types
            // such as long all give Collapsed.
            if (value is int)
            {
                var result = (int)value;
                if (result > 0)
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse conversion is not supported, so bindings using this converter must be
            // one-way.
            throw new NotSupportedException();
        }

        #endregion

    }
}
