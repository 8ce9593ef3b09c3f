/*
 * Maps a bool to visibility for binding: true shows the element, and false collapses it so it
 * takes no layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace LANTENOR.IDBAnalyzer.Contracts.Converters
{
	[ValueConversion(typeof(Visibility), typeof(bool))]
	public class BooleanVisibilityConverter : IValueConverter
	{

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return ((bool)value == true) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only Visible maps back to true; Hidden and Collapsed both give false. Null or
			// non-bool input to Convert throws on the cast.
			return ((Visibility)value == Visibility.Visible);
		}

		#endregion
	}
}
