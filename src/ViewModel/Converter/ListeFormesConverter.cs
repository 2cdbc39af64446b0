using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using WeldaTix.ViewModel.Releve.FormesViewModel;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Formes d'une image qui peuvent encore être ajoutées comme graphe à une inspection :
    /// values = { formes de l'image, graphes de l'inspection } → les surfaces (rectangle, ellipse,
    /// polygone) et les lignes qui ne sont pas déjà dans les graphes, dans l'ordre des formes.
    /// Les points n'ont pas de graphe.
    /// </summary>
    class ListeFormesConverter : IMultiValueConverter
    {
        #region Méthodes

        /// <param name="values">{ IEnumerable&lt;FormeViewModel&gt; formes, IEnumerable&lt;FormeViewModel&gt; graphes }</param>
        /// <returns>ObservableCollection&lt;FormeViewModel&gt;, vide si les formes manquent</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<FormeViewModel> resultat = new ObservableCollection<FormeViewModel>();
            IEnumerable<FormeViewModel> formes = values != null && values.Length > 0 ? values[0] as IEnumerable<FormeViewModel> : null;
            IEnumerable<FormeViewModel> graphes = values != null && values.Length > 1 ? values[1] as IEnumerable<FormeViewModel> : null;
            if (formes == null)
                return resultat;

            HashSet<FormeViewModel> dejaAjoutees = graphes == null ? new HashSet<FormeViewModel>() : new HashSet<FormeViewModel>(graphes);
            foreach (FormeViewModel forme in formes)
            {
                // Mêmes types que InspectionViewModel.completeGraphesList.
                if ((forme is SurfaceViewModel || forme is PolylineViewModel) && !dejaAjoutees.Contains(forme))
                    resultat.Add(forme);
            }
            return resultat;
        }

        /// <summary>
        /// Non utilisé.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
