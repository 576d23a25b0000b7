/*
 * Multi-value converter that returns true when the profile bound first has a sub-profile whose Id
 * equals the Guid bound second, and false otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using QuasaNo.Models;

namespace QuasaNo.Converters
{
    public class IsProfileOwnerOfProfileMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding source not yet resolved yields false instead of attempting the casts
            // below.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return false;
            }

            var profile = values.FirstOrDefault() as Profile;
            // A missing or null second value becomes Guid.Empty, which the next check treats as no
            // match.
            var itemProfileName = (Guid) (values.Skip(1).FirstOrDefault() ?? Guid.Empty);

            if (profile == null || itemProfileName == Guid.Empty)
            {
                return false;
            }

            // For example, a profile with sub-profiles {A, B} gives true for B and false for C.
            return profile.SubProfiles.Any(sp => sp.Id == itemProfileName);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
