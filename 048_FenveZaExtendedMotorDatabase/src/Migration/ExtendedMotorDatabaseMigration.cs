/*
 * Upgrades the custom motor XML files in a folder to the MigrationID held by this class. Each
 * Custom_*.xml file is loaded. If the MigrationID attribute on its /Entries root differs from the
 * target, the steps from the file's ID through the target run on the loaded document. The root is
 * then stamped with the target ID and the file is saved over itself. A failed save is logged and
 * the next file is processed, while any other exception ends the whole run with a single log
 * entry.
 */
using System;
using System.IO;
using System.Xml;
using NLog;
using System.Linq;

namespace FenveZa.ExtendedMotorDatabase.Migration
{
    /// <summary>
    /// Migrate ADM Motor Database
    /// </summary>
    internal static class ExtendedMotorDatabaseMigration
    {
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Target ID written into migrated files. Steps only run for files whose ID is lower than
        /// this.
        /// </summary>
        private static readonly int MigrationID = 0;
        /// <summary>
        /// Parameter names removed by step 1. Matching is exact and case-sensitive.
        /// </summary>
        private static readonly String[] MigrationID1RemoveParameterNames = new string[] { "RatedSpeed", "MaxReferenceClamp" };
        private const string RootNodeName = "/Entries";
        private const string ParameterNameAttribute = "ParameterName";
        private const string ParameterNodeXPath = "/Entries/DatabaseEntry/Parameter";

        /// <summary>
        /// Migrate the Extended Custom Motors.
        /// </summary>
        /// <param name="customDataPath"></param>
        internal static void MigrateExtendedCustomMotors(string customDataPath)
        {
            // Null, empty or whitespace paths are logged and ignored before any DirectoryInfo is
            // created.
            if (string.IsNullOrWhiteSpace(customDataPath))
            {
                Log.Warn("Invalid custom motor path supplied to Migration. Ignoring");
                return;
            }
            try
            {
                var customMotorsDataFolder = new DirectoryInfo(customDataPath);
                // A missing folder is not an error; nothing is done.
                if (customMotorsDataFolder.Exists)
                {
                    var files = customMotorsDataFolder.EnumerateFiles("Custom_*.xml");
                    foreach (var file in files)
                    {
                        XmlDocument xdoc;
                        // Also hands back the loaded document, so each file is parsed only once.
                        bool update = ShouldUpdateFile(file, out xdoc);
                        if (update)
                        {
                            int migrationID = GetFileCurrentMigrationID(xdoc);
                            if (migrationID < MigrationID)
                            {
                                // Passes run from the file's current ID through MigrationID
                                // inclusive. Step 1 acts only on the pass whose ID is 1.
                                for (int currentMigration = migrationID; currentMigration <= MigrationID; currentMigration++)
                                {
                                    #region MigrationIteration
                                    if (currentMigration == 1)
                                    {
                                        // Update to migration ID 1 - Remove parameters for RatedSpeed & MaxReferenceClamp
                                        Log.Info("Running Migration ID 1 - Removing any Parameter entries for RatedSpeed & MaxReferenceClamp");
                                        RemoveParametersFromFile(xdoc, MigrationID1RemoveParameterNames);
                                    }
                                    #endregion
                                }
                                try
                                {
                                    // The new ID is stamped before saving so it is written to disk
                                    // together with the changes.
                                    SetFileCurrentMigrationID(xdoc);
                                    xdoc.Save(file.FullName);
                                }
                                catch (Exception ex3)
                                {
                                    //log it, then
                                    Log.Error(ex3, "Failed to save migrate custom motor data file: " + file.FullName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //log it, then
                Log.Error(ex, "Failed to migrate custom motor data in path " + customDataPath);
            }
        }

        private static void RemoveParametersFromFile(XmlDocument document, string[] removeParameterNames)
        {
            // Selects the Parameter elements directly under the DatabaseEntry elements of the
            // /Entries root.
            var nodeList = document.SelectNodes(ParameterNodeXPath);
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlElement node in nodeList)
                {
                    var parameterName = node?.GetAttribute(ParameterNameAttribute);
                    if (!String.IsNullOrEmpty(parameterName) && removeParameterNames.Contains(parameterName))
                    {
                        // Logs only when the node had a parent and RemoveChild returned it.
                        if (node?.ParentNode?.RemoveChild(node) != null)
                        {
                            Log.Info(parameterName + " removed from motor");
                        }
                    }
                }
            }
        }

        private static bool ShouldUpdateFile(FileInfo f, out XmlDocument document)
        {
            document = new XmlDocument();
            if (f.Exists)
            {
                try
                {
                    // A file that fails to load or parse is treated as not needing an update, and
                    // the exception is discarded.
                    document.Load(f.FullName);
                    var migrationID = GetFileCurrentMigrationID(document);
                    // Any difference in ID counts as needing an update, including a file ID above
                    // the target.
                    return migrationID != MigrationID;
                }
                catch
                {
                    //not an ADM file
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing if the document has no /Entries root element.
        /// </summary>
        private static void SetFileCurrentMigrationID(XmlDocument document)
        {
            ((document?.SelectSingleNode(RootNodeName) as XmlElement))?.SetAttribute("MigrationID", MigrationID.ToString());
        }

        private static int GetFileCurrentMigrationID(XmlDocument document)
        {
            // GetAttribute returns an empty string when the attribute is absent. So a missing
            // root, a missing attribute or non-numeric text all map to 0.
            var strMigrationID = ((document?.SelectSingleNode(RootNodeName) as XmlElement))?.GetAttribute("MigrationID");
            if (!String.IsNullOrEmpty(strMigrationID) && int.TryParse(strMigrationID, out int migrationID))
            {
                return migrationID;
            }
            // default to 0
            return 0;
        }
    }
}
