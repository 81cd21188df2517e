/*
 * Checks the shell's XML-backed settings. User settings are started through MEF as the shell
 * starts them, then written, saved, reloaded and reset. XMLSettingsProvider is also used directly
 * against files whose provider id or schema version does not match, whose values are user-set or
 * left at their defaults, or whose stored types cannot be resolved. Every test clears and reuses
 * the one UserFolder directory, so the tests share it and run one at a time.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.Application.Settings;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// Joins the collection whose definition sets SystemInfo's paths once, so these tests never run
    /// alongside others that use the same folder.
    /// </summary>
    [Collection("UserFolder")]
    public class SettingsTests
    {
        private static ISettings StartUserSettings()
        {
            // As the shell joins them: the wrapper is composed, plug-ins import "UserSettings",
            // then the application initialises the wrapper and plug-ins register their settings.
            var container = new CompositionContainer(new TypeCatalog(typeof(SettingsWrapper)));
            // The same wrapper instance backs both exports, so the settings taken here are the
            // ones Initialise prepares on the next line.
            var settings = container.GetExportedValue<ISettings>("UserSettings");
            container.GetExportedValue<SettingsWrapper>().Initialise();
            // Registered after Initialise, as plug-ins do, with a value equal to its default, so
            // it stays at default status.
            settings.RegisterSetting("Culture", "en", "en");
            settings.RegisterSetting(new SettingValue("TraceMarks", false));
            return settings;
        }

        [Fact]
        public void UserSettingsSurviveSaveAndLoadAndDefaultsAreNotStored()
        {
            UserFolder.Clear();
            var settings = StartUserSettings();
            // Banner is written without being registered first; the reload shows that such a value
            // is still stored.
            settings.Write("Banner", 1);
            // A transient setting is kept in memory but left out of the file, which is checked
            // below.
            settings.RegisterSetting(new SettingValue("Scratch", 3) { IsTransient = true });
            settings.GetSetting("TraceMarks").Value = true;
            // Saving writes UserSettings.xml into the folder that SystemInfo was given, which is
            // UserFolder.Path.
            Assert.True(settings.Save());

            string xml = File.ReadAllText(Path.Combine(UserFolder.Path, "UserSettings.xml"));
            // Culture still equals its registered default, so it is not written; the reload below
            // gets it back from registration alone.
            Assert.DoesNotContain("Culture", xml);
            Assert.DoesNotContain("Scratch", xml);

            // A second container starts from nothing, so every value it reads must come from the
            // file just saved.
            var loaded = StartUserSettings();
            Assert.Equal(1, loaded.ReadInt("Banner", 0));
            Assert.Equal(true, loaded.GetSetting("TraceMarks").Value);
            Assert.Equal("en", loaded.ReadString("Culture", null));

            loaded.Write("Culture", "de");
            // Reset returns true when it changes the value, and it puts Culture back to Default
            // status.
            Assert.True(loaded.Reset("Culture"));
            Assert.Equal(SettingStatus.Default, loaded.GetSetting("Culture").Status);
        }

        [Fact]
        public void FileOfAnotherProviderOrSchemaIsRefused()
        {
            string file = Path.Combine(UserFolder.Path, "Other.xml");
            Guid guid = Guid.NewGuid();
            UserFolder.Clear();
            new XMLSettingsProvider(file, guid).Save(new SettingsCollection { new SettingValue("A", 1) });

            // The file carries the guid it was saved with, so a provider built with a fresh guid
            // refuses it.
            Assert.Throws<InvalidDataException>(() => new XMLSettingsProvider(file, Guid.NewGuid()).Load());
            // Raising the Version attribute makes the schema unknown to the reader, even with the
            // matching guid.
            File.WriteAllText(file, File.ReadAllText(file).Replace("Version=\"1\"", "Version=\"2\""));
            Assert.Throws<UnknownSchemaException>(() => new XMLSettingsProvider(file, guid).Load());
            // Through SettingsManager the same failure comes back as false instead of an
            // exception.
            Assert.False(new SettingsManager { SettingsProvider = new XMLSettingsProvider(file, guid) }.Load());
        }

        // A user-set value read back from the file keeps its status, so saving the loaded settings without defaults keeps it.
        [Fact]
        public void LoadedUserSetValueIsKeptBySaveNonDefaults()
        {
            string file = Path.Combine(UserFolder.Path, "Other.xml");
            Guid guid = Guid.NewGuid();
            UserFolder.Clear();
            var provider = new XMLSettingsProvider(file, guid);
            // Culture ("de", default "en") differs from its default, while Banner (1, default 1)
            // does not.
            provider.Save(new SettingsCollection { new SettingValue("Culture", "de", "en"), new SettingValue("Banner", 1, 1) });

            SettingsCollection loaded = provider.Load();
            Assert.Equal(SettingStatus.UserSet, loaded["Culture"].Status);
            provider.SaveNonDefaults(loaded);
            // SaveNonDefaults drops Banner because it equals its default, so only the user-set
            // Culture is reread.
            Assert.Equal("de", Assert.Single(provider.Load().Values).Value);
        }

        // A stored setting whose type is outside mscorlib (UriKind lives in System.dll) is skipped; the rest still load.
        [Fact]
        public void SettingOfATypeNotFoundIsSkippedAndTheRestLoad()
        {
            string file = Path.Combine(UserFolder.Path, "Other.xml");
            Guid guid = Guid.NewGuid();
            UserFolder.Clear();
            var provider = new XMLSettingsProvider(file, guid);
            provider.Save(new SettingsCollection { new SettingValue("Kind", UriKind.Absolute), new SettingValue("Banner", 1) });

            // The UriKind entry is skipped, so Banner is the only value that loads.
            Assert.Equal(1, Assert.Single(provider.Load().Values).Value);
        }
    }
}
