/*
 * Drives one package from archive to execution against a single connection. The constructor fixes
 * an extraction folder under the system temp path. ProcessPackage must run first: it unzips into
 * that folder, parses the info file and the action script, and leaves OverallStatus at InProgress.
 * ExecuteProcess runs the script only from that state, then sets Complete or Failed. Status
 * changes go out through OverallStatusUpdated, and script file progress is re-raised through this
 * class's own event.
 */
using FenveZa.Connection;
using FenveZa.Packages.CTActionScript;
using FenveZa.Packages.CTActionScript.Actions;
using FenveZa.Packages.Enums;
using FenveZa.Packages.Events;
using FenveZa.Packages.Progress;
using Ionic.Zip;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FenveZa.Packages;

public class PackageProcessor : IDisposable
{
    readonly string _zipPath;
    readonly IConnection _connection;
    readonly string _extractPath;

    public CTActionScript.CtActionScript CtActionScript { get; private set; }
    public Manifest Manifest { get; private set; }
    public string CurrentStatus { get; private set; }
    /// <summary>
    /// The setter raises OverallStatusUpdated only when the value actually changes, so setting
    /// Failed twice fires one event.
    /// </summary>
    public Status OverallStatus
    {
        get => _overallStatus;
        private set
        {
            if (_overallStatus == value)
                return;
            _overallStatus = value;
            OnOverallStatusUpdated(new StatusUpdatedEventArgs(_overallStatus));
        }
    }
    /// <summary>
    /// One source per processor. Its token goes to the parser and the source itself goes to
    /// ExecuteScript, so cancelling it in Dispose stops execution at the script's next check.
    /// </summary>
    CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
    public Progress<ActionProgressReport> Progress { get; }
    public int TotalActions { get; private set; }
    /// <summary>
    /// Static, so every instance shares it; it holds the folder of the last constructed or
    /// executing processor, which the script's file actions read.
    /// </summary>
    public static string ExtractPath { get; private set; }

    Status _overallStatus;

    public event EventHandler<TransferProgressEventArgs> FileTransferProgressUpdated;
    public event EventHandler<StatusUpdatedEventArgs> OverallStatusUpdated;

    void OnOverallStatusUpdated(StatusUpdatedEventArgs e)
    {
        OverallStatusUpdated?.Invoke(this, e);
    }
    void Script_FileTransferProgressUpdated(object sender, TransferProgressEventArgs e)
    {
        OnProgressUpdated(e);
    }
    void OnProgressUpdated(TransferProgressEventArgs e)
    {
        FileTransferProgressUpdated?.Invoke(this, e);
    }

    public PackageProcessor(string zipPath, IConnection connection)
    {
        _zipPath = zipPath;
        _extractPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(zipPath));
        // Also written to the static property, replacing the value from any earlier processor.
        ExtractPath = _extractPath;
        _connection = connection;
        Progress = new Progress<ActionProgressReport>();
        // This first assignment raises the event, but no handler can be attached while the
        // constructor is still running.
        OverallStatus = Status.Ready;
    }

    void ProcessManifest()
    {
        if (_extractPath == null)
            return;

        var infoPath = Path.Combine(_extractPath, Strings.ProcessorStrings.PackageInfo);
        Manifest = Manifest.ParseFromXml(infoPath) ?? throw new NullReferenceException("Failed to process package.info file.");
    }

    void ProcessActionScript(CancellationToken cancellationToken)
    {
        if (_extractPath == null)
            return;

        var actionScriptPath = Path.Combine(_extractPath, Strings.ProcessorStrings.CtActionScriptXml);
        CtActionScript =
            CTActionScript.CtActionScript.ParseFromXml(actionScriptPath, cancellationToken) ??
            throw new NullReferenceException("Failed to process CtActionScript file.");
    }
    void UnzipPackage()
    {
        if (_extractPath == null)
            return;

        // Any earlier extraction is removed, so files from a previous package cannot mix with this
        // one.
        if (Directory.Exists(_extractPath))
            Directory.Delete(_extractPath, true);

        Directory.CreateDirectory(_extractPath);

        using var zip = new ZipFile(_zipPath);
        zip.Password = Strings.ProcessorStrings.TopSecretPassword;
        // Every entry is checked before anything is written, so one bad entry stops extraction
        // with nothing extracted.
        EnsureEntriesStayInside(zip, _extractPath);
        zip.ExtractAll(_extractPath);
    }

    static void EnsureEntriesStayInside(ZipFile zip, string targetPath)
    {
        var basePath = Path.GetFullPath(targetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var basePrefix = basePath + Path.DirectorySeparatorChar;

        foreach (var entry in zip)
        {
            // Each entry name is resolved against the base. For example, ..\other\x.txt lands
            // outside and throws InvalidDataException. The equality test allows an entry that
            // resolves to the base folder itself.
            var destination = Path.GetFullPath(Path.Combine(basePath, entry.FileName))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!destination.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(destination, basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Package entry '{entry.FileName}' points outside of the extraction folder.");
        }
    }

    public async Task ProcessPackage()
    {
        OverallStatus = Status.InProgress;

        // The order matters: the manifest and the script are read from files the unzip has just
        // produced.
        try
        {
            UnzipPackage();
            ProcessManifest();
            ProcessActionScript(_cancellationTokenSource.Token);
            CtActionScript.OverallExecuteStatus = (ActionStatus.Ready, "");
            TotalActions = CountActions(CtActionScript.CompoundAction);
        }
        catch (Exception e)
        {
            CurrentStatus = e.Message;
            OverallStatus = Status.Failed;
            // The status is recorded before rethrowing, so listeners see Failed and CurrentStatus
            // holds the exception message.
            throw;
        }
    }

    public async Task ExecuteProcess()
    {
        // Only a successful ProcessPackage leaves the status at InProgress. Otherwise the call
        // sets Failed with a message and throws nothing.
        if (OverallStatus == Status.InProgress)
        {
            try
            {
                ExtractPath = _extractPath;
                CtActionScript.FileTransferProgressUpdated += Script_FileTransferProgressUpdated;
                // The returned bool is not read. The outcome reaches callers through
                // CurrentStatus, for example "Failed: Device is incompatible with this
                // CTPackage.", while OverallStatus becomes Complete either way.
                await CtActionScript.ExecuteScript(_connection, Progress, _cancellationTokenSource);
                CurrentStatus = $"{CtActionScript.OverallExecuteStatus.status}{CtActionScript.OverallExecuteStatus.status2}";
                OverallStatus = Status.Complete;
            }
            catch (Exception e)
            {
                CtActionScript.FileTransferProgressUpdated -= Script_FileTransferProgressUpdated;
                OverallStatus = Status.Failed;
                CurrentStatus = e.Message;
                throw;
            }
        }
        else
        {
            OverallStatus = Status.Failed;
            CurrentStatus = "Package must be processed before being executed.";
        }
    }

    /// <summary>
    /// Counts recursively, including nested pre- and post-actions. One action with two pre-actions
    /// and one post-action counts 4.
    /// </summary>
    static int CountActions(System.Collections.Generic.List<ActionBase> compoundAction)
    {
        var totalCount = 0;

        foreach (var action in compoundAction)
        {
            totalCount++;
            totalCount += CountActions(action.PreActions);
            totalCount += CountActions(action.PostActions);
        }
        return totalCount;
    }

    public void Dispose()
    {
        // Cancelling first lets a running script stop at its next cancellation check. Setting
        // Failed raises the status event unless the status is already Failed.
        _cancellationTokenSource.Cancel();
        OverallStatus = Status.Failed;
        if (CtActionScript != null)
            CtActionScript.FileTransferProgressUpdated -= Script_FileTransferProgressUpdated;
    }
}
