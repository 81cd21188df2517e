namespace FenveZa.GuidedSetup.Shared.ExtensionMethods
{
    using System;
    using System.Linq;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    public static class ParameterContentViewModelExtensions
    {
        /// <summary>
        /// The parameter view model whose name matches the field name, ignoring case; null when the
        /// content has no parameters or none matches.
        /// </summary>
        public static IParameterViewModel GetParameterViewModel<T>(this IParameterContentViewModel viewModel, T name)
            where T : Enum
            => viewModel.Parameters?.SingleOrDefault(x => string.Equals(x.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase));
    }
}
