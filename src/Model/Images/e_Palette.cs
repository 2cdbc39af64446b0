/*
 * Names the colour palettes and pairs an index with a temperature.
 */
using System;

namespace WeldaTix.Model.Images
{
    enum e_Palette
    {
        PALETTE_BLACK,
        PALETTE_RAINBOW,
        PALETTE_STEEL,
        PALETTE_RAINBOW1,
        PALETTE_RAINBOW3,
        PALETTE_HOT_AND_COLD,
        PALETTE_FIRE,
        PALETTE_BLACKFUSION,
        /// <summary>
        /// Equals the number of palettes listed above; it is not a palette.
        /// </summary>
        NB_PALETTE_DEFINED
    }

    struct Emplacement
    {
        public int Index;
        public float Temperature;
    }
}
