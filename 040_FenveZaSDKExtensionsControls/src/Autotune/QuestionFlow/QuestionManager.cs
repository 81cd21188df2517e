/*
 * Builds the autotune question set by picking one device-specific question factory and forwarding
 * its Questions. Both candidate factories share one autotune type factory, the configuration and
 * the settings provider. The Unidrive factory is tried before the Olympian one, and only the first
 * applicable factory is initialised and used.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.QuestionFlow
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Connect.Extensions;

    using GuidedSetup;

    using Configuration;
    using Configuration.Factories;
    using Configuration.Questions;
    using Types;

    internal class QuestionManager : BindableBase, IQuestionManager
    {
        #region Fields

        private readonly IQuestionFactory _factory;

        #endregion Fields

        #region Constructors

        public QuestionManager(IConnectViewHost3 connectViewHost, IConfiguration configuration, ISettingsProvider settingsProvider)
        {
            var autotuneTypeFactory = new AutotuneTypeFactory(connectViewHost);

            var factories = new List<IQuestionFactory>
                                {
                                    new UnidriveQuestionFactory(connectViewHost, configuration, autotuneTypeFactory, settingsProvider),
                                    new OlympianQuestionFactory(connectViewHost, configuration, autotuneTypeFactory, settingsProvider)
                                };

            // Unlike the process selection, this choice is made once in the constructor and is not
            // redone when the device changes.
            this._factory = factories.FirstOrDefault(f => f.IsApplicable);
            this._factory?.Initialize();

            if (this._factory != null)
            {
                // Listens to the factory's Questions property only, and re-raises the change under
                // this manager's own Questions name so bindings refresh.
                PropertyChangedEventManager.AddHandler(this._factory, this.QuestionsChangedHandler, nameof(IQuestionManager.Questions));
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Null when no factory applied; otherwise this is the factory's current ordered sequence,
        /// read anew on each access.
        /// </summary>
        public IOrderedEnumerable<IQuestionModel> Questions => this._factory?.Questions;

        #endregion Properties

        #region Methods

        private void QuestionsChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.Questions));
        }

        #endregion Methods
    }
}
