/*
 * Binds a FormesTypes value to a boolean per target shape type given as the converter parameter:
 * true when the bound value equals it, and a true value converts back to that type.
 */
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

/// <summary>
/// Converter pour les boutons de sélection des formes, pour bind les booléens avec les enumérations
/// </summary>
namespace WeldaTix.ViewModel.Converter
{
    class FormeTypeBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as FormesTypes?;
            var targetValue = parameter as FormesTypes?;

            // Null or non-FormesTypes values give false.
            return enumValue.HasValue && targetValue.HasValue && value.Equals(targetValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var boolValue = value as bool?;
            var targetvalue = parameter as FormesTypes?;
            // False, or a missing parameter, writes FormesTypes.NoneType back to the source.
            return boolValue.HasValue && boolValue.Value && targetvalue.HasValue ? targetvalue.Value : FormesTypes.NoneType;
        }
    }
}
