/*
 * Binds a float property to editable text: Convert formats the boxed float, and ConvertBack parses
 * the text back.
 */
using System;
using System.Windows.Data;

namespace OBDATEC
{
	public class FloatToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			return ((float)value).ToString();
		}
		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			float fTmpValue;
			// Input that is not a string, or does not parse (such as empty text), becomes 0
			// instead of a binding error.
			if (float.TryParse(value as string, out fTmpValue))
			{
				return fTmpValue;
			}
			else
				return 0f;
		}
	}
}
