/*
 * Turns a bound string tag into a flag: false when it matches the converter parameter, true
 * otherwise, so one tag can switch something off while all others leave it on. Conversion back is
 * not supported.
 */
using System;
using System.Windows.Data;

namespace Dragon_Center.Converters
{

    public class ControlStoryBoardLayout : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or a value or parameter that is not a string, throws and falls to the
            // catch, which also yields true.
            try
            {
                string runTag = (string)value;
                string currentTag = (string)parameter;

                if (runTag.Equals(parameter))
                {
                    return false;
                }
                else
                {
                    return true;

                }
            }
            catch (Exception)
            {
                return true;
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
