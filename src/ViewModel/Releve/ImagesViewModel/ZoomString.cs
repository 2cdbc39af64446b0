namespace WeldaTix.ViewModel.Releve.ImagesViewModel
{

    /// <summary>
    /// Struct attaché au zoom d'une image. Permet de stocker les informations du zoom du contrôle et d'ajuster automatiquement en fonction du numéro de l'image
    /// </summary>
    [System.Serializable()]
    internal struct ZoomString
    {
        /// <summary>
        /// Chaîne de caractères contenant les informations du ZoomControl correspondant (Exemple : "FocusPointX=64.5234791134656;FocusPointY=77.4697158671864;Zoom=48.7158928203852;RatioOnWidth=-1.00967585692467;RatioOnHeight=1.01565800859715")
        /// </summary>
        public string zoomString { get; set; }
    }

}
