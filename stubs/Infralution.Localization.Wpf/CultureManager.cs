// Stand-in for the Infralution.Localization.Wpf library: only the members WeldaTix calls, written from its calls.
using System.Globalization;
using System.Threading;

namespace Infralution.Localization.Wpf
{
    /// <summary>Culture de l'interface : la lire ou la changer passe par le thread courant (les ResourceManager s'en servent).</summary>
    public static class CultureManager
    {
        public static CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set { Thread.CurrentThread.CurrentUICulture = value; }
        }
    }
}
