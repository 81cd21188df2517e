namespace FenveZa.Units.Codes
{
    /// <summary>
    /// Parameter unit ids (IParameter.UnitId). 58 is the motor poles unit (see 013's ParameterToUnitSymbolConverter).
    /// </summary>
    public enum Unit
    {
        NoYesLp = 58
    }
}
