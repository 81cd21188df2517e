/*
 * A Windows Forms launcher window built entirely in code. Program raises ScanStarted and
 * ScanCompleted around a scan of registered applications, which starts from OnShown, and hands the
 * results to AddItems, marshalled onto the UI thread. RefreshList rebuilds the left-hand list from
 * _items and _favourites and reselects an application. Clicking a row calls ShowDetails, which
 * fills the details panel through ShowApplication and sets _selectedApplication, the version that
 * the launch button or a double-click starts through Launch. Favourite toggles are saved through
 * Program and then redraw the list.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenveZa.Launchpad.Common;
using FenveZa.Launchpad.Controls;
using FenveZa.Launchpad.Properties.Localization;

#endregion

namespace FenveZa.Launchpad
{
    /// <summary>
    /// Main window: favourites and categories of the registered applications on the left, the
    /// details of the selected application on the right, and a button that launches it.
    /// </summary>
    public class LaunchpadForm : Form
    {
        #region Private Fields

        /// <summary>
        /// Shared by the launch button and every highlighted category or item row.
        /// </summary>
        private static readonly Color HighlightColor = Color.FromArgb(255, 241, 143, 49);

        private readonly FlowLayoutPanel _listPanel;
        private readonly LabelEx _nameLabel;
        private readonly Label _versionLabel;
        private readonly Label _descriptionLabel;
        private readonly Label _devicesLabel;
        private readonly ListBox _otherVersionsList;
        private readonly PictureBox _imageBox;
        private readonly Button _launchButton;
        private readonly Label _statusLabel;

        /// <summary>
        /// Maps category name to application id to that application's versions, newest first;
        /// SortedDictionary keeps the categories in key order, which is the order in which they are
        /// listed.
        /// </summary>
        private SortedDictionary<string, Dictionary<Guid, List<RegisteredApplication>>> _items = new SortedDictionary<string, Dictionary<Guid, List<RegisteredApplication>>>();
        /// <summary>
        /// AddItems stores the caller's list itself rather than a copy, so favourite toggles change
        /// that same list before it is saved.
        /// </summary>
        private List<Guid> _favourites = new List<Guid>();
        /// <summary>
        /// The one version shown and launched; it may be an older version picked in
        /// _otherVersionsList, and it is null when nothing is registered.
        /// </summary>
        private RegisteredApplication _selectedApplication;

        #endregion

        #region Constructors

        public LaunchpadForm()
        {
            Text = StringsHelper.ApplicationName;
            Size = new Size(820, 540);
            BackColor = Color.White;
            StartPosition = FormStartPosition.CenterScreen;

            _listPanel = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 300, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = Color.WhiteSmoke };
            _statusLabel = new Label { Dock = DockStyle.Bottom, Height = 24, Text = Strings.LoadingApplications };

            _imageBox = new PictureBox { Location = new Point(16, 16), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
            _nameLabel = new LabelEx { Location = new Point(72, 16), AutoSize = true, Font = new Font(Font.FontFamily, 16f) };
            _versionLabel = new Label { Location = new Point(72, 48), AutoSize = true };
            _descriptionLabel = new Label { Location = new Point(16, 80), Size = new Size(460, 120) };
            var devicesTitle = new Label { Location = new Point(16, 208), AutoSize = true, Text = Strings.SupportedDevicesTitle, Font = new Font(Font, FontStyle.Bold) };
            _devicesLabel = new Label { Location = new Point(16, 232), Size = new Size(220, 150) };
            var otherVersionsTitle = new Label { Location = new Point(256, 208), AutoSize = true, Text = Strings.OtherVersionsTitle, Font = new Font(Font, FontStyle.Bold) };
            _otherVersionsList = new ListBox { Location = new Point(256, 232), Size = new Size(220, 150) };
            _otherVersionsList.SelectedIndexChanged += _otherVersionsList_SelectedIndexChanged;
            _launchButton = new Button { Location = new Point(16, 400), Size = new Size(120, 32), Text = Strings.LaunchButton, Enabled = false, BackColor = HighlightColor, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            _launchButton.Click += _launchButton_Click;

            var detailsPanel = new Panel { Dock = DockStyle.Fill };
            detailsPanel.Controls.AddRange(new Control[] { _imageBox, _nameLabel, _versionLabel, _descriptionLabel, devicesTitle, _devicesLabel, otherVersionsTitle, _otherVersionsList, _launchButton });

            // The fill panel is added first because WinForms docks the last-added control first:
            // the status bar takes the bottom, the list panel the left of what remains, and the
            // details panel fills the rest.
            Controls.Add(detailsPanel);
            Controls.Add(_listPanel);
            Controls.Add(_statusLabel);

            // Program's events are static, so the handlers are removed again in OnFormClosed;
            // otherwise Program would keep a reference to the closed form.
            Program.ScanStarted += Program_ScanStarted;
            Program.ScanCompleted += Program_ScanCompleted;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the scanned applications: the favourites first, then each category. Each list holds
        /// the versions of one application, newest first. May be called from the scanning thread.
        /// </summary>
        public void AddItems(SortedDictionary<string, Dictionary<Guid, List<RegisteredApplication>>> items, List<Guid> favourites)
        {
            // Invoke waits until the UI thread has run the call, so the scanning thread blocks
            // until the list is rebuilt.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => AddItems(items, favourites)));
                return;
            }
            _items = items;
            _favourites = favourites;
            RefreshList();
        }

        #endregion

        #region Private Methods

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The scan starts only once the window is shown, so its handle exists when the scan
            // events call SetStatus.
            Program.StartScan();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Program.ScanStarted -= Program_ScanStarted;
            Program.ScanCompleted -= Program_ScanCompleted;
            base.OnFormClosed(e);
        }

        private void Program_ScanStarted(object sender, EventArgs e)
        {
            SetStatus(Strings.LoadingApplications);
        }

        private void Program_ScanCompleted(object sender, EventArgs e)
        {
            // _items is still the empty initial dictionary if AddItems has not been called, which
            // shows the same not-found message as an empty scan.
            SetStatus(_items.Count == 0 ? Strings.NoApplicationsFound : string.Empty);
        }

        /// <summary>
        /// The scan events come from the scanning thread, so the label is set on the UI thread.
        /// </summary>
        private void SetStatus(string text)
        {
            // Before the handle exists or after disposal the text is dropped; BeginInvoke queues
            // the change without waiting for it.
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(() => _statusLabel.Text = text));
            }
        }

        private void RefreshList()
        {
            // Flattens every category into one lookup by id; ToDictionary throws if the same id is
            // listed under two categories.
            Dictionary<Guid, List<RegisteredApplication>> applications = _items.Values.SelectMany(category => category).ToDictionary(pair => pair.Key, pair => pair.Value);
            _listPanel.SuspendLayout();
            // Disposing a row removes it from the panel; rows only cleared away kept their windows.
            foreach (Control row in _listPanel.Controls.Cast<Control>().ToList())
            {
                row.Dispose();
            }
            // Favourites keep the order in which they were marked; ids that are no longer
            // registered stay in _favourites but get no row.
            List<Guid> favourites = _favourites.Where(applications.ContainsKey).ToList();
            if (favourites.Count > 0)
            {
                AddCategory(Strings.FavouritesTitle);
                foreach (Guid id in favourites)
                {
                    // A favourite also gets a row in its own category; both rows hold the same
                    // list as Tag, so ShowDetails highlights both.
                    AddItem(applications[id]);
                }
            }
            foreach (KeyValuePair<string, Dictionary<Guid, List<RegisteredApplication>>> category in _items)
            {
                AddCategory(category.Key);
                // Applications are sorted by the localized name of their newest version; an empty
                // version list would make First throw.
                foreach (List<RegisteredApplication> versions in category.Value.Values.OrderBy(versions => versions.First().GetLocaleName()))
                {
                    AddItem(versions);
                }
            }
            _listPanel.ResumeLayout();

            // Keeps the shown application if it is still registered, otherwise shows the first one.
            List<RegisteredApplication> selected = _selectedApplication != null && applications.ContainsKey(_selectedApplication.Id) ? applications[_selectedApplication.Id] : applications.Values.FirstOrDefault();
            // Selection is kept by id and the whole list is passed on, so a previously picked
            // older version falls back to the newest. For example, with 2.0 chosen from [3.0, 2.1,
            // 2.0], the details show 3.0 again.
            ShowDetails(selected);
        }

        private void AddCategory(string title)
        {
            _listPanel.Controls.Add(new ListItem { ItemMode = ListItemMode.Category, Text = title, Width = 270, Height = 32, Padding = new Padding(12, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft, Font = new Font(Font, FontStyle.Bold), ForeColor = Color.Black, HighlightBackColor = HighlightColor });
        }

        private void AddItem(List<RegisteredApplication> versions)
        {
            // The first entry is the newest version and names the row; Tag keeps the whole list
            // for the click handlers.
            RegisteredApplication application = versions.First();
            var item = new ListItem
                       {
                           ItemMode = ListItemMode.Item,
                           ShowFavouriteIcon = true,
                           IsFavourite = _favourites.Contains(application.Id),
                           Text = application.GetLocaleName(),
                           Tag = versions,
                           Width = 270,
                           Height = 40,
                           Padding = new Padding(56, 0, 0, 0),
                           TextAlign = ContentAlignment.MiddleLeft,
                           ForeColor = Color.Black,
                           HoverForeColor = Color.Black,
                           HoverBackColor = Color.Gainsboro,
                           HighlightForeColor = Color.White,
                           HighlightBackColor = HighlightColor
                       };
            item.Click += ListItem_Click;
            item.DoubleClick += ListItem_DoubleClick;
            item.FavouriteIconClicked += ListItem_FavouriteIconClicked;
            _listPanel.Controls.Add(item);
        }

        private void ListItem_Click(object sender, EventArgs e)
        {
            ShowDetails((List<RegisteredApplication>)((ListItem)sender).Tag);
        }

        private void ListItem_DoubleClick(object sender, EventArgs e)
        {
            // A double-click always starts the newest version, whatever is picked in the
            // other-versions list.
            Launch(((List<RegisteredApplication>)((ListItem)sender).Tag).First());
        }

        /// <summary>
        /// Adds or removes the application from the favourites, saves them and redraws the list.
        /// </summary>
        private void ListItem_FavouriteIconClicked(object sender, EventArgs e)
        {
            Guid id = ((List<RegisteredApplication>)((ListItem)sender).Tag).First().Id;
            // Remove returns false when the id was absent, which makes this a toggle; newly added
            // ids go to the end of the list.
            if (!_favourites.Remove(id))
            {
                _favourites.Add(id);
            }
            Program.SaveFavourites(_favourites);
            RefreshList();
        }

        private void ShowDetails(List<RegisteredApplication> versions)
        {
            // Cleared first, so a null or single-version list leaves no stale entries behind.
            _otherVersionsList.Items.Clear();
            if (versions == null)
            {
                ShowApplication(null);
                return;
            }
            // Only older versions are listed, so list index i stands for versions[i + 1], the
            // offset that _otherVersionsList_SelectedIndexChanged relies on.
            foreach (RegisteredApplication version in versions.Skip(1))
            {
                _otherVersionsList.Items.Add(version.Version);
            }
            ShowApplication(versions.First());
            // Tag is set on every non-null call, so the index lookup reads the same list the
            // entries came from.
            _otherVersionsList.Tag = versions;
            foreach (ListItem item in _listPanel.Controls.OfType<ListItem>().Where(item => item.ItemMode == ListItemMode.Item))
            {
                // Rows are matched by reference rather than by id, since each row's Tag is the
                // very list passed in.
                item.Selected = ReferenceEquals(item.Tag, versions);
            }
        }

        private void ShowApplication(RegisteredApplication application)
        {
            _selectedApplication = application;
            // A null application clears every detail and disables the launch button.
            _launchButton.Enabled = application != null;
            _nameLabel.Text = application == null ? string.Empty : application.GetLocaleName();
            _versionLabel.Text = application == null ? string.Empty : "v" + application.Version;
            _descriptionLabel.Text = application == null ? string.Empty : application.GetLocaleDescription();
            // A null Devices list shows an empty label; otherwise each device goes on its own
            // line.
            _devicesLabel.Text = application == null || application.Devices == null ? string.Empty : string.Join(Environment.NewLine, application.Devices);
            _imageBox.Image = application == null ? null : application.Image;
        }

        /// <summary>
        /// Picking an older version shows it and makes it the one launched.
        /// </summary>
        private void _otherVersionsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 means nothing is selected and is skipped. For example, with [3.0, 2.1,
            // 2.0], index 1 shows versions[2], which is 2.0.
            if (_otherVersionsList.SelectedIndex >= 0)
            {
                ShowApplication(((List<RegisteredApplication>)_otherVersionsList.Tag)[_otherVersionsList.SelectedIndex + 1]);
            }
        }

        private void _launchButton_Click(object sender, EventArgs e)
        {
            Launch(_selectedApplication);
        }

        private void Launch(RegisteredApplication application)
        {
            try
            {
                // The executable path joins the command's location and entry point, and that
                // location is also the working directory; with UseShellExecute false, the file is
                // started directly rather than through the shell.
                Process.Start(new ProcessStartInfo(Path.Combine(application.Command.Location, application.Command.EntryPoint), application.Command.Parameters)
                              {
                                  WorkingDirectory = application.Command.Location,
                                  UseShellExecute = false
                              });
            }
            catch (Exception ex)
            {
                // Any start failure asks the user whether to see details; only a Yes shows the
                // full exception text.
                if (MessageBox.Show(string.Format(Strings.ApplicationFailedToLoad, application.GetLocaleName()), StringsHelper.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    MessageBox.Show(ex.ToString(), StringsHelper.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion
    }
}
