using System;
using System.Windows.Data;

namespace OBDATEC
{
	/// <summary>
	/// 检测日期 "yyyy-MM-dd" 文本与 DateTime 互转
	/// </summary>
	public class TestDayConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// Unparsable or empty text gives DateTime.MinValue (ShareElement.StrToDateTime).
			return ShareElement.StrToDateTime(value as string);
		}
		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			if (value is DateTime)
			{
				return ShareElement.DateTimeToStr((DateTime)value, 0);
			}
			return string.Empty;
		}
	}
}
