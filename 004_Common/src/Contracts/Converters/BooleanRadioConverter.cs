/*
 * Binds a group of radio buttons to one enum property. Each button passes the name of its enum
 * member as the converter parameter. A button is checked when the bound value equals that member,
 * and writes that member back when checked.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LANTENOR.IDBAnalyzer.Contracts.Converters
{
    public class BooleanRadioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string EnumString = parameter as string;

            if (EnumString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A value that is not a defined member of its enum leaves the button without a value
            // instead of being compared.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            // For example, a bound value Mode.Fast gives true with parameter "Fast" and false with
            // "Slow". Enum.Parse is case-sensitive here, so the parameter must match the member
            // name exactly.
            return Enum.Parse(value.GetType(), EnumString).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string EnumString = parameter as string;

            if (EnumString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // An unchecked button returns DoNothing so it does not overwrite the value set by the
            // button that became checked.
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }

            return Enum.Parse(targetType, EnumString);
        }
    }
}
