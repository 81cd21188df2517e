using System.IO;
using System.Xml.Serialization;
using FenveZa.Scope;
using FenveZa.Setup.Controls.Scope;
using Xunit;
using Rate = FenveZa.Setup.Controls.Scope.ScopeDefinition.ScopeRecorderRate;

namespace SetupControls.Tests
{
    /// <summary>The scope definition (066) written to a scope file and read back, as the scope tool saves and loads it.</summary>
    public class ScopeDefinitionTests
    {
        [Fact]
        public void The250MicrosecondRecorderRate_IsRestoredWhenTheScopeIsLoaded()
        {
            var saved = new ScopeDefinition { RecorderRate = Rate.Rate250us };
            var serializer = new XmlSerializer(typeof(ScopeData));
            var file = new StringWriter();
            serializer.Serialize(file, saved.ToScopeData());

            // A definition at its default rate (1 ms) takes the stored rate on loading.
            var loaded = new ScopeDefinition();
            loaded.FromScopeData(null, (ScopeData)serializer.Deserialize(new StringReader(file.ToString())));
            Assert.Equal(Rate.Rate250us, loaded.RecorderRate);
        }
    }
}
