/*
 * Holds a package's parsed script: a list of compatibility checks and an ordered list of actions,
 * both built from one XML document by ParseFromXml. ExecuteScript first runs the checks until one
 * fails. It then runs each action in order with retries, reporting every attempt through the
 * supplied progress object. It leaves a final status and message in OverallExecuteStatus. File
 * transfer progress from each action is re-raised as this object's own event, so callers subscribe
 * in one place.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using FenveZa.Connection;
using FenveZa.Packages.CTActionScript.Actions;
using FenveZa.Packages.CTActionScript.Compatibilities;
using FenveZa.Packages.Progress;
using System.Threading.Tasks;
using NLog;

namespace FenveZa.Packages.CTActionScript;

public class CtActionScript
{
    static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public List<CompatibilityBase> ScriptCompatibility { get; set; }
    public List<ActionBase> CompoundAction { get; set; }
    /// <summary>
    /// The second item is a message suffix that begins with ": " or is empty. A caller can append
    /// it directly to the status name.
    /// </summary>
    public (ActionStatus status, string status2) OverallExecuteStatus { get; set; }
    /// <summary>
    /// Counts only the top-level actions started in the current run. Pre- and post-actions inside
    /// an action are not counted here.
    /// </summary>
    public int CurrentActionNumber { get; private set; }

    public CtActionScript()
    {
        ScriptCompatibility = new List<CompatibilityBase>();
        CompoundAction = new List<ActionBase>();
        CurrentActionNumber = 0;
    }

    public event EventHandler<TransferProgressEventArgs> FileTransferProgressUpdated;

    void Action_TransferProgressUpdated(object sender, TransferProgressEventArgs e)
    {
        OnProgressUpdated(e);
    }
    void OnProgressUpdated(TransferProgressEventArgs e)
    {
        FileTransferProgressUpdated?.Invoke(this, e);
    }

    public static CtActionScript ParseFromXml(string xmlPath, CancellationToken cancellationToken)
    {
        var doc = XDocument.Load(xmlPath);
        var ctActionScript = new CtActionScript();
        var actionFactory = new ActionFactory();
        var compatibilityFactory = new CompatibilityFactory();

        // Every child of Compatibility goes to the factory, so an unknown child name throws. The
        // Compatibility element itself must exist, even if it is empty.
        var compatibility = ParsingUtility.GetRootElement(doc, "Compatibility");
        foreach (var elementCompat in compatibility.Elements())
        {
            var compat = compatibilityFactory.CreateCompatibility(elementCompat);
            ctActionScript.ScriptCompatibility.Add(compat);
        }

        var action = ParsingUtility.GetRootElement(doc, "CompoundAction");
        // Only children named Action are taken, in document order, and that is the order in which
        // they execute. Other child names are ignored.
        foreach (var elementAction in action.Elements("Action"))
        {
            var compAction = actionFactory.CreateAction(elementAction, cancellationToken);
            ctActionScript.CompoundAction.Add(compAction);
        }

        return ctActionScript;
    }

    public  async Task<bool> ExecuteScript(IConnection connection, IProgress<ActionProgressReport> progress, CancellationTokenSource cancellationTokenSource)
    {
        CurrentActionNumber = 0;
        OverallExecuteStatus = (ActionStatus.Started, "");

        // An empty check list skips straight to execution. Checks stop at the first false, so
        // later checks are not awaited.
        if (ScriptCompatibility.Count > 0)
        {
            var isCompatible = true;
            foreach (var compat in ScriptCompatibility)
            {
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    OverallExecuteStatus = (ActionStatus.Failed, ": Package execution was cancelled.");
                    Logger.Info("Package execution cancelled by user.");
                    return false;
                }

                if (!await compat.IsCompatible(connection))
                {
                    isCompatible = false;
                    break;
                }
            }
            if (!isCompatible)
            {
                OverallExecuteStatus = (ActionStatus.Failed, ": Device is incompatible with this CTPackage.");
                Logger.Error("Device is incompatible with this CTPackage.");
                return false;
            }
        }

        Logger.Info("CTPackage compatibility checks passed, executing action script.");
        

        // A script with no actions counts as a failure, not as a trivial success.
        if (CompoundAction.Count < 1)
        {
            OverallExecuteStatus = (ActionStatus.Failed, ": Package execution failed - no actions found in CtActionScript.");
            Logger.Info("CTPackage execution failed, no actions found in script.");
            return false;
        }

        foreach (var action in CompoundAction)
        {
            // Cancellation is only checked between actions. An action already running, including
            // its retries, is not interrupted from here.
            if (cancellationTokenSource.IsCancellationRequested)
            {
                OverallExecuteStatus = (ActionStatus.Failed, ": Package execution was cancelled.");
                Logger.Info("Package execution cancelled by user.");
                return false;
            }

            CurrentActionNumber++;

            action.TransferProgressUpdated += Action_TransferProgressUpdated;

            bool isCompatible = false;
            progress.Report(new ActionProgressReport(action.Name, ActionStatus.InProgress, 0, action));
            // The loop allows NumberOfRetries + 1 attempts. With NumberOfRetries = 2, attempts 0,
            // 1 and 2 run: the first as a normal run, the other two with the retry flag set to
            // true.
            for (var attempt = 0; attempt < action.NumberOfRetries + 1; attempt++)
            {
                if (attempt > 0)
                {
                    progress.Report(new ActionProgressReport(action.Name, ActionStatus.Retrying, attempt, action));

                    if (await action.Execute(connection, progress,true))
                    {
                        progress.Report(new ActionProgressReport(action.Name, ActionStatus.Complete, attempt, action));
                        isCompatible = true;
                        break;
                    }
                }
                else
                {
                    if (await action.Execute(connection, progress, false))
                    {
                        progress.Report(new ActionProgressReport(action.Name, ActionStatus.Complete, attempt, action));
                        isCompatible = true;
                        break;
                    }
                }
                // Reached only when the attempt returned false. A step that fails three times
                // therefore reports Failed three times before the final outcome.
                progress.Report(new ActionProgressReport(action.Name, ActionStatus.Failed, attempt, action));
            }

            // Here isCompatible means the action succeeded on some attempt.
            if (!isCompatible && !action.ContinueOnError)
            {
                progress.Report(new ActionProgressReport(action.Name, ActionStatus.FailedAfterRetries, action.NumberOfRetries, action));
                OverallExecuteStatus = (ActionStatus.Failed, ": Package execution failed during " + action.Name + " operation.");
                Logger.Error("CTPackage execution failed.");
                return false;
            }

            if (!isCompatible && action.ContinueOnError)
            {
                // Unlike the other reports, this one carries no action object. Its ActionIncrement
                // of 1 still lets the caller count the step as finished.
                progress.Report(new ActionProgressReport(action.Name, ActionStatus.ContinuingOnError, action.NumberOfRetries));
            }
        }

        OverallExecuteStatus = (ActionStatus.Complete, ": Package execution successful.");
        Logger.Info("CTPackage execution successful.");

        return true;
    }
}
