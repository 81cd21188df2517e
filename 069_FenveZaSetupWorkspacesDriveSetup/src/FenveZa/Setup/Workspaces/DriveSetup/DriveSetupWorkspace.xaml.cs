/*
 * A WPF user control that steps through an ordered collection of open tool infos, exposing the
 * drive, the current tool, that collection and a multiple-tools flag as bindable dependency
 * properties. BackCommand and NextCommand move ActiveToolInfo one position within OpenToolInfos,
 * and their enable checks read the current index on each call, so changes to the collection change
 * what they allow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup
{
	/// <summary>
	///     Logica di interazione per DriveSetupWorkspace.xaml
	/// </summary>
	public partial class DriveSetupWorkspace : UserControl, INotifyPropertyChanged
	{
		public static readonly DependencyProperty WorkspaceDriveProperty =
			DependencyProperty.Register(
				"WorkspaceDrive",
				typeof(IWorkspaceDrive),
				typeof(DriveSetupWorkspace),
				new PropertyMetadata(null)
			);

		public static readonly DependencyProperty ActiveToolInfoProperty =
			DependencyProperty.Register(
				"ActiveToolInfo",
				typeof(IToolInfo),
				typeof(DriveSetupWorkspace),
				new PropertyMetadata(null)
			);

		public static readonly DependencyProperty OpenToolInfosProperty =
			DependencyProperty.Register(
				"OpenToolInfos",
				typeof(ObservableCollection<IToolInfo>),
				typeof(DriveSetupWorkspace),
				new PropertyMetadata(null)
			);

		public static readonly DependencyProperty SupportsMultipleToolsProperty =
			DependencyProperty.Register(
				"SupportsMultipleTools",
				typeof(bool),
				typeof(DriveSetupWorkspace),
				new PropertyMetadata(false)
			);

		public bool SupportsMultipleTools
		{
			get => (bool) GetValue(SupportsMultipleToolsProperty);
			set => SetValue(SupportsMultipleToolsProperty, value);
		}

		public IWorkspaceDrive WorkspaceDrive
		{
			get => (IWorkspaceDrive) GetValue(WorkspaceDriveProperty);
			set => SetValue(WorkspaceDriveProperty, value);
		}
		
		public ObservableCollection<IToolInfo> OpenToolInfos
		{
			get => (ObservableCollection<IToolInfo>) GetValue(OpenToolInfosProperty);
			set => SetValue(OpenToolInfosProperty, value);
		}

		public IToolInfo ActiveToolInfo
		{
			get => (IToolInfo) GetValue(ActiveToolInfoProperty);
			set => SetValue(ActiveToolInfoProperty, value);
		}

		public ICommand BackCommand { get; }
		public ICommand NextCommand { get; }

		public DriveSetupWorkspace()
		{
			// The commands are assigned before InitializeComponent, so bindings created by the
			// markup see them instead of null.
			BackCommand = new DelegateCommand(OnBackCommand, OnCanBack);
			NextCommand = new DelegateCommand(OnNextCommand, OnCanNext);
			InitializeComponent();
		}

		private bool OnCanNext()
		{
			// Requires OpenToolInfos to be set whenever ActiveToolInfo is. With three items and
			// the active one at index 2, 2 < 2 is false, so Next is disabled. An active item
			// missing from the collection gives index -1, which passes, so Next then selects index
			// 0.
			return ActiveToolInfo != null && OpenToolInfos.IndexOf(ActiveToolInfo) < OpenToolInfos.Count - 1;
		}
		private void OnNextCommand()
		{
			// The check is repeated so a direct call at the last item does nothing rather than
			// indexing past the end.
			if (OnCanNext()) ActiveToolInfo = OpenToolInfos[OpenToolInfos.IndexOf(ActiveToolInfo) + 1];
		}

		private bool OnCanBack()
		{
			// An active item missing from the collection gives -1, which fails this check, so Back
			// stays disabled.
			return ActiveToolInfo != null && OpenToolInfos.IndexOf(ActiveToolInfo) > 0;
		}
		private void OnBackCommand()
		{
			if (OnCanBack()) ActiveToolInfo = OpenToolInfos[OpenToolInfos.IndexOf(ActiveToolInfo) - 1];
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected bool SetField<T>(ref T field, T value, [CallerMemberName]string propertyName = null)
		{
			// When the default comparer finds the values equal, the field is left alone and no
			// change event is raised.
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		#endregion INotifyPropertyChanged
	}
}
