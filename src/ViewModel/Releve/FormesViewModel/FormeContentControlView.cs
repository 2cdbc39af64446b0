/*
 * Empty abstract ContentControl base shared by the point, polygon, surface and vernier shape
 * views.
 */
using System.Windows.Controls;
using System.Windows;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    abstract class FormeContentControlView : ContentControl
    {
    }
}
