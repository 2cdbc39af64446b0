/*
 * Serializable four-byte colour with alpha, red, green and blue channels.
 */
using System;

namespace WeldaTix.Model.Images
{
    [Serializable]
    public struct Couleur
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;
    }
}
