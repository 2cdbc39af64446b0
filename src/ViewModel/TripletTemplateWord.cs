/*
 * Serializable value type holding three strings; each assignment copies all three together.
 */
using System;

namespace WeldaTix.ViewModel
{
    [Serializable]
    internal struct TripletTemplateWord
    {
        public string NomModele { get; set; }
        public string PageDeGarde { get; set; }
        public string Inspection { get; set; }
    }
}
