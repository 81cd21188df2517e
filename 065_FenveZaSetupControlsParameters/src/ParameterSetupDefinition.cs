using System.Collections.ObjectModel;

using FenveZa.Parameters;

namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// A class for defining the header and parameters for a setup control.
    /// </summary>
    public class ParameterSetupDefinition
    {
        /// <summary>
        /// Gets or sets the header for this setup.
        /// </summary>
        public string SetupHeader
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parameters for this setup.
        /// </summary>
        public ObservableCollection<IParameter> SetupParameters
        {
            get;
            set;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ParameterSetupDefinition" /> class.
        /// </summary>
        /// <param name="header">The header for this setup.</param>
        /// <param name="setupParameters">The parameters for this setup.</param>
        public ParameterSetupDefinition(string header, ObservableCollection<IParameter> setupParameters)
        {
            this.SetupHeader = header;
            this.SetupParameters = setupParameters;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ParameterSetupDefinition" /> class.
        /// </summary>
        public ParameterSetupDefinition()
        {
        }
    }
}
