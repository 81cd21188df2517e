/*
 * Raises an error while the supplied configuration reports IsValid false, re-evaluated on Activate
 * and on each IsValid change once subscribed. The configuration comes from the constructor, so
 * Initialise has nothing to read from the host.
 */
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	using System.ComponentModel;


	public class ValidConfigurationCondition : ErrorCondition
	{
		/// <summary>
		/// Fixed for the life of the condition; Activate reads IsValid from it, so it must not be
		/// null.
		/// </summary>
		readonly IConfiguration _configuration;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public ValidConfigurationCondition(IConfiguration configuration)
		{
			_configuration = configuration;
		}

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
		}

		public override void Activate()
		{
			Configuration_OnIsValidChanged(this, new PropertyChangedEventArgs("IsValid"));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				PropertyChangedEventManager.RemoveHandler(_configuration, Configuration_OnIsValidChanged, "IsValid");
				PropertyChangedEventManager.AddHandler(_configuration, Configuration_OnIsValidChanged, "IsValid");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_configuration, Configuration_OnIsValidChanged, "IsValid");
			}
		}

		private void Configuration_OnIsValidChanged(object sender, PropertyChangedEventArgs e)
		{
			// Example: IsValid false gives the error message and triggers; true clears both.
			bool isError = !_configuration.IsValid;

			Logger.Debug("Configuration.isValid changed to {0}", _configuration.IsValid);

			Message = isError ? SR.InvalidConfigurationCondition_ErrorMessage : "";
			IsTriggered = isError;
		}
	}
}
