/*
 * Binds an int property to editable text: Convert formats the boxed int, and ConvertBack parses
 * the text back.
 */
using System;
using System.Windows.Data;

namespace OBDATEC
{
	public class Int32ToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			return ((int)value).ToString();
		}
		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			int iTmpValue;
			// Input that is not a string, or does not parse (such as empty text or "1.5"), becomes
			// 0.
			if (int.TryParse(value as string, out iTmpValue))
			{
				return iTmpValue;
			}
			else
				return 0;
		}
	}
}
