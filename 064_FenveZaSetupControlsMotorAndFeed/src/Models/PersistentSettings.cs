using FenveZa.Mechanical.Feedback;
using FenveZa.Setup.Settings;
using NLog;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{

    /// <summary>
    /// Helper class for settings serialization and deserialization.
    /// </summary>
    public static class PersistentSettings
    {
        /// <summary>
        /// Looked up again on each access rather than cached.
        /// </summary>
        public static ILogger Logger => LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Serializes to xml
        /// </summary>
        /// <param name="settingsObject"></param>
        /// <returns></returns>
        internal static string ObjectSerialize<T>(T settingsObject)
        {
            var serializer = new XmlSerializer(typeof(T));
            var textWriter = new StringWriter();
            serializer.Serialize(textWriter, settingsObject);
            return textWriter.ToString();
        }

        /// <summary>
        /// Deserializes from xml
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal static T ObjectDeserialize<T>(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                var reader = XmlReader.Create(new StringReader(xml));
                var serializer = new XmlSerializer(typeof(T));
                // XML whose root does not fit T returns default rather than throwing.
                if (serializer.CanDeserialize(reader))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Serializes a settings object to an xml string.
        /// </summary>
        /// <param name="settingsObject"></param>
        /// <returns></returns>
        internal static string Serialize<T>(T settingsObject)
        {
            return ObjectSerialize<T>(settingsObject);
        }

        /// <summary>
        /// Deserializes a settings object from xml.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal static T Deserialize<T>(string xml)
        {
            return ObjectDeserialize<T>(xml);
        }

        /// <summary>
        /// Write Serialized setting using the context provided and key
        /// </summary>
        ///
        public static void WriteSettings<T>(T settingsObject, ISettingsProvider provider, string key, SettingContext context)
        {
            // Only a null key is skipped; an empty key still reaches the provider, while
            // ReadSettings treats empty as missing.
            if (key == null)
            {
                // There is no valid ISettingsProvider and key combo, so just skip this write
                return;
            }

            if (settingsObject != null)
            {
                string serialized = Serialize(settingsObject);
                if (provider != null)
                {
                    provider.WriteSetting(key, serialized, context);
                }
            }
            else
            {
                if (provider != null)
                {
                    // Clearing uses the same context that was passed for writing.
                    provider.ClearSetting(key, context);
                }
                Logger.Warn($"Setting {typeof(T)} cleared");
            }
        }

        /// <summary>
        /// Reads Deserialized setting using the context provided and key
        /// </summary>
        /// <returns></returns>
        public static T ReadSettings<T>(ISettingsProvider provider, string key, SettingContext context)
        {
            if (!string.IsNullOrEmpty(key))
            {
                // A null provider gives null here, so the result is default(T).
                string serialized = provider?.ReadSetting<string>(key, null, context);
                if (!string.IsNullOrEmpty(serialized))
                {
                    return Deserialize<T>(serialized);
                }
            }
            return default(T);
        }
    }

    /// <summary>
    /// Helper class to persist selection of a <see cref="MotorSetting"/>.
    /// </summary>
    public static class PersistentMotorSettings
    {
        const string SelectedMotorKey = "SelectedMotor";

        /// <summary>
        /// Write selected <see cref="MotorSetting"/> to provider.
        /// </summary>
        /// <param name="motorSetting"></param>
        /// <param name="provider"></param>
        public static void WriteSettings(MotorSetting motorSetting, ISettingsProvider provider)
        {
            // Throws NullReferenceException when motorSetting is null; an invalid one is cleared
            // instead of stored.
            if (!motorSetting.IsValid)
            {
                PersistentSettings.Logger.Warn("Invalid setting detected - setting will be cleared");
                motorSetting = null;
            }

            PersistentSettings.WriteSettings<MotorSetting>(motorSetting, provider, SelectedMotorKey, SettingContext.Group);
        }

        /// <summary>
        /// Retrieves selected <see cref="MotorSetting"/> from provider.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static MotorSetting ReadSettings(ISettingsProvider provider)
        {
            return PersistentSettings.ReadSettings<MotorSetting>(provider, SelectedMotorKey, SettingContext.Group);
        }
    }

    /// <summary>
    /// Helper class to persist selection of a <see cref="ThermistorSetting"/>.
    /// </summary>
    public static class PersistentThermistorSettings
    {
        const string SelectedThermistorKey = "SelectedThermistor";

        /// <summary>
        /// Write selected <see cref="ThermistorSetting"/> to provider.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="provider"></param>
        public static void WriteSettings(ThermistorSetting settings, ISettingsProvider provider)
        {
            PersistentSettings.WriteSettings<ThermistorSetting>(settings, provider, SelectedThermistorKey, SettingContext.Group);
        }

        /// <summary>
        /// Retrieves selected <see cref="ThermistorSetting"/> from provider.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static ThermistorSetting ReadSettings(ISettingsProvider provider)
        {
            return PersistentSettings.ReadSettings<ThermistorSetting>(provider, SelectedThermistorKey, SettingContext.Group);
        }
    }

    /// <summary>
    /// Helper class to persist selection of a <see cref="FeedbackSetting"/>.
    /// </summary>
    public static class PersistentFeedbackSettings
    {
        const string SelectedFeedbackKey = "SelectedFeedback";

        /// <summary>
        /// Write selected <see cref="FeedbackSetting"/> to provider.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="provider"></param>
        public static void WriteSettings(FeedbackSetting settings, ISettingsProvider provider)
        {
            PersistentSettings.WriteSettings(settings, provider, SelectedFeedbackKey, SettingContext.Group);
        }

        /// <summary>
        /// Retrieves selected <see cref="FeedbackSetting"/> from provider.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static FeedbackSetting ReadSettings(ISettingsProvider provider)
        {
            return PersistentSettings.ReadSettings<FeedbackSetting>(provider, SelectedFeedbackKey, SettingContext.Group);
        }
    }
}
