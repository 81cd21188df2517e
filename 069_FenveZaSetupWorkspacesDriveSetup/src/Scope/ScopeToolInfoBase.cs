namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using QuaneniaSoftware.Windows.Controls;
	using Microsoft.Win32;
	using FenveZa.Common;
	using FenveZa.Devices;
	using FenveZa.Parameters;
	using FenveZa.Scope;
	using FenveZa.Setup.Controls.Scope;
	using FenveZa.Setup.Controls.Scope.TestMoves;
	using static FenveZa.Setup.Core;
	using FenveZa.Setup.Tools;
	using FenveZa.Setup.Workspaces.DriveSetup.Properties;
	using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;
	using Tools.Performance;

	/// <summary>
	/// Base ToolInfo for scope drive tools.
	/// </summary>
	public abstract class ScopeToolInfoBase : ToolInfoBase, IScopeManager, ISaveScopeDefinition
	{
		/// <summary>
		/// The scope tool created for this tool info.
		/// </summary>
		private ScopeTool _scopeTool;

		/// <summary>
		/// Gets a value indicating whether the tool supports child files.
		/// </summary>
		internal abstract bool SupportsChildFiles { get; }

		#region Protected Properties

		/// <summary>
		/// Gets the folder used to store the scope files for the device.
		/// </summary>
		/// <value>
		/// The name of the project directory.
		/// </value>
		protected virtual string ScopeProjectDirectory
		{
			get
			{
				return "Scope Files";
			}  // end get
		}  // end property ScopeProjectDirectory

		/// <summary>
		/// Gets the file extension used for scope files. 
		/// </summary>
		/// <value>
		/// The name of the scope file extension.
		/// </value>
		protected virtual string ScopeFileExtension
		{
			get
			{
				return ".scp";
			}
		}

		/// <summary>
		/// Gets the hidden file extension used for scope files. 
		/// </summary>
		/// <value>
		/// The name of the scope file extension.
		/// </value>
		protected virtual string HiddenScopeFileExtension
		{
			get
			{
				return ".scope";
			}
		}

		/// <summary>
		/// Gets the file extension used for CT scope files. 
		/// </summary>
		/// <value>
		/// The name of the CT scope file extension.
		/// </value>
		private string CTScopeFileExtension
		{
			get
			{
				return ".sco";
			}
		}
		/// <summary>
		/// Gets the name of the new file.
		/// </summary>
		/// <value>
		/// The name of the new file.
		/// </value>
		protected virtual string NewFileName
		{
			get
			{
				return "NewScope";
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the scope definition.
		/// </summary>
		/// <value>
		/// The scope definition.
		/// </value>
		public FolderFileScope FileScope { get; protected set; }

		/// <summary>
		/// The scope definition
		/// </summary>
		private ScopeDefinition _scopeDefinition;

		/// <summary>
		/// Gets or sets the scope definition, lazy loaded unless set.
		/// </summary>
		/// <value>The scope definition.</value>
		public ScopeDefinition ScopeDefinition
		{
			get
			{
				// A missing or unloadable file yields an unsaved default definition. Setting null
				// forces a reload from FileScope on the next read, and FileScope must already be
				// set.
				if (this._scopeDefinition == null)
				{
					this._scopeDefinition = this.GetScopeDefinition(this.WorkspaceDrive.Device, this.FileScope.FileInfo.FullName);
				}

				return this._scopeDefinition;
			}

			set
			{
				this._scopeDefinition = value;
			}
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Loads the scope definition.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		internal static ScopeDefinition LoadScopeDefinition(IDevice device, string path)
		{
			ScopeDefinition definition;

			// A missing file, unreadable content or an empty file all give null. Callers then fall
			// back to a default definition.
			if (File.Exists(path))
			{
				try
				{
					// XmlReader honours the encoding declared in the file. Only an
					// InvalidOperationException from this step, such as a deserialization failure,
					// gets the text-based second attempt below.
					using (var reader = System.Xml.XmlReader.Create(path))
					{
						var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ScopeData));
						var data = (ScopeData)serializer.Deserialize(reader);
						definition = new ScopeDefinition();
						definition.FromScopeData(device, data);
						return definition;
					}
				}
				catch (InvalidOperationException)
				{
					// For reading files created in V3.00.01 or before where the encoding was created writing in UTF-16 but incorrectly
					// reading as UTF-8 - there appears to be no way to handle this by setting the correct encoding.
					Logger.Info("InvalidOperationException being handled on Scope Load - V03.00.01 or before incorrect encoding handling.");
					try
					{
						var text = File.ReadAllText(path);
						if (!string.IsNullOrEmpty(text))
						{
							var data = ScopeData.FromXml(text);
							definition = new ScopeDefinition();
							definition.FromScopeData(device, data);
							return definition;
						}
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
				}  // end try/catch
			}  // end if

			return null;
		}  // end method LoadScopeDefinition

		#endregion

		#region Public Methods

		protected ScopeToolInfoBase(IWorkspaceDrive device)
			: base(device)
		{
			this.Header = SR.ScopeToolInfo_Header;
		}  // end of constructor

		/// <summary>
		/// Gets the GUID for the tool, which is used to identify it.
		/// </summary>
		/// <value></value>
		public override Guid Guid
		{
			get { return ScopeToolFactory.ScopeToolGuid; }
		}  // end property Guid

		/// <summary>
		/// Gets the index of the tool for ordering.
		/// </summary>
		/// <value>
		/// The index of the tool.
		/// </value>
		public override int Index
		{
			get { return ToolOrder.Scope; }
		}  // end property Index

		/// <summary>
		/// Creates the ScopeTool.
		/// </summary>
		/// <returns></returns>
		protected override FenveZa.Setup.Tools.ITool CreateTool()
		{
			this._scopeTool = new ScopeTool(this, this.ScopeDefinition);
			return this._scopeTool;  // end return
		}  // end method CreateTool

		/// <summary>
		/// Clears the tool.
		/// </summary>
		public override void ClearTool()
		{
			this.ClearTool(false);
		}  // end method ClearTool

		/// <summary>
		/// Determines whether [is scope tool recording] [the specified scope tool].
		/// </summary>
		/// <param name="scopeTool">The scope tool.</param>
		/// <returns></returns>
		protected bool IsScopeToolRecording(ScopeToolInfoBase scopeTool)
		{
			// Reading ScopeDefinition on another tool loads its file if that tool has not loaded
			// it yet.
			return scopeTool != null && scopeTool.ScopeDefinition != null && scopeTool.ScopeDefinition.DataRecording;
		}

		/// <summary>
		/// Determines whether [does scope tool have control].
		/// </summary>
		/// <param name="scopeTool">The scope tool.</param>
		/// <returns></returns>
		protected bool DoesScopeToolHaveControl(ScopeToolInfoBase scopeTool)
		{
			return scopeTool != null && scopeTool.ScopeDefinition != null && scopeTool._scopeTool != null && scopeTool._scopeTool.TestMoveController != null && scopeTool._scopeTool.TestMoveController.HasDriveControl;
		}

		/// <summary>
		/// If the scope definition matches an opening scope, set scope definition to that instance and close the other - otherwise close all other scope tools
		/// </summary>
		/// <returns></returns>
		public bool CheckAndCloseOtherScopeTools()
		{
			var scopeTools = this.WorkspaceDrive.Tools.Tools.OfType<ScopeToolInfoBase>().Where(Tool => Tool != this);
			foreach (var tool in scopeTools)
			{
				// An open tool on the same file hands over its in-memory definition, which may
				// hold unsaved changes, before it is closed. A recording tool is still closed; the
				// user is only informed. This always returns true.
				if (tool.FileScope.FileInfo.FullName == this.FileScope.FileInfo.FullName)
				{
					this.ScopeDefinition = tool.ScopeDefinition;
				}
				if (IsScopeToolRecording(tool))
				{
					ThemedMessageBox.Show(FenveZa.Setup.Controls.Scope.Properties.SR.ClosingScopeInfoDialogContent, FenveZa.Setup.Controls.Scope.Properties.SR.ClosingScopeInfoDialogTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				}
				this.WorkspaceDrive.CloseTool(tool);
			}

			return true;
		}

		private SaveFileDialog GenerateSaveDialog(string filter)
		{
			return new SaveFileDialog()
			{
				InitialDirectory = this.DataFilePath,
				Filter = filter,
				RestoreDirectory = true
			};
		}

		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <returns></returns>
		public bool Save()
		{
			// The live tool's current setup replaces the stored definition before saving. The tree
			// is refreshed only when the save succeeds.
			if (this._scopeTool != null)
			{
				this.ScopeDefinition = this._scopeTool.GetScopeDefinition();
			}

			var success = this.SaveScopeDefinition(this.FileScope.FileInfo.FullName, this.ScopeDefinition);
			if (success)
			{
				this.Refresh();
			}
			return success;
		}  // end method Save

		#endregion

		#region Private Methods

		private OpenFileDialog GenerateLoadDialog()
		{
			return new OpenFileDialog()
			{
				InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				Filter = "Scope Files (.sco/.scp)|*.sco;*.scp",
				RestoreDirectory = true
			};
		}

		/// <summary>
		/// Saves the given scope data to the corrent project file path
		/// </summary>
		/// <param name="data">The data<see cref="ScopeData"/></param>
		/// <param name="fileName">The fileName<see cref="string"/></param>
		/// <returns>The <see cref="string"/></returns>
		private string SaveScopeDataToProject(ScopeData data, string fileName)
		{
			// An imported file is stored in the project folder under the project extension.
			// Example: run.sco becomes <DataFilePath>\run.scp. If that name is taken, the next
			// free NewScopeN name is used and the user is told.
			var outputFileName = Path.GetFileName(fileName);
			outputFileName = Path.Combine(this.DataFilePath, outputFileName);
			outputFileName = Path.ChangeExtension(outputFileName, this.ScopeFileExtension);
			var saved = false;
			if (File.Exists(outputFileName))
			{
				outputFileName = this.GenerateUniqueFilename(this.DataFilePath);
				saved = true;
			}
			if (this.SaveScopeData(outputFileName, data))
			{
				if (saved == true)
				{
					ThemedMessageBox.Show(SR.SavedWithNewNameDueToExistingFileInFolder + ": " + Path.GetFileName(outputFileName), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				}

				return outputFileName;
			}
			else
			{
				ThemedMessageBox.Show(SR.FailedToSaveScopeDataFileInProject + ": " + Path.GetFileName(outputFileName), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				// An empty string means failure. Callers test for it and then open nothing.
				return "";
			}
		}

		/// <summary>
		/// Copies the ct scope file to Project.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		private string CopyCTScopeFileToProject(string path)
		{
			var status = CTScopeData.LoadCTScopeFile(path, out CTScopeData data);
			if (status == CTScopeData.Status.OK)
			{
				ScopeData scopeData = ScopeData.FromCTScopeData(data);
				return SaveScopeDataToProject(scopeData, path);
			}
			else
			{
				ThemedMessageBox.Show(SR.FailedToLoadCTScopeDataFromFile + ": " + Path.GetFileName(path), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				return "";
			}
		}

		/// <summary>
		/// Copies the Connect scope file to Project.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		private string CopyConnectScopeFileToProject(string path)
		{
			ScopeData data = null;
			try
			{
				data = ScopeData.FromXml(File.ReadAllText(path));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			if (data == null)
			{
				ThemedMessageBox.Show(SR.FailedToLoadScopeDataFromFile + ": " + Path.GetFileName(path), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
				return "";
			}

			return SaveScopeDataToProject(data, path);
		}

		#endregion

		public bool SupportsTuning()
		{
			// Performance tuning is disabled in this device mode
			if (this.WorkspaceDrive.Device != null)
			{
				if (this.WorkspaceDrive.Device.Mode?.Value == 4L)
					return false;
			}
			// Outside that mode, tuning is offered only when a performance tuning tool is
			// registered for the drive.
			return this.WorkspaceDrive?.Tools.FindTool(PerformanceTuningToolFactory.PerformanceTuningToolGuid) != null;
		}

		/// <summary>
		/// Include existing Scope Scope file into current project
		/// </summary>
		public void AddExistingScopeFile()
		{
			var dialog = this.GenerateLoadDialog();
			if (dialog.ShowDialog() == true)
			{
				var file = dialog.FileName;
				if (System.IO.File.Exists(file))
				{
					var extension = System.IO.Path.GetExtension(file);
					var newFileName = "";
					if (this.ScopeFileExtension.EndsWith(extension))
					{
						newFileName = this.CopyConnectScopeFileToProject(file);
					}
					else if (this.CTScopeFileExtension.EndsWith(extension))
					{
						newFileName = this.CopyCTScopeFileToProject(file);
					}
					else
					{
						ThemedMessageBox.Show(SR.UnableToIncludeUnRecognisedFileType + ": " + Path.GetFileName(file), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
					if (newFileName != "")
					{
						// The imported copy is opened from its new project path, not from the
						// chosen source file.
						this.OpenScopeFromFile(newFileName);
						this.Refresh();
					}
				}
			}
		}  // end method AddExistingScopeFile

		/// <summary>
		/// Saves the scope definition as another file name.
		/// </summary>
		/// <returns></returns>
		public bool SaveAs()
		{
			// Tuning tool does not have the title attribute...and it is always created/opened with default data only.
			var isPerfTuningScope = this is PerformanceTuningToolInfo;
			var saveSuccessful = false;
			var origFilename = this.FileScope.FileInfo.FullName;
			var saveFileDialog = this.GenerateSaveDialog("scp File (*.scp)|*.scp");

			if (saveFileDialog.ShowDialog() == true)
			{
				var selectedFilename = saveFileDialog.FileName;
				if (!isPerfTuningScope && System.IO.File.Exists(origFilename))
				{
					// save lastest scope data before save as new scope file
					this.SaveScopeDefinition(origFilename, this.ScopeDefinition);
				}

				// The live tool's definition is taken only after the original file has been saved.
				if (this._scopeTool != null)
				{
					this.ScopeDefinition = this._scopeTool.GetScopeDefinition();
				}
				// Refresh after the delete drops any node for the overwritten file. The save and
				// the later refresh add it back.
				if (System.IO.File.Exists(selectedFilename))
				{
					System.IO.File.Delete(selectedFilename);
					this.Refresh();
				}
				if (this.SaveScopeDefinition(selectedFilename, this.ScopeDefinition))
				{
					saveSuccessful = true;
					if (!isPerfTuningScope)
					{
						this.OpenScopeFromFile(selectedFilename);
					}
				}
				this.Refresh();
			}

			return saveSuccessful;
		}  // end method SaveAs

		/// <summary>
		/// Writes the CSV.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		private bool WriteCsv(string fileName)
		{
			var writeCsv = false;
			if (this._scopeTool != null)
			{
				this.ScopeDefinition = this._scopeTool.GetScopeDefinition();
			}

			if (this.ScopeDefinition != null)
			{
				var headers = new List<string>();
				var traces = new List<ScopeTraceData>();

				foreach (var channel in this.ScopeDefinition.Channels)
				{
					// Only channels with a series ID and recorded trace data are exported. If none
					// qualify, the method returns false and the target file is never touched.
					if (channel.Item.CreateSeriesDataID() != null)
					{
						if (channel.TraceData != null)
						{
							headers.Add(channel.Item.Title);
							traces.Add(channel.TraceData);
						}
					}
				}

				if (headers.Count > 0)
				{
					try
					{
						// A failed delete leaves writeCsv false, so nothing is written and the
						// user is told the file may be in use.
						if (System.IO.File.Exists(fileName))
						{
							System.IO.File.Delete(fileName);
						}

						writeCsv = true;
					}
					catch (Exception ex)
					{
						NLog.LogManager.GetCurrentClassLogger().Error("Error deleting the CSV file: " + ex.Message);
						ThemedMessageBox.Show(SR.UnableToWriteFileCheckNotInUse + ": " + Path.GetFileName(fileName), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
					}

					if (writeCsv)
					{
						try
						{
							this.WriteInCurrentCulture(fileName, headers, traces);
							writeCsv = true;
						}
						catch (Exception ex)
						{
							writeCsv = false;
							NLog.LogManager.GetCurrentClassLogger().Error("Error writing CSV data to file: " + ex.Message);
							ThemedMessageBox.Show(SR.UnableToWriteCSVDataToFile + ": " + Path.GetFileName(fileName), SR.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
						}
					}
				}
			}

			return writeCsv;
		}

		private void WriteInCurrentCulture(string fileName, List<string> headers, List<ScopeTraceData> traceDataList)
		{
			// OpenOrCreate does not truncate, so a longer existing file would keep its old tail.
			// WriteCsv deletes any existing file before calling this, and that order must be kept.
			using (var fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
			{
				using (var writer = new StreamWriter(fs))
				{
					this.AddHeaderRows(writer, headers);

					var max = this.DetermineCSVLength(traceDataList);
					for (int i = 0; i < max; i++)
					{
						foreach (var traceData in traceDataList)
						{
							// Every trace fills two columns, time then value. A trace with no
							// sample for this row still writes two separators, so later traces
							// stay under their own headers.
							if (traceData.Xs.Length > i && traceData.Ys.Length > i)
							{
								// The numbers and the separator both come from the current
								// culture, so the file matches what a spreadsheet in the same
								// locale expects. Every row ends with a trailing separator before
								// the newline.
								writer.Write(traceData.Xs[i].ToString(CultureInfo.CurrentCulture) + CultureInfo.CurrentCulture.TextInfo.ListSeparator);
								writer.Write(traceData.Ys[i].ToString(CultureInfo.CurrentCulture) + CultureInfo.CurrentCulture.TextInfo.ListSeparator);
							}
							else
							{
								writer.Write(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
								writer.Write(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
							}
						}
						writer.Write(Environment.NewLine);
					}
				}
			}
		}

		private void AddHeaderRows(StreamWriter writer, List<string> headers)
		{
			//First does the actual headers
			foreach (var header in headers)
			{
				// Each title is followed by two separators, so it sits above its trace's time and
				// value columns. The second row repeats the time and data labels once per trace.
				writer.Write(header + CultureInfo.CurrentCulture.TextInfo.ListSeparator + CultureInfo.CurrentCulture.TextInfo.ListSeparator);
			}

			writer.Write(Environment.NewLine);

			foreach (var header in headers)
			{
				writer.Write(SR.TimeHeader + CultureInfo.CurrentCulture.TextInfo.ListSeparator + SR.DataHeader + CultureInfo.CurrentCulture.TextInfo.ListSeparator);
			}

			writer.Write(Environment.NewLine);
		}
		/// <summary>
		/// Counts the rows a trace fills. The first sample always counts; after it, samples count
		/// only while their time is above zero, and the count stops at the first time that is zero
		/// or less. Example: Xs = {0, 0.1, 0.2, 0, 0} gives 3. The method returns the largest count
		/// over all traces, and 0 for an empty list.
		/// </summary>
		private int DetermineCSVLength(List<ScopeTraceData> traceDataList)
		{
			var max = 0;
			foreach (var traceData in traceDataList)
			{
				var cnt = 0;
				if (traceData.Xs.Length != 0)
				{
					cnt++;
				}

				for (var i = 1; i < traceData.Xs.Length; i++)
				{
					if (traceData.Xs[i] > 0)
					{
						cnt++;
					}
					else
					{
						break;
					}
				}

				if (cnt > max)
				{
					max = cnt;
				}
			}

			return max;
		}

		public bool SaveAsCSV()
		{
			// A cancelled dialog counts as success.
			var saveSuccessful = true;
			var saveFileDialog = this.GenerateSaveDialog(".csv File (*.csv)|*.csv");

			if (saveFileDialog.ShowDialog() == true)
			{
				saveSuccessful = this.WriteCsv(saveFileDialog.FileName);
			}

			return saveSuccessful;
		}  // end method SaveAsCSV

		/// <summary>
		/// Gets the data file path.
		/// </summary>
		/// <value>
		/// The data file path.
		/// </value>
		public string DataFilePath
		{
			get
			{
				// Example: <DeviceDataFolder>\Scope Files.
				return Path.Combine(this.WorkspaceDrive.DeviceDataFolder, this.ScopeProjectDirectory);
			}  // end get
		}  // end property DataFilePath

		/// <summary>
		/// Gets the default scope file path.
		/// </summary>
		/// <value>
		/// The default scope file path.
		/// </value>
		public string DefaultScopeFileName
		{
			get
			{
				// Example: <DataFilePath>\default.scope. The hidden extension is used rather than
				// the visible one.
				return Path.Combine(this.DataFilePath, string.Format("{0}{1}", "default", this.HiddenScopeFileExtension));
			}  // end get
		}  // end property DefaultScopeFileName

		/// <summary>
		/// Gets the scope definition.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		protected ScopeDefinition GetScopeDefinition(IDevice device, string path)
		{
			var definition = LoadScopeDefinition(device, path);

			if (definition == null)
			{
				definition = this.CreateDefaultDefinition(device);
			}

			return definition;
		}  // end method GetScopeDefinition

		/// <summary>
		/// Gets the default scope definition. If the default was not found, coult not be loaded or is missing then it is created
		/// and saved.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns></returns>
		private ScopeDefinition DefaultScopeDefinition(IDevice device, string defaultScopeFileName)
		{
			// Unlike GetScopeDefinition, a missing or unreadable default file is recreated on
			// disk.
			var definition = LoadScopeDefinition(device, defaultScopeFileName);

			if (definition == null)
			{
				definition = this.CreateDefaultDefinition(device);
				this.SaveScopeDefinition(defaultScopeFileName, definition);
			}

			return definition;
		}  // end method DefaultScopeDefinition

		/// <summary>
		/// Gets the default definition
		/// </summary>
		/// <returns></returns>
		public virtual ScopeDefinition CreateDefaultDefinition(IDevice device)
		{
			// The default is 8 analog, 8 digital and 2 math channels, all disabled, with 100000
			// data points.
			var def = new ScopeDefinition
			{
				NumberOfDataPoints = 100000,
				HideTuningPanel = true
			};
			for (var i = 0; i < 8; i++)
			{
				def.AnalogChannels.Add(new ChannelViewModel(i, device, null)
				{
					Enabled = false
				});
			}
			for (var i = 0; i < 8; i++)
			{
				def.DigitalChannels.Add(new ChannelViewModel(i, device, null)
				{
					Enabled = false
				});
			}
			for (var i = 0; i < 2; i++)
			{
				def.MathChannels.Add(new MathChannelViewModel(i, device, null)
				{
					Enabled = false
				});
			}
			return def;
		} //end CreateDefaultDefinition

		/// <summary>
		/// Opens the specified file in the scope list
		/// </summary>
		/// <param name="fileName">FileName to open in Scope</param>
		/// <returns></returns>
		private ScopeFileToolInfo OpenScopeFromFile(string fileName)
		{
			// The new node is numbered one past the current child count, added under the root and
			// opened at once.
			var position = RootNode.InternalChildren.Count() + 1;
			var newItem = new ScopeFileToolInfo(RootNode, this.WorkspaceDrive, position, new FolderFileScope() { FileInfo = new FileInfo(fileName) }) { Parent = RootNode };
			var tool = newItem;

			RootNode.InternalChildren.Add(tool);
			this.WorkspaceDrive.OpenTool(tool);
			return tool;
		}

		/// <summary>
		/// Adds the empty scope.
		/// </summary>
		/// <returns></returns>
		public ScopeFileToolInfo AddEmptyScope()
		{
			// create some default data
			var definition = CreateDefaultDefinition(this.WorkspaceDrive.Device);

			// If the save fails, nothing is opened and null is returned.
			var fileName = GenerateUniqueFilename(this.DataFilePath);

			ScopeFileToolInfo ret = null;
			if (SaveScopeDefinition(fileName, definition))
			{
				ret = OpenScopeFromFile(fileName);
				Refresh();
			}

			return ret;
		}  //end method AddEmptyScope

		/// <summary>
		/// Prepares the project.
		/// </summary>
		/// <returns></returns>
		protected bool PrepareProjectDir()
		{
			var appDir = new DirectoryInfo(this.DataFilePath);
			var result = true;

			if (!appDir.Exists)
			{
				// create the app folder if it doesn't exist
				try
				{
					appDir.Create();
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
					result = false;
				}
			}  // end if

			return result;  // end return result
		}  // end method PrepareProjectDir

		/// <summary>
		/// Generates a file name that does not yet exist in the given folder
		/// </summary>
		/// <param name="path">file path to check if file exists</param>
		/// <returns></returns>
		private string GenerateUniqueFilename(string path)
		{
			// Numbering starts at 1 and takes the first free name. Example: with NewScope1.scp and
			// NewScope2.scp present, this returns NewScope3.scp. Only real files are checked, not
			// link files.
			var i = 1;
			string pathWithFileName;
			do
			{
				pathWithFileName = System.IO.Path.Combine(path, string.Format("{0}{1}{2}", this.NewFileName, i, this.ScopeFileExtension));
				i++;
			}
			while (File.Exists(pathWithFileName));

			return pathWithFileName;
		}

		/// <summary>
		/// Deletes the passed in ScopeFileToolInfo object from the environment
		/// </summary>
		/// <param name="fileInfo"></param>
		public void DeleteFile(ScopeFileToolInfo fileInfo)
		{
			// The node is cleared, removed from the tree and closed before its file is deleted.
			fileInfo.ClearTool();
			InternalChildren.Remove(fileInfo);
			WorkspaceDrive.CloseTool(fileInfo);
			// For a file outside the project folder, only its link file in the project is deleted,
			// never the target. In-project files get an empty link name and are deleted directly.
			var fullFilePath = this.LinkFileNameFor(fileInfo.FileScope.FileInfo.FullName);
			if (string.IsNullOrEmpty(fullFilePath))
			{
				fullFilePath = fileInfo.FileScope.FileInfo.FullName;
			}
			if (File.Exists(fullFilePath))
			{
				try
				{
					File.Delete(fullFilePath);
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
				}
				this.Refresh();
			}
		}//end method DeleteFile

		/// <summary>
		/// Checks the if a file path is in the project directory
		/// </summary>
		/// <param name="filePath">The file path</param>
		/// <returns>True if path is in project directory</returns>
		private bool FileIsInProject(string filePath)
		{
			// Only the file's immediate directory is compared, without regard to case. A file in a
			// subfolder of the project folder counts as outside and gets a link file.
			string projectDir = Path.GetFullPath(this.DataFilePath);
			string dir = Path.GetFullPath(Path.GetDirectoryName(filePath));
			return string.Equals(projectDir, dir, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the LinkFileName if file path is not in project directory
		/// </summary>
		/// <param name="filePath">The file path</param>
		/// <returns>LinkFileName</returns>
		private string LinkFileNameFor(string filePath)
		{
			// LinkFileName is the potential link file name for the passed in file path
			string linkFileName = "";
			if(!FileIsInProject(filePath))
			{
				linkFileName = LinkFile.LinkFileNameForFile(filePath);
				linkFileName = Path.Combine(this.DataFilePath, linkFileName);
			}

			return linkFileName;
		}

		/// <summary>
		/// Saves the ScopeData to XML file
		/// </summary>
		/// <param name="filePath">Path and filename to save to</param>
		/// <param name="data">ScopeData to save</param>
		/// <returns></returns>
		public bool SaveScopeData(string filePath, ScopeData data)
		{
			if (data != null && !string.IsNullOrEmpty(filePath))
			{
				try
				{
					string dirName = Path.GetDirectoryName (filePath);
					if (!string.IsNullOrEmpty(dirName))
					{
						Directory.CreateDirectory(dirName);
					}
					var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ScopeData));
					// FileMode.Create truncates any existing file. The directory is created first
					// so a new project folder or a new external folder still works.
					using (var stream = new System.IO.FileStream(filePath, FileMode.Create))
					{
						serializer.Serialize(stream, data);
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
					return false;
				}

				// if the file is not within the Project directory, then set up a link file containing the full path and filename
				string linkFileName = this.LinkFileNameFor(filePath);
				if (!string.IsNullOrEmpty(linkFileName))
				{
					//Don't overwrite existing link files
					if (LinkFile.Read(linkFileName) == null )
					{
						LinkFile.Write(linkFileName, filePath);
					}
				}

				return true;
			}
			// Null data or an empty path is refused without touching the disk.
			return false;
		}

		/// <summary>
		/// Saves the ScopeDefinition to XML file format used for scope files
		/// </summary>
		/// <param name="filePath">Path and file name</param>
		/// <param name="definition">Scope Definition to save</param>
		/// <returns></returns>
		public bool SaveScopeDefinition(string filePath, ScopeDefinition definition)
		{
			if (definition != null)
			{
				var data = definition.ToScopeData();
				// Drive in connect is taken in as ValueProvider which is the device state
				if (this.WorkspaceDrive.Device is IDrive drive)
				{
					// An online drive takes its data from the offline drive's value provider. If
					// the provider is not a ParameterFile, the drive data is saved as empty.
					// Non-drive devices keep whatever ToScopeData produced.
					var valueProvider = (drive.IsOnline ? drive.OfflineDrive?.ValueProvider : drive.ValueProvider) as ParameterFile;
					if (valueProvider != null)
						data.DriveData = valueProvider.ToXml();
					else
						data.DriveData = String.Empty;
				}
				return this.SaveScopeData(filePath, data);
			}
			return false;
		}

		/// <summary>
		/// To quote "The root node of rootized hierarchies is a hierarchy tool itself. This node is an ancestor of all tools and the tools that have no ancestor themselves are the children of the root node."
		/// </summary>
		private ScopeToolInfoBase RootNode
		{
			get
			{
				// The walk goes up while parents are scope tool infos and stops at the first other
				// parent. File nodes therefore hang under the topmost scope ancestor.
				ScopeToolInfoBase root = this;
				IToolInfo parentNode = this.Parent;
				while (parentNode != null)
				{
					if (!(parentNode is ScopeToolInfoBase))
						break;
					root = parentNode as ScopeToolInfoBase;
					parentNode = parentNode.Parent;
				}
				return root;
			}

		}

		/// <summary>
		/// Populates all the ChildFile ToolInfo's for retrieved scope files.
		/// </summary>
		protected void PopulateChildFiles()
		{
			// Without the project folder nothing is listed. Children are numbered from 0 in the
			// folder's modification order.
			if (!this.PrepareProjectDir())
			{
				Logger.Error("Failed to create project folder " + this.DataFilePath);
				return;
			}
			var foldersFiles = new FolderFiles();
			if (foldersFiles.Initialise(this.DataFilePath, new List<IFolderFile> { new FolderFileScope() }, ListFilesInFolder.T_ORDER.Modification, true))
			{
				if (foldersFiles.Files != null)
				{
					var count = 0;
					foreach (var file in foldersFiles.Files)
					{
						var fileScope = file as FolderFileScope;
						if (fileScope != null)
						{
							RootNode.InternalChildren.Add(new ScopeFileToolInfo(RootNode, this.WorkspaceDrive, count, fileScope));
							count++;
						}
					}
				}
			} // end if
		}  // end method PopulateChildFiles

		/// <summary>
		/// Finds the scope file tool info whose file name matches the given file scope.
		/// </summary>
		/// <param name="fileScope">The file scope.</param>
		/// <returns>
		/// The matching scope file tool info; otherwise, <c>null</c>.
		/// </returns>
		private ScopeFileToolInfo ExistingScopeFileInfo(FolderFileScope fileScope)
		{
			foreach (var rootNode in RootNode.InternalChildren)
			{
				var scopeFileToolInfo = rootNode as ScopeFileToolInfo;
				if (scopeFileToolInfo != null)
				{
					// Only the file name is compared, without regard to case, not the full path.
					if ((scopeFileToolInfo.FileScope.FileInfo.Name.Equals(fileScope.FileInfo.Name, StringComparison.OrdinalIgnoreCase)))
					{
						return scopeFileToolInfo;
					}
				}
			}
			return null;
		}

		public bool IsMainScopeTool(IToolInfo toolInfo)
		{
			// Only the top-level scope tool has no parent. File nodes sit under it.
			return toolInfo.Guid == ScopeToolFactory.ScopeToolGuid && toolInfo.Parent == null;
		}
		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		public virtual void Refresh()
		{
			var foldersFiles = new FolderFiles();
			if (foldersFiles.Initialise(this.DataFilePath, new List<IFolderFile> { new FolderFileScope() }, ListFilesInFolder.T_ORDER.Modification, true))
			{
				if (foldersFiles.Files != null)
				{
					foreach (var file in foldersFiles.Files)
					{
						FolderFileScope fileScope = file as FolderFileScope;
						if (fileScope != null)
						{
							// Files already listed, matched by name, keep their existing node and
							// its state. Only new files get a node.
							var toolInfo = this.ExistingScopeFileInfo(fileScope);
							if (toolInfo == null)
							{
								toolInfo = new ScopeFileToolInfo(RootNode, this.WorkspaceDrive, RootNode.InternalChildren.Count() - 1, fileScope);
								RootNode.InternalChildren.Add(toolInfo);
							}
						}
					}
					// Now check if each ScopeFileToolInfo has target in the file or in a link file which exists
					var removeList = new List<ScopeFileToolInfo>();
					foreach (var node in RootNode.InternalChildren)
					{
						var childItem = node as ScopeFileToolInfo;
						var originalFilePath = childItem.FileScope.FileInfo.FullName;
						var linkFileName = LinkFileNameFor(originalFilePath);
						if (!string.IsNullOrEmpty(linkFileName))
						{
							var linkFile = LinkFile.Read(linkFileName);
							if (linkFile == null)
							{
								removeList.Add(childItem);
							}
							else if (!File.Exists(linkFile.LinkedToFileInfo.FullName))
							{
								removeList.Add(childItem);
							}
						}
						else if (!File.Exists(originalFilePath))
						{
							removeList.Add(childItem);
						}
					}
					// Removal waits until after the scan, because changing InternalChildren while
					// enumerating it would throw.
					foreach (var item in removeList)
					{
						RootNode.InternalChildren.Remove(item);
					}
				}
			} //end if
		} //end method Refresh

		/// <summary>
		/// Other scope is recording or has power - don't open another one
		/// </summary>
		/// <returns></returns>
		public bool OtherScopeIsActive()
		{
			// Other scope tools count as active when they record or hold drive control. This
			// instance is always excluded.
			return OtherScopeIsRecording() || OtherScopeHasControl();
		}

		/// <summary>
		/// Other scope is recording - don't open another one
		/// </summary>
		/// <returns></returns>
		public bool OtherScopeIsRecording()
		{
			if (WorkspaceDrive != null && WorkspaceDrive.Tools != null && WorkspaceDrive.Tools.Tools != null)
			{
				var scopeTools = this.WorkspaceDrive.Tools.Tools.OfType<ScopeToolInfoBase>().Where(Tool => Tool != this).ToList();
				if (scopeTools != null && scopeTools.Count > 0)
				{
					foreach (var tool in scopeTools)
					{
						if (IsScopeToolRecording(tool))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Other scope has power - don't open another one
		/// </summary>
		/// <returns></returns>
		public bool OtherScopeHasControl()
		{
			if (WorkspaceDrive != null && WorkspaceDrive.Tools != null && WorkspaceDrive.Tools.Tools != null)
			{
				var scopeTools = this.WorkspaceDrive.Tools.Tools.OfType<ScopeToolInfoBase>().Where(Tool => Tool != this).ToList();
				if (scopeTools != null && scopeTools.Count > 0)
				{
					foreach (var tool in scopeTools)
					{
						if (DoesScopeToolHaveControl(tool))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

	}//end class ScopeToolInfoBase

	//end <namespace file>
}
