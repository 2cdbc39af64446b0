/*
 * Exposes current physical quantities and a two-dimensional temperature array, with statistics and
 * refresh.
 */
namespace WeldaTix.ViewModel.Releve
{
    interface IMaterielViewModel
    {
        GrandeursPhysiquesViewModel GrandeursPhysiquesActuelles { get; }
        float[,] TemperaturesActuelles { get; }
        void CalculerStatMateriel();
        void MiseAJoursDeTout();
    }
}
