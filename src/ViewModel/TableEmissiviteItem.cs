/*
 * Value type for one row, holding three settable strings: Materiau, Valeur and Etat.
 */
using System.Windows.Controls;
using System.Windows;
using WeldaTix.ViewModel;

namespace WeldaTix.ViewModel
{
    public struct TableEmissiviteItem
    {
        public string Materiau { get; set; }
        public string Valeur { get; set; }
        public string Etat { get; set; }
    }
}
