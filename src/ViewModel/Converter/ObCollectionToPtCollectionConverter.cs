using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Copie une collection de points (ObservableCollection&lt;Point&gt;) dans une PointCollection
    /// pour Polyline.Points.
    /// </summary>
    class ObCollectionToPtCollectionConverter : IValueConverter
    {
        #region Méthodes

        /// <param name="value">Points de la forme (toute IEnumerable&lt;Point&gt;)</param>
        /// <returns>Nouvelle PointCollection, vide si value est null</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<Point> points = value as IEnumerable<Point>;
            return points == null ? new PointCollection() : new PointCollection(points);
        }

        /// <summary>
        /// Non utilisé (liaison à sens unique).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
