using System.Globalization;
using FenveZa.ActivityShell.Application.Languages;
using FenveZa.Core;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// The language manager as the block diagram views take it (087's BlockDiagramWinFormsHost), from the program's composition.
    /// </summary>
    public class LanguageManagerTests
    {
        [Fact]
        public void LanguageManager_IsInTheProgram_WithTheCurrentLanguage()
        {
            HostComposition.Start();

            var language = IoC.GetInstance<ILanguageManager>().CurrentLanguage;

            Assert.Equal(CultureInfo.CurrentUICulture.Name, language.LanguageCode);
        }
    }
}
