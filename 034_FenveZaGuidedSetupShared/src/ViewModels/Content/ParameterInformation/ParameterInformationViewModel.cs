/*
 * Describes one parameter by name, caption, menu number and parameter number. It can only be built
 * through its nested Builder.
 */
namespace FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation
{
    public sealed class ParameterInformationViewModel : IParameterInformationViewModel
    {
        private ParameterInformationViewModel(Builder builder)
        {
            Name = builder.Name;
            Caption = builder.Caption;
            MenuNumber = builder.MenuNumber;
            ParameterNumber = builder.ParameterNumber;
        }

        public string Name { get; }

        public string Caption { get; }

        public int MenuNumber { get; }

        public int ParameterNumber { get; }

        /// <summary>
        /// Pads the menu number to two digits and the parameter number to three. For example, menu
        /// 5 and parameter 12 give "05.012". Wider numbers are not cut, so 123 and 4 give
        /// "123.004".
        /// </summary>
        public string MenuAndParameterNumber => $"{MenuNumber:D2}.{ParameterNumber:D3}";

        public class Builder
        {
            public string Name { get; set; }

            public string Caption { get; set; }

            public int MenuNumber { get; set; }

            public int ParameterNumber { get; set; }

            public IParameterInformationViewModel Build()
            {
                return new ParameterInformationViewModel(this);
            }
        }
    }
}
