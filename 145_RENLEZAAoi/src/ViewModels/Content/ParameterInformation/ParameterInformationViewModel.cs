/*
 * Describes one parameter by name, caption, menu number and parameter number. The values are
 * copied once from the nested Builder and never change, and the display code is computed from the
 * two numbers each time it is read.
 */
namespace RENLEZA.Aoi.ViewModels.Content.ParameterInformation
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

        public string MenuAndParameterNumber
        {
            // D2 and D3 pad with zeros to at least two and three digits, so menu 5 and parameter
            // 12 give "05.012". Wider values are not cut, so menu 123 gives "123.012".
            get => $"{MenuNumber:D2}.{ParameterNumber:D3}";
        }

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
