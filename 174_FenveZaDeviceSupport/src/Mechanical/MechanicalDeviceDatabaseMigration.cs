using FenveZa.Mechanical.Motors;
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Provides the ability to migrate pre-existing Custom Motors and Feedbacks within the user folder appropriately to
    /// match any schema updates to the files.
    /// </summary>
    internal static class MechanicalDeviceDatabaseMigration
    {
        /// <summary>
        /// Used to log diagnostic information.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The root node name that contains the migration attribute within the XML file
        /// </summary>
        private const string RootNodeName = "/Entries";
        /// <summary>
        /// The parameter name attribute name for the file
        /// </summary>
        private const string ParameterNameAttribute = "ParameterName";
        /// <summary>
        /// The parameter node XPath
        /// </summary>
        private const string ParameterNodeXPath = "/Entries/DatabaseEntry/Parameter";
        /// <summary>
        /// The current migration ID that custom files are brought up to
        /// </summary>
        private static readonly int MigrationID = 0;
        /// <summary>
        /// Parameter Names to remove from custom extended motors during the first upgrade
        /// </summary>
        private static readonly string[] MigrationID1RemoveParameterNames = new string[] { "RatedSpeed", "MaxReferenceClamp" };

        /// <summary>
        /// Migrates any existing extended custom motors present in the user folder
        /// </summary>
        /// <param name="customDataPath"></param>
        internal static void MigrateExtendedCustomMotors(string customDataPath)
        {
            if (string.IsNullOrWhiteSpace(customDataPath))
            {
                // Returns without touching any files; the user folder is left as it is.
                Log.Warn($"Invalid custom motor path supplied to Migration. Ignoring");
                return;
            }

            try
            {
                // Any exception from enumerating the folder ends the whole run. Errors while
                // saving a single file are logged and the loop carries on.
                var customDir = new DirectoryInfo(customDataPath);
                if (customDir.Exists)
                {
                    // Only files named Custom_*.xml are considered; other files in the folder are
                    // never loaded or rewritten.
                    foreach (FileInfo f in customDir.EnumerateFiles(@"Custom_*.xml"))
                    {
                        if (ShouldUpdateFile(f, out XmlDocument document))
                        {
                            int migrationID = GetFileCurrentMigrationID(document);

                            // Files whose stored ID is higher than MigrationID pass
                            // ShouldUpdateFile but fail here, so they are neither changed nor
                            // re-stamped.
                            if (migrationID < MigrationID)
                            {
                                // The loop includes both ends. With MigrationID at 0, the outer
                                // check never passes, so step 1 cannot run at present.
                                for(int i = migrationID; i <= MigrationID; i++)
                                {
                                    if (i == 1)
                                    {
                                        Log.Info($"Running Migration ID 1 - Removing any Parameter entries for RatedSpeed & MaxReferenceClamp");
                                        RemoveParametersFromFile(document, MigrationID1RemoveParameterNames);
                                    }
                                }
                                
                                try
                                {
                                    // The ID is stamped only after all steps have run, so a file
                                    // that fails to save is retried from its old ID next time.
                                    SetFileCurrentMigrationID(document);
                                    document.Save(f.FullName);
                                }
                                catch (Exception e)
                                {
                                    Log.Error(e, $"Failed to save migrate custom motor data file: {f.FullName}");
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to migrate custom motor data in path {customDataPath}");
            }
        }

        #region Migration ID 1

        /// <summary>
        /// Removes any Parameters from the MD file used within the <see cref="ExtendedAsynchronousMotor"/> as they are now responsibility of the GD
        /// </summary>
        /// <param name="document"></param>
        /// <param name="removeParameterNames"></param>
        private static void RemoveParametersFromFile(XmlDocument document, string[] removeParameterNames)
        {
            // Only Parameter nodes directly under DatabaseEntry elements under the Entries root
            // are matched; nested or differently rooted parameters are left alone.
            XmlNodeList nodes = document.SelectNodes(ParameterNodeXPath);
            if (nodes != null && nodes.Count > 0)
            {
                // The list returned by SelectNodes is iterated while matching nodes are being
                // removed from the document.
                foreach (XmlElement docNode in nodes)
                {
                    string parameterName = docNode?.GetAttribute(ParameterNameAttribute);
                    if (!string.IsNullOrEmpty(parameterName))
                    {
                        if (removeParameterNames.Contains(parameterName))
                        {
                            // Logs only when a parent existed and the removal succeeded.
                            if (docNode?.ParentNode?.RemoveChild(docNode) != null)
                            {
                                Log.Info($"{parameterName} removed from motor");
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Determines whether [should update file] [the specified f].
        /// </summary>
        /// <param name="f">The f.</param>
        /// <param name="document">The document.</param>
        /// <returns>System.Boolean.</returns>
        private static bool ShouldUpdateFile(FileInfo f, out XmlDocument document)
        {
            // The caller always receives a document, even when the file is missing or fails to
            // parse; in those cases it is empty and false is returned.
            document = new XmlDocument();
            if (f.Exists)
            {
                try
                {
                    document.Load(f.FullName);
                    // Any ID other than the current one, higher or lower, counts as needing an
                    // update.
                    if (GetFileCurrentMigrationID(document) != MigrationID)
                    {
                        return true;
                    }
                }
                catch
                {
                    //ignore invalid XML files
                }
            }
            return false;
        }
        /// <summary>
        /// Sets the migration id on the root node of the custom database file
        /// </summary>
        /// <param name="document"></param>
        private static void SetFileCurrentMigrationID(XmlDocument document)
        {
            (document?.SelectSingleNode(RootNodeName) as XmlElement)?.SetAttribute("MigrationID", MigrationID.ToString());
        }

        /// <summary>
        /// Simple parse of the migration variable from the root node of the XML document
        /// </summary>
        /// <param name="document"></param>
        /// <returns>System.Int32.</returns>
        private static int GetFileCurrentMigrationID(XmlDocument document)
        {
            // A missing root, missing attribute or non-numeric value all read as 0, the same as a
            // file that was never migrated.
            string idString = (document?.SelectSingleNode(RootNodeName) as XmlElement)?.GetAttribute("MigrationID");

            if (!string.IsNullOrEmpty(idString) && int.TryParse(idString, out int id))
            {
                return id;
            }
            return 0;
        }
    }
}
