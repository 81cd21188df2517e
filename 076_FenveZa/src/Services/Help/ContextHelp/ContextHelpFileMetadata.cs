/*
 * Per-file help metadata taken from a Markdown document: its id, an optional context prefix for
 * heading ids, and alias-to-heading mappings.
 */
using System.Collections.Generic;
using Markdig.Renderers.Html;
using Markdig.Syntax;

namespace FenveZa.Services.Help.ContextHelp {
    public partial class ContextHelpFileMetadata {

        public string Id { get; set; }

        public bool ContextualiseIds { get; set; }

        public string ContextPrefix { get; private set; }

        public Dictionary<string, string> Aliases { get; set; }
    }

}
