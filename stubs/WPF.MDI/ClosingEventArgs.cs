// Stand-in for the WPF.MDI library: only the members WeldaTix calls, written from its calls.
using System.Windows;

namespace WPF.MDI
{
    /// <summary>Arguments de MdiChild.Closing : un gestionnaire qui met Cancel à true garde la fenêtre ouverte.</summary>
    public class ClosingEventArgs : RoutedEventArgs
    {
        public ClosingEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        public bool Cancel { get; set; }
    }
}
