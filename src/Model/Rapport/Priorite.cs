/*
 * Ranks repair priorities from minor to urgent, each tagged with a description string ending in
 * its rank.
 */
using System;
using System.ComponentModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System.Windows;
using System.Xml.Serialization;

namespace WeldaTix.Model.Rapport
{
    #region Enumerations
    /// <summary>
    /// Underlying values run from 0 to 4, one below that rank.
    /// </summary>
    [Serializable]
    enum Priorite
    {
        [Description("PrioritédeRéparationMineure-1")]
        Mineure,
        [Description("PrioritédeRéparationFaible-2")]
        Faible,
        [Description("PrioritédeRéparationMoyenne-3")]
        Moyenne,
        [Description("PrioritédeRéparationHaute-4")]
        Haute,
        [Description("PrioritédeRéparationUrgente-5")]
        Urgente
    }

    #endregion
}
