namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.TemplateSelectors
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

    #endregion

    /// <summary>
    /// A TemplateSelector that forces content to be rendered according to the type of params. Created according to MSDN documentation :
    /// http://msdn.microsoft.com/en-us/library/system.windows.controls.datatemplateselector.aspx
    /// </summary>
    public class ParameterValueTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the Bit parameter data template.
        /// </summary>
        public DataTemplate BitParameterDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Enum parameter data template.
        /// </summary>
        public DataTemplate EnumParameterDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Numeric parameter data template.
        /// </summary>
        public DataTemplate NumericParameterDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Binary parameter data template.
        /// </summary>
        public DataTemplate BinaryParameterDataTemplate { get; set; }

        /// <summary>
        /// Used for any item implementing IPointerParameter, whatever its parameter type.
        /// </summary>
        public DataTemplate PointerParameterDataTemplate { get; set; }

        /// <summary>
        /// The select template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>The <see cref="DataTemplate" />.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //Check if this is a pointer parameter.
            if (item is IPointerParameter)
            {
                // Pointers are tested before the general IParameter branch, so a pointer never
                // falls through to the type-based templates.
                return this.PointerParameterDataTemplate;
            }

            IParameter parameter = item as IParameter;
            if (parameter != null)
            {
                switch (parameter.Type)
                {
                    case ParameterType.Bit:
                        return this.BitParameterDataTemplate;
                    case ParameterType.Enum:
                        return this.EnumParameterDataTemplate;
                    case ParameterType.Numeric:
                        // A numerical parameter shown in binary gets its own template. Every other
                        // display format uses the numeric one.
                        if (parameter.DisplayFormat == (int)FenveZa.Parameters.Values.ParameterDisplayFormat.Binary)
                        {
                            return this.BinaryParameterDataTemplate;
                        }

                        return this.NumericParameterDataTemplate;
                }
            }

            // Reached for non-parameter items and unhandled parameter types. A null result lets
            // WPF fall back to its default template choice.
            return null;
        }
    }
}
