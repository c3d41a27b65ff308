namespace LanreTra
{
    /// <summary>
    /// A pump's pressure and reading of a day (泵口的压力以及流量), the rows of the contract's GetPumpStressByDay. No file held it, and
    /// nothing shows what it holds or where it is read from: the operation answers 501 (README.md).
    /// </summary>
    public class PumpStress
    {
    }
}
