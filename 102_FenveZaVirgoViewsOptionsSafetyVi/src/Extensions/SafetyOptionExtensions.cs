/*
 * Extension helpers that recognise safety option modules by classifier and give each option one
 * SafetyManager, created on first request and cached in the option's Meta dictionary. They also
 * find a drive's option setup menu for a slot. The null-checking members log a warning or return
 * false instead of throwing.
 */
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  internal static class SafetyOptionExtensions
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    
    private const string SafetyManagerKey = "Safety_Manager";

    private static readonly int[] SafetyModules =
    {
      66038,
      66039
    };

    /// <summary>
    /// A classifier counts as a safety option only if Products.IsOneOf matches it against one of
    /// the product numbers in SafetyModules.
    /// </summary>
    public static bool IsSafetyOption(this IClassifier classifier) => classifier != null && Products.IsOneOf(classifier, SafetyModules);

    public static bool IsSafetyOption(this IOption option) => option != null && option.Classifier.IsSafetyOption();

    public static SafetyManager SafetyManager(this IOption option)
    {
      SafetyManager manager;

      // Later calls reuse the stored manager. If the key holds some other type, the "as" cast
      // returns null.
      if (option.Meta.TryGetValue(SafetyManagerKey, out object possibleSafetyManager))
      {
        manager = possibleSafetyManager as SafetyManager;
      }
      else
      {
        Logger.Debug("Creating safety manager");
        manager = new SafetyManager(option);
        option.Meta[SafetyManagerKey] = manager;
      }

      return manager;
    }

    /// <summary>
    /// A null option falls through to the null-conditional chain and gives false, and a non-safety
    /// option gives false before any manager is created.
    /// </summary>
    public static bool OptionIsMinimumVersionSafetyOption(this IOption option)
    {
      if (option != null && !option.IsSafetyOption())
      {
        return false;
      }

      return option?.SafetyManager()?.MinimumVersionIsSatisfied == true;
    }

    public static IMenu FindOptionSetupMenu(this IOption option)
    {
      if (option == null)
      {
        Logger.Warn("Failed to find option setup menu because option is null");
        return null;
      }

      return option.ParentDrive.FindOptionSetupMenu(option.SlotNumber);
    }

    public static IMenu FindOptionSetupMenu(this IDrive drive, int slotNumber)
    {
      if (drive == null)
      {
        Logger.Warn("Failed to find option setup menu because drive is null");
        return null;
      }

      // Returns the first OptionSetup menu for the slot, or null if the drive has none.
      return drive.Menus.FirstOrDefault(m => (m.Type == MenuSubType.OptionSetup) && (m.SlotNumber == slotNumber));
    }
  }
}
