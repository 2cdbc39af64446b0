using System;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Type de curseur enregistré par la caméra (champ cursType du bloc daTA), comparé à
    /// ChunkData.CursType dans ImageIR.AffichageCurseur.
    /// </summary>
    public enum e_cursorType
    {
        /// <summary>Automatique : marqueurs du minimum et du maximum</summary>
        CurAuto = 0,
        /// <summary>Point</summary>
        CurPoint = 1,
        /// <summary>Carré centré sur le curseur</summary>
        CurSquare = 2,
        /// <summary>Ligne horizontale avec un vernier</summary>
        CurLine = 3,
        /// <summary>Isotherme</summary>
        CurIso = 4,
        /// <summary>Aucun curseur</summary>
        CurNone = 5
    }
}
