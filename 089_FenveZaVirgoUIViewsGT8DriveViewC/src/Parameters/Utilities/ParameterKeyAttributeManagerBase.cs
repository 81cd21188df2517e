namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities
{
    using System;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

    /// <summary>
    /// Generic base class for retrieving specific attributes for enum values.
    /// </summary>
    /// <typeparam name="TParameterKey">The type of the parameter key.</typeparam>
    public abstract class ParameterKeyAttributeManagerBase<TParameterKey> where TParameterKey : struct, IConvertible
    {
        /// <summary>
        /// Runs once per closed TParameterKey type, before any static member is used. The struct,
        /// IConvertible constraint also admits non-enum types such as int. An exception here
        /// surfaces as TypeInitializationException on every access.
        /// </summary>
        static ParameterKeyAttributeManagerBase()
        {
            EnumTypeManager.ValidateEnumType<TParameterKey>();
        }

        /// <summary>
        /// Gets the parameter key attribute.
        /// </summary>
        /// <typeparam name="TOptionsAttribute">The type of the options attribute.</typeparam>
        /// <param name="parameterKey">The parameter key.</param>
        protected static TOptionsAttribute GetParameterKeyAttribute<TOptionsAttribute>(TParameterKey parameterKey) where TOptionsAttribute : Attribute
        {
            return EnumAttributeManager<TParameterKey>.GetAttribute<TOptionsAttribute>(parameterKey);
        }
    }
}
