using System;
using System.Collections.Generic;

namespace FenveZa.Services.Help {
    /// <summary>
    /// Context help built from a context help configuration: HTML help for ids, optionally within a
    /// context.
    /// </summary>
    public interface IContextHelpProvider {

        string Identifier { get; }

        Uri BaseUrl { get; }

        IEnumerable<string> Refs { get; }

        /// <summary>
        /// The HTML of the help section for the id (looked up first as "context_id"); empty when
        /// there is none.
        /// </summary>
        string GetHelp(string id, string context = null, bool wrapInTemplate = false);

        string GetHelpEditableSource(string id);

        string ToHtmlDocument(string html);

        string GetStylesheet();

        void RefreshFileEntries();
    }
}
