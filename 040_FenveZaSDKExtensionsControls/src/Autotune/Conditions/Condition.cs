using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using NLog;



namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
	/// <summary>
	/// Implementation of ICondition
	/// </summary>
	public abstract class Condition : BindableBase, ICondition
	{
		/// <summary>
		/// One logger shared by all conditions; entries name the concrete type through GetType().
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private string _message;
		/// <summary>
		/// Contains information about the triggered condition, only used if triggered.
		/// </summary>
		public string Message
		{
			get
			{
				return _message;
			}
			protected set
			{
				// Equal values return early so no log line or PropertyChanged is raised for a
				// repeated set.
				if (value == _message)
				{
					return;
				}

				_message = value;
				Logger.Debug("Changing Message of {0} to {1}", GetType().Name, value);
				RaisePropertyChanged("Message");
			}
		}


		private bool _isTriggered;
		/// <summary>
		/// Is the condition triggered?
		/// </summary>
		public bool IsTriggered
		{
			get
			{
				return _isTriggered;
			}
			protected set
			{
				// Skipping equal values keeps bindings from refreshing when a handler recomputes
				// the same state.
				if (_isTriggered == value)
				{
					return;
				}

				_isTriggered = value;
				Logger.Debug("Changing error status of {0} to {1}", GetType().Name, value);
				RaisePropertyChanged("IsTriggered");
			}
		}

		/// <summary>
		/// Initialize a new Condition object.
		/// </summary>
		protected Condition()
		{
		}

		/// <summary>
		/// Initialises the condition
		/// </summary>
		/// <param name="connectViewHost">the Connect View Host</param>
		public abstract void Initialise(IConnectViewHost3 connectViewHost);

		/// <summary>
		/// Activates the condition
		/// </summary>
		public abstract void Activate();

		/// <summary>
		/// Adds or removes a single event handler.
		/// </summary>
		/// <param name="isAdd">the add action: true for Add; false for Remove.</param>
		public abstract void ManageEventHandlers(bool isAdd);


	}
}
