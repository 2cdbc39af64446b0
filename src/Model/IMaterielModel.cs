using WeldaTix.Model.Images;

namespace WeldaTix.Model
{
    /// <summary>
    /// Etablir l'engagement à envoyer une grandeur physique venant du matériel
    /// </summary>
    interface IMaterielModel
    {
        /// <summary>
        /// Implementers hold the current set of physical quantities read from the device. Both get
        /// and set are part of the contract.
        /// </summary>
        GrandeursPhysiques GrandeursPhysiquesActuelles { get; set; }        
    }
}
