/*
 * Adds a ribbon tool to the Deploy group, exported through MEF as IProjectRibbonTool, whose
 * command opens the configuration deployment window modally. The text and tooltip come from
 * localized resources, and the device name is inserted into the text.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Drive.RTMoEBusCoupler.UI;
using System;

namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.Commands
{
    [Export(typeof(IProjectRibbonTool))]
    public class DeploySMLFileCommand : IProjectRibbonTool
    {
        public string Text => string.Format(Strings.SR.DeploySMLFileCommand_Text, Strings.SR.IO210BC_Name);

        public ICommand Command
        {
            // Each read builds a new DelegateCommand bound to Execute.
            get { return new DelegateCommand(Execute); }
        }

        public string Group => CommonProjectRibbonToolGroups.Deploy;

        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/Download.png");

        public string ToolTip => Strings.SR.DeploySMLFileCommand_ToolTip;

        private void Execute()
        {
            // ShowDialog blocks here until the user closes the window.
            new DeployConfigurationWindow().ShowDialog();
        }
    }
}
