namespace FenveZa.Setup.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using NLog;

    /// <summary>
    /// Utility class for working with reflection.
    /// </summary>
    public static class ReflectionUtilities
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Determines whether the specified type supports an interface.
        /// </summary>
        /// <param name="type">The specified type.</param>
        /// <param name="inter">The interface.</param>
        /// <returns>
        /// <c>true</c> if the specified type supports the interface; otherwise, <c>false</c>.
        /// </returns>
        public static bool DoesTypeSupportInterface(Type type, Type inter)
        {
            // Covers ordinary inheritance and closed interfaces. The next check matches open
            // generic definitions such as IFoo<>, which IsAssignableFrom never matches.
            if (inter.IsAssignableFrom(type))
            {
                return true;
            }

            // Only interfaces are tested for the open generic case, so a type that derives from an
            // open generic base class is not found.
            if (type.GetInterfaces().Any(i => (i.IsGenericType) && (i.GetGenericTypeDefinition() == inter)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the assemblies that reference the current assembly.
        /// </summary>
        /// <param name="assembly">The current assembly.</param>
        /// <returns>Assemblies referencing the current one.</returns>
        public static IEnumerable<Assembly> GetReferencingAssemblies(Assembly assembly)
        {
            // Seems to be a limitation in reflection.  The only way to find referencing assemblies is to search through the current AppDomain
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>
        /// Discover all types within the loaded assemblies that support a specific interface or inherit from a class.
        /// </summary>
        /// <param name="desiredType">Interface or class type to find within the currently loaded assemblies.  This type and all assemblies
        /// that it is referenced from are searched to find all subtypes that support it.
        /// </param>
        /// <returns>An enuemration of all sub-types that support the interface or inherit from the class type.</returns>
        public static IEnumerable<Type> TypesImplementingInterface(Type desiredType)
        {
            // In practice this searches every assembly loaded in the current AppDomain. Assemblies
            // not yet loaded are missed, and Distinct removes the duplicate of the type's own
            // assembly.
            var assembliesToSearch = new[] { desiredType.Assembly }.Concat(GetReferencingAssemblies(desiredType.Assembly)).Distinct().ToList();

            List<Type> matchingTypes = new List<Type>();
            foreach (var assemblyToSearch in assembliesToSearch)
            {
                Logger.Trace("Searching assembly " + assemblyToSearch.FullName);
                // When GetTypes fails, that whole assembly adds no types, including any that did
                // load. The error is logged and the search goes on.
                try
                {
                    foreach (var type in assemblyToSearch.GetTypes())
                    {
                        if (DoesTypeSupportInterface(type, desiredType))
                        {
                            matchingTypes.Add(type);
                        }
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    Logger.Error(ex);

                    if (ex.LoaderExceptions != null)
                    {
                        foreach (var loaderException in ex.LoaderExceptions)
                        {
                            Logger.Error(loaderException);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Failed to load assembly");
                }
            }

            return matchingTypes;
        }

        /// <summary>
        /// Discover all types within the loaded assemblies that support a specific interface or inherit from a class and are not abstract.
        /// </summary>
        /// <param name="desiredType">Interface or class type to find within the currently loaded assemblies.  This type and all assemblies
        /// that it is referenced from are searched to find all subtypes that support it.
        /// </param>
        /// <returns>An enuemration of all non-abstract sub-types that support the interface.</returns>
        public static IEnumerable<Type> NonAbstractTypesImplementingInterface(Type desiredType)
        {
            // Interfaces are abstract as well, so this removes the desired interface type itself.
            return TypesImplementingInterface(desiredType).Where(t => !t.IsAbstract);
        }
    }
}
