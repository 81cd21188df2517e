using System.Collections.Generic;
using System.Linq;
using Markdig.Extensions.Yaml;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace FenveZa.Services.Help.ContextHelp {
    public partial class ContextHelpFileMetadata {

        /// <summary>
        /// Reads the YAML front matter of a help file (id, contextualiseIds, aliases: alias -> heading
        /// id). Without an id the first heading's id names the file. With ContextualiseIds the file's
        /// headings are known as "fileid_headingid" (see MarkdownContextHelp.GetHelp with a context).
        /// </summary>
        public static ContextHelpFileMetadata Create(MarkdownDocument markdown) {
            ContextHelpFileMetadata metadata = null;

            var frontMatter = markdown.Descendants<YamlFrontMatterBlock>().FirstOrDefault();
            if (frontMatter != null) {
                var yaml = string.Join("\n", frontMatter.Lines.Lines.Take(frontMatter.Lines.Count)
                    .Select(l => l.ToString()).Where(l => l.Trim() != "---" && l.Trim() != "..."));
                var deserializer = new DeserializerBuilder().WithNamingConvention(new CamelCaseNamingConvention()).IgnoreUnmatchedProperties().Build();
                metadata = deserializer.Deserialize<ContextHelpFileMetadata>(yaml);
            }

            metadata = metadata ?? new ContextHelpFileMetadata();
            metadata.Aliases = metadata.Aliases ?? new Dictionary<string, string>();
            if (string.IsNullOrEmpty(metadata.Id)) {
                metadata.Id = markdown.Descendants<HeadingBlock>().Select(h => h.GetAttributes().Id).FirstOrDefault(id => id != null);
            }
            if (metadata.ContextualiseIds && !string.IsNullOrEmpty(metadata.Id)) {
                metadata.ContextPrefix = metadata.Id + "_";
            }
            return metadata;
        }
    }
}
