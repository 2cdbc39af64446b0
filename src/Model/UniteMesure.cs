namespace WeldaTix.Model
{
    /// <summary>
    /// Enumérations des unités de distances des cameras
    /// </summary>
    public enum LengthUnitEnum
    {
       M,
       F,
       /// <summary>
       /// NbValDist is not a unit. Because it is the last member, its value equals the count of
       /// units before it (2), so any new unit has to be inserted before it.
       /// </summary>
       NbValDist
    }

    /// <summary>
    /// Enumérations des unités de températures des cameras
    /// </summary>
    public enum TemperatureUnitEnum
    {
       C,
       F,
       K,
       /// <summary>
       /// NbValTemp counts the units before it (3). It must stay the last member, or that count is
       /// wrong.
       /// </summary>
       NbValTemp
    }
}
