using System.Collections.Generic;
using System.Reflection;

namespace FenveZa.DeviceSupport;

/// <summary>
/// Encapsulates options that control what is scanned for at startup.
/// </summary>
public class BuildOptions : System.ICloneable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BuildOptions" /> class.
    /// </summary>
    public BuildOptions()
    {
        // Both lists are created here and have no setters, so callers and CloneTyped fill them in
        // place and they are never null after construction.
        Assemblies = [];
        // Caching and frozen collections default to on, while every scanning permission defaults
        // to false until set.
        EnableXdbCaching = true;
        ScanPaths = [];
        UseFrozenCollections = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BuildOptions" /> class.
    /// </summary>
    public BuildOptions(
        bool allowUnsignedAssemblies,
        bool allowScanningForXdbs,
        bool allowScanningForResources,
        bool allowScanningForDictionaries,
        bool allowScanningForMotors) : this()
    {
        // Chained through this(), so the lists and the true defaults for caching and frozen
        // collections are set before these flags.
        AllowUnsignedAssemblies = allowUnsignedAssemblies;
        AllowScanningForXdbs = allowScanningForXdbs;
        AllowScanningForResources = allowScanningForResources;
        AllowScanningForDictionaries = allowScanningForDictionaries;
        AllowScanningForMotors = allowScanningForMotors;
    }

    /// <summary>
    /// Gets or sets a value indicating whether scanning for dictionary files is allowed.
    /// </summary>
    public bool AllowScanningForDictionaries { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether scanning for motor parameter files is allowed.
    /// </summary>
    public bool AllowScanningForMotors { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether scanning for embedded resources in an <see cref="System.Reflection.Assembly" />
    /// file is allowed.
    /// </summary>
    public bool AllowScanningForResources { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether scanning for XDB files is allowed.
    /// </summary>
    public bool AllowScanningForXdbs { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether scanning of unsigned assemblies is allowed.
    /// </summary>
    public bool AllowUnsignedAssemblies { get; set; }

    /// <summary>
    /// Gets the default security, which allows every kind of scanning.
    /// </summary>
    /// <value>The default security.</value>
    public static BuildOptions DefaultSecurity
    {
        get
        {
            // Each access builds a new instance, so changing a preset's flags or lists never
            // affects later callers.
            return new BuildOptions(true, true, true, true, true);
        }
    }

    /// <summary>
    /// Gets the highest security, which allows no kind of scanning.
    /// </summary>
    /// <value>The highest security.</value>
    public static BuildOptions HighestSecurity
    {
        get
        {
            return new BuildOptions(false, false, false, false, false);
        }
    }

    /// <summary>
    /// Gets the assemblies.
    /// </summary>
    /// <value>The assemblies.</value>
    public List<Assembly> Assemblies { get; }

    /// <summary>
    /// Gets or sets a value indicating whether XDB caching is enabled.
    /// </summary>
    /// <value><c>true</c> if XDB caching is enabled; otherwise, <c>false</c>.</value>
    public bool EnableXdbCaching { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether frozen collections are used.
    /// </summary>
    /// <value><c>true</c> if use frozen collections; otherwise, <c>false</c>.</value>
    public bool UseFrozenCollections { get; set; }

    /// <summary>
    /// Gets the paths to scan.
    /// </summary>
    public List<string> ScanPaths { get; }

    /// <summary>
    /// Gets or sets the save path.
    /// </summary>
    /// <value>The save path.</value>
    public string SavePath { get; set; }

    /// <inheritdoc />
    public object Clone()
    {
        return CloneTyped();
    }

    /// <summary>
    /// Deep-clones this instance.
    /// </summary>
    /// <returns>BuildOptions.</returns>
    public BuildOptions CloneTyped()
    {
        // The default constructor has already created empty lists, so the copies below get their
        // own lists rather than sharing the source's.
        var options =
            new BuildOptions
            {
                AllowScanningForDictionaries = AllowScanningForDictionaries,
                AllowScanningForMotors = AllowScanningForMotors,
                AllowScanningForResources = AllowScanningForResources,
                AllowScanningForXdbs = AllowScanningForXdbs,
                AllowUnsignedAssemblies = AllowUnsignedAssemblies,
                EnableXdbCaching = EnableXdbCaching
            };
        // Strings are immutable, so this copy only keeps null as null; sharing the reference would
        // behave the same.
        options.SavePath = SavePath?.Clone() as string;
        options.UseFrozenCollections = UseFrozenCollections;
        // The lists are copied into new ones, but the Assembly objects themselves are shared, so
        // the deep clone covers the lists only.
        options.Assemblies.AddRange(Assemblies);
        options.ScanPaths.AddRange(ScanPaths);
        return options;
    }
}
