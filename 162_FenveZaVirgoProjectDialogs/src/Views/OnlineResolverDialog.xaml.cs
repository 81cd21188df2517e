/*
 * Shows the online validator's findings after Initialise has been called with a validator. The
 * constructor sets the host's button labels and tooltips, binds the view to this control, and
 * makes IsValid follow the context. Initialise passes the validator to both the view and the
 * context.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.Virgo.Project.Dialogs.Hosting;
using FenveZa.Virgo.Project.Dialogs.Strings;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Virgo.Project.Dialogs.Views
{
    /// <summary>
    /// Shows the differences the online validator found between the drive and its project copy, with the
    /// choices for the mode and the firmware version.
    /// </summary>
    [Export(typeof(IOnlineResolverDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OnlineResolverDialog : DialogControl, IOnlineResolverDialog, INotifyPropertyChanged
    {
        [ImportingConstructor]
        public OnlineResolverDialog(IOnlineResolverDialogContext dialogContext)
        {
            DialogContext = dialogContext;
            Title = SR.OnlineResolverDialog_Title;
            OkLabel = SR.OnlineResolverDialog_OkLabel;
            OkToolTip = SR.OnlineResolverDialog_OkToolTip;
            CancelLabel = SR.Dialog_CancelLabel;
            CancelToolTip = SR.OnlineResolverDialog_CancelToolTip;

            InitializeComponent();
            DataContext = this;
            TrackValidity(dialogContext);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IOnlineResolverDialogContext DialogContext { get; private set; }

        public IOnlineValidator OnlineValidator { get; private set; }

        /// <summary>
        /// Call before showing; OnlineValidator is null until then. The context is initialised
        /// first, so bindings that refresh on the raised event see a prepared context.
        /// </summary>
        public void Initialise(IOnlineValidator onlineValidator)
        {
            OnlineValidator = onlineValidator;
            DialogContext.Initialise(onlineValidator);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnlineValidator"));
        }
    }
}
