/*
 * Saves the open workspace views to a JSON file and reads them back. SaveViews turns the views
 * into a WorkspaceViewsJsonCollection and serializes it. If the serializer throws, for example on
 * a reference loop, it retries with the data wrapped in ReferenceWrapper and reference tracking
 * on. LoadViews finds that wrapper by searching the text and picks matching settings. Failures on
 * either side are logged and never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using FenveZa.Services.UI.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NLog;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Serialization
{
    /// <summary>
    /// This class allows to serialize a UI layout and associated views and load them back in order to restore the workspace.
    /// </summary>
    public static class UserWorkspaceSerializer
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Class used for wrapping the serialized object when cyclic references are detected by the JSON serializer.
        /// <remarks><seealso href="https://github.com/JamesNK/Newtonsoft.Json/blob/master/Src/Newtonsoft.Json.Tests/Serialization/ReferenceLoopHandlingTests.cs"/></remarks>
        /// </summary>
        private class ReferenceWrapper<T>
        {
            /// <summary>
            /// Acts as a marker: LoadViews searches the file text for this property name to learn
            /// that the data is wrapped.
            /// </summary>
            public bool UsePreserveReferences { get; set; }

            public T Data { get; set; }
        }

        /// <summary>
        /// Restricts the types that may be created from type names stored in a workspace file.
        /// </summary>
        private sealed class WorkspaceSerializationBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The base binder resolves the name first, and the check below may then reject the
                // type. The exception ends the whole load, so LoadViews returns null.
                var type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                {
                    throw new JsonSerializationException("Type not allowed in workspace file: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays and closed generics are judged by their parts. List<Guid> passes because
                // List<> lives in System.Collections.Generic and Guid is listed.
                // Dictionary<string, X> fails whenever X fails.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
                }
                // The open Nullable<> is listed so that Nullable<T> passes through the generic
                // branch when T itself is allowed.
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) ||
                    type == typeof(Guid) || type == typeof(Nullable<>))
                {
                    return true;
                }
                // Any other type passes only if its assembly's simple name starts with the fixed
                // prefix checked here, or if it sits in one of the two collection namespaces.
                var assemblyName = type.Assembly.GetName().Name;
                return assemblyName.StartsWith("FenveZa", StringComparison.Ordinal) ||
                       type.Namespace == "System.Collections.Generic" ||
                       type.Namespace == "System.Collections.ObjectModel";
            }
        }

        /// <summary>
        /// Serializes the current workspace views and saves them to the specified file path.
        /// </summary>
        /// <param name="views">The currently open views.</param>
        /// <param name="selectedWindowIndex">The index of the currently selected window.</param>
        /// <param name="userFilePath">The file path where the user views are to be saved.</param>
        public static void SaveViews(IEnumerable<IView> views, int selectedWindowIndex, string userFilePath)
        {
            try
            {
                // ProjectOverviewViewModel views are left out, so they never reach the file; the
                // remaining views keep their order.
                var workspaceViewsJsonCollection = new WorkspaceViewsJsonCollection(views.Where(v => !(v is ProjectOverviewViewModel)), selectedWindowIndex);

                string serializedViews = null;
                try
                {
                    serializedViews = JsonConvert.SerializeObject(workspaceViewsJsonCollection, GetSettings());
                }
                catch (JsonSerializationException)
                {
                    // Second attempt, with $id/$ref reference tracking. The wrapper's flag is what
                    // later lets LoadViews choose the same settings. If this attempt also throws,
                    // the outer catch logs it and nothing is written.
                    serializedViews = JsonConvert.SerializeObject(new ReferenceWrapper<WorkspaceViewsJsonCollection>
                    {
                        UsePreserveReferences = true,
                        Data = workspaceViewsJsonCollection
                    },
                    GetSettings(true));
                }

                // The existing file is only overwritten once serialization has produced text.
                if (!string.IsNullOrWhiteSpace(serializedViews))
                {
                    System.IO.File.WriteAllText(userFilePath, serializedViews);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error saving user views to file - " + ex.Message);
            }

        }

        /// <summary>
        /// Loads the workspace views from the specified file path.
        /// </summary>
        /// <param name="userFilePath">The file path from which to load the user views.</param>
        /// <returns>A <see cref="WorkspaceViewsJsonCollection"/> containing the loaded user views, or <see langword="null"/> if an error occurs.</returns>
        public static WorkspaceViewsJsonCollection LoadViews(string userFilePath)
        {
            if (System.IO.File.Exists(userFilePath))
            {
                try
                {
                    var jsonText = System.IO.File.ReadAllText(userFilePath);

                    // The text is searched rather than parsed. The true check matches the key and
                    // value spacing that the indented writer produces; otherwise the wrapper is
                    // read without reference tracking.
                    if (jsonText.Contains("\"UsePreserveReferences\""))
                    {
                        var preserveReferencesHandling = jsonText.Contains("\"UsePreserveReferences\": true");
                        return JsonConvert.DeserializeObject<ReferenceWrapper<WorkspaceViewsJsonCollection>>(
                            jsonText, GetSettings(preserveReferencesHandling)).Data;
                    }
                    return JsonConvert.DeserializeObject<WorkspaceViewsJsonCollection>(jsonText, GetSettings());
                }
                catch (Exception ex)
                {
                    Logger.Error("Error loading user views from file - " + ex.Message);
                }
            }

            // Null means either that no file exists or that reading failed; the caller cannot tell
            // which.
            return null;
        }

        private static JsonSerializerSettings GetSettings(bool preserveReferencesHandling = false)
        {
            // TypeNameHandling.All writes a $type entry for every object, so argument values typed
            // as object come back as their saved types. The binder limits which of those names may
            // be created.
            var settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                TypeNameHandling = TypeNameHandling.All,
                SerializationBinder = new WorkspaceSerializationBinder()
            };

            if (preserveReferencesHandling)
            {
                settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            }

            // A new converter is added on every call, so each settings object reads integers as
            // Int32.
            settings.Converters.Add(new JsonInt32Converter());

            return settings;
        }
    }
}
