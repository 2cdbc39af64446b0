/*
 * Value types holding an X,Y position with one byte, and four values of one generic type T.
 */
using System;

namespace WeldaTix.Fusion
{
    public struct PositionMatrice
    {
        public int X;
        public int Y;
        public Byte Value;
    }

    public struct StatsMatrice<T>
    {
        public T Moyenne;
        public T Maximal;
        public T Minimal;
        public T Valeur75;
    }
}
