namespace FenveZa.GuidedSetup.FastStart.Fields.Speed
{
    /// <summary>
    /// This fields are used to by the XAML and in the C# to present the correct parameters
    /// for the XAML to bind to and to be later reconized in the C# as the appropriate type.
    /// </summary>
    public enum AccelerationField
    {
        /// <summary>
        /// Members are passed as the type argument to the model factory, which builds one parameter
        /// model per field.
        /// </summary>
        AccelRate1,
        DecelRate1
    }
}
