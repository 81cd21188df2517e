/*
 * Supplies eight lists of analog and digital I/O parameter definitions, split by input or output
 * and by drive or module, each read from a JSON string in the project resources. Every getter
 * follows the same lazy pattern: it returns its static field if set, otherwise deserializes the
 * matching resource with the shared Settings, stores the list and returns it. Because the caches
 * are static, all instances share them, and each resource is parsed once per process unless it
 * deserializes to null. Settings carries the converters that let JSON be read into interface-typed
 * lists.
 */
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public class InputOutputDataRepository : IInputOutputDataRepository
    {
        /// <summary>
        /// Static caches, null until first requested; a null result from deserialization leaves the
        /// field null, so the next call parses the resource again.
        /// </summary>
        private static List<IAnalogIoParameterData> AnalogInputParametersDrive;
        private static List<IAnalogIoParameterData> AnalogInputParametersModule;
        private static List<IAnalogIoParameterData> AnalogOutputParametersDrive;
        private static List<IAnalogIoParameterData> AnalogOutputParametersModule;
        private static List<IDigitalIoParameterData> DigitalInputParametersDrive;
        private static List<IDigitalIoParameterData> DigitalInputParametersModule;
        private static List<IDigitalIoParameterData> DigitalOutputParametersDrive;
        private static List<IDigitalIoParameterData> DigitalOutputParametersModule;

        public IEnumerable<IAnalogIoParameterData> GetAnalogInputParametersDrive()
        {
            // The assignment expression both stores and yields the new list, so the first call
            // parses and later calls skip the right side of ??.
            return AnalogInputParametersDrive ??
                   (AnalogInputParametersDrive =
                       JsonConvert.DeserializeObject<List<IAnalogIoParameterData>>(Resources.AnalogInputParametersDrive, Settings));
        }

        public IEnumerable<IAnalogIoParameterData> GetAnalogInputParametersModule()
        {
            return AnalogInputParametersModule ??
                   (AnalogInputParametersModule =
                       JsonConvert.DeserializeObject<List<IAnalogIoParameterData>>(Resources.AnalogInputParametersModule, Settings));
        }

        public IEnumerable<IDigitalIoParameterData> GetDigitalInputParametersDrive()
        {
            return DigitalInputParametersDrive ??
                   (DigitalInputParametersDrive =
                       JsonConvert.DeserializeObject<List<IDigitalIoParameterData>>(Resources.DigitalInputParametersDrive, Settings));
        }

        public IEnumerable<IDigitalIoParameterData> GetDigitalInputParametersModule()
        {
            return DigitalInputParametersModule ??
                   (DigitalInputParametersModule =
                       JsonConvert.DeserializeObject<List<IDigitalIoParameterData>>(Resources.DigitalInputParametersModule, Settings));
        }

        public IEnumerable<IAnalogIoParameterData> GetAnalogOutputParametersDrive()
        {
            return AnalogOutputParametersDrive ??
                   (AnalogOutputParametersDrive =
                       JsonConvert.DeserializeObject<List<IAnalogIoParameterData>>(Resources.AnalogOutputParametersDrive, Settings));
        }

        public IEnumerable<IAnalogIoParameterData> GetAnalogOutputParametersModule()
        {
            return AnalogOutputParametersModule ??
                   (AnalogOutputParametersModule =
                       JsonConvert.DeserializeObject<List<IAnalogIoParameterData>>(Resources.AnalogOutputParametersModule, Settings));
        }

        public IEnumerable<IDigitalIoParameterData> GetDigitalOutputParametersDrive()
        {
            return DigitalOutputParametersDrive ??
                   (DigitalOutputParametersDrive =
                       JsonConvert.DeserializeObject<List<IDigitalIoParameterData>>(Resources.DigitalOutputParametersDrive, Settings));
        }

        public IEnumerable<IDigitalIoParameterData> GetDigitalOutputParametersModule()
        {
            return DigitalOutputParametersModule ??
                   (DigitalOutputParametersModule =
                       JsonConvert.DeserializeObject<List<IDigitalIoParameterData>>(Resources.DigitalOutputParametersModule, Settings));
        }

        /// <summary>
        /// The two converters tie each interface to a concrete class, since Json.NET cannot create
        /// an interface on its own. This is a static initializer, so it has run before any getter
        /// can use it, even though it is declared below them.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter>
            {
                new InputOutputAbstractConverter<AnalogIoParameterData, IAnalogIoParameterData>(),
                new InputOutputAbstractConverter<DigitalIoParameterData, IDigitalIoParameterData>()
            }
        };
    }
}
