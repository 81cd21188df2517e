/*
 * Loads a context help configuration from a YAML file with camel-case keys, skipping keys that
 * match no property. It then post-processes the result in order: it records the source path,
 * copies DocRefs into Refs, runs an optional harvester over each HarvestRefs file, and resolves
 * HtmlTemplate to a localised absolute path. Any exception in these steps is logged and Read
 * returns null. Refs is the shared table from help id to source that harvesters write and help
 * providers read.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace FenveZa.Services.Help.ContextHelp {
    public delegate void ContextHelpIdHarvesterDelegate(ContextHelpConfig config, string filename);

    public class ContextHelpConfig {

        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        public string Id { get; set; }

        public string Provider { get; set; }

        public Dictionary<string, string> Refs { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> Vars { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Maps a source to the ids it serves, and ConsolidateRefs turns each listed id into a Refs
        /// entry. For example, a.md: [x, y] gives Refs x → a.md and y → a.md.
        /// </summary>
        public Dictionary<string, List<string>> DocRefs { get; set; } = new Dictionary<string, List<string>>();

        public List<string> HarvestRefs { get; set; } = new List<string>();

        public string HtmlTemplate { get; set; }

        public string Filename { get; private set; }

        public string Directory => Path.GetDirectoryName(Filename);

        public static ContextHelpConfig Read(string file, ContextHelpIdHarvesterDelegate harvester = null) {
            try {
                var deserializer = new DeserializerBuilder().WithNamingConvention(new CamelCaseNamingConvention()).IgnoreUnmatchedProperties().Build();
                ContextHelpConfig config = deserializer.Deserialize<ContextHelpConfig>(File.ReadAllText(file));

                // set the filename
                config.Filename = file;

                // consolidate refs
                config.ConsolidateRefs();

                // create refs from managed files
                if (harvester != null)
                    config.HarvestRefFiles(harvester);

                // postprocessing
                if (!string.IsNullOrEmpty(config.HtmlTemplate))
                    config.HtmlTemplate = LocalisedPathHelper.GetLocalisedAbsolutePath(config.HtmlTemplate, Path.GetDirectoryName(file));

                return config;
            }
            catch (Exception ex) {
                Log.Error(ex, "Unable to process context help configuration file {0}", file);
            }
            return null;
        }

        private void ConsolidateRefs() {
            if (DocRefs == null)
                return;

            foreach (var kvp in DocRefs) {
                foreach (var value in kvp.Value) {
                    // Dictionary.Add throws when an id is already in Refs, so a duplicate id makes
                    // Read log the error and return null.
                    this.Refs.Add(value, kvp.Key);
                }
            }
        }

        /// <summary>
        /// Each listed path is resolved against this file's directory, preferring the language
        /// subfolder, and passed to the harvester with this config so that it can add entries to
        /// Refs.
        /// </summary>
        public void HarvestRefFiles(ContextHelpIdHarvesterDelegate harvester) {
            if (HarvestRefs == null)
                return;

            foreach (var file in HarvestRefs) {
                harvester(this, LocalisedPathHelper.GetLocalisedAbsolutePath(file, this.Directory));
            }
        }
    }
}
