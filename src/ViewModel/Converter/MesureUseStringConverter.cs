using System;
using System.Globalization;
using System.Resources;
using System.Windows.Data;
using WeldaTix.Model.Images.Chunk;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Texte de l'usage d'une mesure Bluetooth (e_BtMeasureUse), dans la langue de l'interface (ou
    /// celle du thread qui crée le rapport).
    /// </summary>
    class MesureUseStringConverter : IValueConverter
    {
        #region Attributs

        private static readonly ResourceManager RmRapport = new ResourceManager("WeldaTix.Ressources.Rapport", typeof(MesureUseStringConverter).Assembly);

        #endregion

        #region Méthodes

        /// <param name="value">e_BtMeasureUse</param>
        /// <param name="parameter">Non utilisé</param>
        /// <returns>Texte de l'usage, chaîne vide si value n'est pas un e_BtMeasureUse</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is e_BtMeasureUse))
                return "";
            switch ((e_BtMeasureUse)value)
            {
                case e_BtMeasureUse.BT_MEAS_UNUSED:
                    return RmRapport.GetString("MesureNonUtilisée");
                case e_BtMeasureUse.BT_MEAS_USED:
                    return RmRapport.GetString("MesureUtilisée");
                case e_BtMeasureUse.BT_MEAS_INFLUENCE:
                    // La mesure remplace la grandeur physique de l'image (température ambiante,
                    // humidité ou distance).
                    return RmRapport.GetString("MesureInfluence");
                default:
                    return RmRapport.GetString("MesureInconnue");
            }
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
