namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Type codes of the properties every menu and parameter carries. String is the code
    /// Parameter.AddDefaultParameters gives the same Image and MetaData entries.
    /// </summary>
    public enum RequiredPropertyType : byte
    {
        String = 8
    }
}
