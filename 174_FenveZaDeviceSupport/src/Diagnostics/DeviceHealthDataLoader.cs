/*
 * Reads a device's alarm, status and trip definitions, and the parameters that hold them, from
 * YAML files, and packs them into one immutable loader. Load picks a product identifier and builds
 * one deserializer. It then makes six ParseFile calls whose callbacks each fill a captured local.
 * The text files are looked up with a language list and the parameter files by identifier only.
 * Any callback that does not run leaves its local null, which IsComplete reports afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.DeviceSupport.Diagnostics.Alarms;
using FenveZa.DeviceSupport.Diagnostics.DriveStatus;
using FenveZa.DeviceSupport.Diagnostics.Trips;
using FenveZa.DeviceSupport.Diagnostics.Yaml;
using FenveZa.Devices;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace FenveZa.DeviceSupport.Diagnostics
{
    internal class DeviceHealthDataLoader : IDataLoader
    {
        public IReadOnlyList<Alarm> AlarmFlags { get; }

        public ParameterReference AlarmFlagsParameter { get; }

        public IClassifier Classifier { get; }

        /// <summary>
        /// True when all three flag lists were loaded and each has its parameter reference, except
        /// that an empty list needs none; for example, no alarms and a null AlarmFlagsParameter
        /// still count as complete.
        /// </summary>
        public bool IsComplete => AlarmFlags != null
          && (AlarmFlagsParameter != null || (AlarmFlags.Count == 0)) && StatusFlags != null
          && (StatusFlagsParameter != null || (StatusFlags.Count == 0)) && TripFlags != null
          && (TripFlagsParameters != null || (TripFlags.Count == 0));

        public IReadOnlyList<Status> StatusFlags { get; }

        public ParameterReference StatusFlagsParameter { get; }

        public IReadOnlyList<Trip> TripFlags { get; }

        public IReadOnlyList<TripEventParameters> TripFlagsParameters { get; }

        /// <summary>
        /// Private, so instances come only from Load.
        /// </summary>
        private DeviceHealthDataLoader(IClassifier classifier,
            IReadOnlyList<Alarm> alarmFlags, ParameterReference alarmFlagsParameter,
            IReadOnlyList<Status> statusFlags, ParameterReference statusFlagsParameter,
            IReadOnlyList<Trip> tripFlags, IReadOnlyList<TripEventParameters> tripFlagsParameter)
        {
            this.Classifier = classifier;
            this.AlarmFlags = alarmFlags;
            this.AlarmFlagsParameter = alarmFlagsParameter;
            this.StatusFlags = statusFlags;
            this.StatusFlagsParameter = statusFlagsParameter;
            this.TripFlags = tripFlags;
            this.TripFlagsParameters = tripFlagsParameter;
        }

        public static DeviceHealthDataLoader Load(IDevice device)
        {
            // Only a null classifier is checked here; a null device fails on this line with
            // NullReferenceException instead.
            if (device.Classifier == null)
            {
                throw new ArgumentNullException(nameof(device), @"Device classifier cannot be null");
            }

            // Lookup order for localised files: the current culture's full name, then its
            // two-letter code, then the default language's two-letter code.
            var languages = new List<string>
            {
                DeviceSupportProvider.Language.Name,
                DeviceSupportProvider.Language.TwoLetterISOLanguageName,
                DeviceSupportProvider.DefaultLanguage.TwoLetterISOLanguageName
            };
            // A plugin that provides GetDiagnosticsIdentifier replaces the product name as the
            // file identifier.
            var identifier = device.Classifier.Product.Name;
            if (DeviceSupportProvider.PluginProvider.MethodExists("GetDiagnosticsIdentifier", device))
            {
                identifier = (string)DeviceSupportProvider.PluginProvider.Method("GetDiagnosticsIdentifier", device);
            }

            // Uses camel-case keys, reads parameter references through the custom converter,
            // ignores unknown YAML keys and allows private constructors; this one deserializer
            // serves all six files.
            var deserializer = new DeserializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .WithTypeConverter(new ParameterReferenceYamlTypeConverter())
                .IgnoreUnmatchedProperties()
                .EnablePrivateConstructors().Build();

            IReadOnlyList<Alarm> alarmFlags = null;
            ParameterReference alarmFlagsParameter = null;
            IReadOnlyList<Status> statusFlags = null;
            ParameterReference statusFlagsParameter = null;
            IReadOnlyList<Trip> tripFlags = null;
            IReadOnlyList<TripEventParameters> tripFlagsParameters = null;

            YamlHelper.ParseFile(languages, identifier, "AlarmFlags", reader =>
            {
                var result = deserializer.Deserialize<Dictionary<string, Alarm>>(reader);

                // Group 1 is the alarm number and group 2 an optional single digit inside brackets
                // after a dot: "12" gives Id 12, and "12.[Slot 3]" gives Id 12 and SlotNumber 3.
                // The pattern is not anchored, so a key only needs a digit somewhere to match.
                Regex regex = new Regex(@"(\d+)(?:\.\[[a-zA-Z\s]*(\d)?\])?");

                foreach (var kvp in result)
                {
                    var match = regex.Match(kvp.Key);
                    if (match.Success)
                    {
                        kvp.Value.Id = int.Parse(match.Groups[1].Value);
                        // A key with a dot but no bracketed digit, such as "12.5", leaves group 2
                        // empty, and int.Parse then throws FormatException.
                        if (kvp.Key.Contains("."))
                        {
                            kvp.Value.SlotNumber = int.Parse(match.Groups[2].Value);
                        }
                    }
                    else
                    {
                        // A key with no digit at all stops the whole load.
                        throw new InvalidDataException("Invalid alarm value specified.");
                    }
                }
                alarmFlags = result.Values.ToList().AsReadOnly();
            });

            YamlHelper.ParseFile(identifier, "AlarmFlagsParameters", reader =>
            {
                var result = deserializer.Deserialize<Dictionary<string, Dictionary<string, ParameterReference>>>(reader);
                // Only the first inner value of the first outer entry is kept; an empty mapping
                // gives null.
                var firstOrDefault = result.Values.FirstOrDefault();
                alarmFlagsParameter = firstOrDefault != null ? firstOrDefault.Values.FirstOrDefault() : null;
            });

            YamlHelper.ParseFile(languages, identifier, "StatusFlags", reader =>
            {
                var result = deserializer.Deserialize<Dictionary<int, Status>>(reader);

                foreach (var kvp in result)
                {
                    // The dictionary key becomes the status Id.
                    kvp.Value.Id = kvp.Key;
                }
                statusFlags = result.Values.ToList().AsReadOnly();
            });

            YamlHelper.ParseFile(identifier, "StatusFlagsParameters", reader =>
            {
                var result = deserializer.Deserialize<Dictionary<string, Dictionary<string, ParameterReference>>>(reader);
                var firstOrDefault = result.Values.FirstOrDefault();
                statusFlagsParameter = firstOrDefault != null ? firstOrDefault.Values.FirstOrDefault() : null;
            });

            YamlHelper.ParseFile(languages, identifier, "TripFlags", reader =>
            {
                var result = deserializer.Deserialize<Dictionary<string, InternalTrip>>(reader);
                // Keyed by trip number so that sub-trips can find their parent.
                var trips = new Dictionary<int, Trip>();

                foreach (var kvp in result)
                {
                    try
                    {
                        kvp.Value.Id = kvp.Key;
                        // A dotted id such as "10.2" is a sub-trip of trip 10. The indexer throws
                        // KeyNotFoundException unless trip 10 was enumerated first, so parents
                        // must come before their sub-trips.
                        if (kvp.Value.Id.Contains('.'))
                        {
                            var subTrip = SubTrip.FromInternalTrip(kvp.Value);
                            // Attach to parent trip
                            trips[int.Parse(kvp.Value.Id.Split('.')[0])].AddSubTrip(subTrip.Id, subTrip);
                            continue;
                        }
                        var trip = Trip.FromInternalTrip(kvp.Value);
                        // Add throws on a repeated trip id.
                        trips.Add(trip.Id, trip);
                    }
                    catch (Exception ex)
                    {
                        // Prints the failure, then rethrows it so the whole load stops.
                        Console.WriteLine(ex);
                        throw;
                    }
                }
                tripFlags = trips.Values.ToList().AsReadOnly();
            });
            YamlHelper.ParseFile(identifier, "TripFlagsParameters", reader =>
            {
                var result =
                    deserializer.Deserialize<Dictionary<string, Dictionary<string, List<ParameterReference>>>>(reader);
                var tripEventParameters = new List<TripEventParameters>();
                foreach (var kvp in result)
                {
                    // Entries with no inner items are skipped; of the rest, only the first inner
                    // list is read.
                    if (kvp.Value.Any())
                    {
                        ParameterReference trip = null;
                        ParameterReference subTrip = null;
                        ParameterReference time = null;
                        ParameterReference date = null;
                        foreach (var parameterReference in kvp.Value.First().Value)
                        {
                            // Sorts each reference by type. Trip and TripHistory both fill the
                            // trip slot, and a later reference of the same type replaces an
                            // earlier one. Alarm and any other type abort the load.
                            switch (parameterReference.ParameterReferenceType)
                            {
                                case ParameterReferenceType.Trip:
                                case ParameterReferenceType.TripHistory:
                                    trip = parameterReference;
                                    break;
                                case ParameterReferenceType.SubTrip:
                                    subTrip = parameterReference;
                                    break;
                                case ParameterReferenceType.TripTime:
                                    time = parameterReference;
                                    break;
                                case ParameterReferenceType.TripDate:
                                    date = parameterReference;
                                    break;
                                case ParameterReferenceType.Alarm:
                                default:
                                    throw new ArgumentException(@"Unsupported parameter reference type.");
                            }
                        }

                        // Without a trip reference the entry is dropped, however many other
                        // references it had.
                        if (trip != null)
                        {
                            var item = new TripEventParameters(trip)
                            {
                                SubTrip = subTrip,
                                Time = time,
                                Date = date
                            };
                            tripEventParameters.Add(item);
                        }
                    }
                }
                tripFlagsParameters = tripEventParameters;
            });
            // Any value that a callback did not set is passed through as null.
            return new DeviceHealthDataLoader(device.Classifier, alarmFlags, alarmFlagsParameter,
                statusFlags, statusFlagsParameter, tripFlags, tripFlagsParameters);
        }
    }
}
