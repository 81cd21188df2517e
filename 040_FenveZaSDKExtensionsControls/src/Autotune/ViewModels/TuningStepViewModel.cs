/*
 * Presents a TuningStep's start and completed messages, plus a list of progress entries, for the
 * view. A change to either message raises change notifications for both. The step's
 * AutotuneProgress collection is watched through a weak collection-changed handler. Every change
 * rebuilds ProgressMessages from scratch as pairs of step name and status text, so the list
 * mirrors the whole source collection in its order.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using FenveZa.SDK.Extensions.Controls.Autotune.Events;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    public class TuningStepViewModel : StepViewModelBase, IStepViewModel
    {
        private readonly TuningStep _step;

        public TuningStepViewModel(TuningStep step) : base(step)
        {
            _step = step;

            StepName = SR.TuningStepViewModel_StepName;
            ProgressMessages = new ObservableCollection<KeyValuePair<string, string>>();
            PropertyChangedEventManager.AddHandler(step, OnMessageChangedHandler, "StartMessage");
            PropertyChangedEventManager.AddHandler(step, OnMessageChangedHandler, "CompletedMessage");
            WeakEventManager<ObservableCollection<ProgressUpdateEvent>, NotifyCollectionChangedEventArgs>.AddHandler(step.AutotuneProgress, "CollectionChanged", AutotuneProgressOnCollectionChanged);

        }

        public string StartMessage
        {
            get { return _step.StartMessage; }
        }

        public string CompletedMessage
        {
            get { return _step.CompletedMessage; }
        }

        public ObservableCollection<KeyValuePair<string, string>> ProgressMessages { get; }

        private void OnMessageChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Both names are raised because one handler serves both subscriptions and does not
            // check which name changed.
            RaisePropertyChanged("StartMessage");
            RaisePropertyChanged("CompletedMessage");
        }

        private void AutotuneProgressOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RegenerateProgressMessages();
        }

        private void RegenerateProgressMessages()
        {
            // Clearing first, rather than applying each change one item at a time, keeps the list
            // correct for any kind of collection change, including resets.
            ProgressMessages.Clear();
            foreach (var progressUpdateEvent in _step.AutotuneProgress)
            {
                // Statuses other than InProgress and Completed keep an empty status text.
                var status = "";
                switch (progressUpdateEvent.Status)
                {
                    case ProgressStatus.InProgress:
                        status = "In Progress";
                        break;
                    case ProgressStatus.Completed:
                        status = "Completed";
                        break;
                }

                var progress = new KeyValuePair<string, string>(progressUpdateEvent.Step, status);
                ProgressMessages.Add(progress);
            }
        }
    }
}
