/*
 * Converts between the model's Couleur colour and a WPF SolidColorBrush in both directions,
 * copying the alpha, red, green and blue channels unchanged, and throws for any other input type.
 */
using System.Windows.Data;
using System.Windows.Media;
using System;
using WeldaTix.Model.Images;

/// <summary>
/// Converters pour les couleurs
/// </summary>
namespace WeldaTix.ViewModel.Converter
{
    public class ColorToSolidColorBrushValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The nullable cast yields no value for any type other than Couleur, which falls
            // through to the exception.
            var color = value as Couleur?;
            if (color.HasValue)
            {
                // The brush keeps Couleur's A, which ConvertBack reads back.
                return new SolidColorBrush(Color.FromArgb(color.Value.A,color.Value.R,color.Value.G,color.Value.B));
            }

            // For a null value, GetType throws NullReferenceException before this message is
            // built.
            throw new InvalidOperationException("Unsupported type [" + value.GetType() + "]");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var brush = value as SolidColorBrush;
            if (brush != null)
            {
                return new Couleur() { A = brush.Color.A, R = brush.Color.R, G= brush.Color.G , B=brush.Color.B };
            }

            throw new InvalidOperationException("Unsupported type [" + value.GetType() + "]");
        }
    }
}
