/*
 * Code-behind for the triggers tab. A command resets both start and stop triggers to their
 * no-trigger modes. A Channels dependency property follows the channel list of the current scope
 * definition.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Scope;
using FenveZa.Setup.Controls.Scope.Properties;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
	public partial class TriggersTab : ScopeTab
	{
		public ICommand ClearTriggersCommand { get; set; }

		/// <summary>
		/// Registered without metadata, so Channels is null until a definition supplies one.
		/// </summary>
		public static readonly DependencyProperty ChannelsProperty =
			DependencyProperty.Register(nameof(Channels),
				typeof(IEnumerable<ChannelViewModel>),
				typeof(TriggersTab));

		public IEnumerable<ChannelViewModel> Channels
		{
			get { return (IEnumerable<ChannelViewModel>)base.GetValue(ChannelsProperty); }
			set { base.SetValue(ChannelsProperty, value); }
		}

		public TriggersTab()
		{
			this.InitializeComponent();

			// The command is created after InitializeComponent.
			this.ClearTriggersCommand = new DelegateCommand(this.ClearTriggers);
		}

		private void ClearTriggers()
		{
			// Only the trigger modes are reset; other trigger settings stay as they were.
			this.ScopeDefinition.StartTrigger.TriggerMode = StartTriggerMode.NoStartTrigger;
			this.ScopeDefinition.StopTrigger.TriggerMode = StopTriggerMode.NoStopTrigger;
		}

		protected override void OnScopeDefinitionChanged(ScopeDefinition oldDefinition, ScopeDefinition newDefinition)
		{
			base.OnScopeDefinitionChanged(oldDefinition, newDefinition);
			// Channels becomes null when the new definition is null.
			this.Channels = newDefinition?.Channels;
		}
	}
}
