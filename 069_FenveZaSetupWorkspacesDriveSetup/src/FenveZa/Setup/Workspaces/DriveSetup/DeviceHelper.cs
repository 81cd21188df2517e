/*
 * Checks devices against fixed lists of product ids for the setup workspaces. Each category
 * (safety, EtherCAT, Ethernet, MCI, fieldbus, feedback) has a classifier check and a device check,
 * and some also have a "contains" check that looks into slots. Every path ends in
 * IsClassifierSupported, which guards against null before calling Products.IsOneOf. So a null
 * drive, device or classifier gives false instead of throwing, except where a member is read
 * directly.
 */
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using Products = FenveZa.Devices.Products;

namespace FenveZa.Setup.Workspaces.DriveSetup
{
  /// <summary>
  ///   Extensions methods for device
  /// </summary>
  public static class DeviceHelper
  {
    /// <summary>
    ///   SI- product list for detecting components for setup workspaces
    /// </summary>
    private static readonly int[] EtherCATProducts = {65971, 65967, 15};

    /// <summary>
    ///   SI- product list for detecting components for setup workspaces
    /// </summary>
    private static readonly int[] SafetyProducts = {66036, 500, 66038, 66039};

    /// <summary>
    ///   SI- product list for detecting components for setup workspaces
    /// </summary>
    private static readonly int[] MciProducts =
    {
      65847, 65850, 65848, 65851, 65846,
      65849
    };

    /// <summary>
    ///   SI- product list for detecting components for setup workspaces
    /// </summary>
    private static readonly int[] EthernetProducts =
    {
      65969, 65966,
      65973, 65846, 65849
    };

    /// <summary>
    ///   Fieldbus for red-box.
    /// </summary>
    private static readonly int[] SupportedFieldbusProducts = {65967, 65971, 65970};

    /// <summary>
    ///   Feedback product list.
    /// </summary>
    private static readonly int[] FeedbackProducts = {65641, 65642, 65644};

    public static bool IsSafety(this IClassifier classifier)
    {
      // Tests only the classifier's product against the list; a device wrapping this classifier is
      // checked by the overload below.
      return classifier.IsClassifierSupported(SafetyProducts);
    }

    public static bool IsSafety(this IDevice device)
    {
      return device.IsProduct(SafetyProducts);
    }

    public static bool ContainsSafety(this IWorkspaceDrive device)
    {
      // A null drive becomes a null device, and the device overload then returns false through
      // ContainsProduct.
      return (device?.Device).ContainsSafety();
    }

    public static bool ContainsSafety(this IDevice device)
    {
      return device.ContainsProduct(SafetyProducts);
    }

    public static bool IsEtherCAT(this IClassifier classifier)
    {
      return classifier.IsClassifierSupported(EtherCATProducts);
    }

    public static bool IsEtherCAT(this IDevice device)
    {
      return device.IsProduct(EtherCATProducts);
    }

    public static bool ContainsEtherCAT(this IDevice device)
    {
      return device.ContainsProduct(EtherCATProducts);
    }

    public static bool ContainsEtherCAT(this IWorkspaceDrive device)
    {
      return (device?.Device).ContainsEtherCAT();
    }

    internal static bool IsEthernet(this IClassifier classifier)
    {
      return classifier.IsClassifierSupported(EthernetProducts);
    }

    internal static bool IsEthernet(this IDevice device)
    {
      return device.IsProduct(EthernetProducts);
    }

    internal static bool ContainsEthernet(this IDevice device)
    {
      return device.ContainsProduct(EthernetProducts);
    }

    internal static bool IsMci(this IClassifier classifier)
    {
      return classifier.IsClassifierSupported(MciProducts);
    }

    internal static bool IsSupportedControlFieldbus(this IClassifier classifier)
    {
      return classifier.IsClassifierSupported(SupportedFieldbusProducts);
    }

    /// <summary>
    ///   Indicates whether the specified device is a supported fieldbus product.
    /// </summary>
    internal static bool IsSupportedControlFieldbus(this IDevice device)
    {
      // Reads the device's classifier and reuses the classifier overload, so both overloads test
      // the same product list.
      return device.Classifier.IsSupportedControlFieldbus();
    }

    internal static bool IsFeedback(this IClassifier classifier)
    {
      return classifier.IsClassifierSupported(FeedbackProducts);
    }

    internal static bool IsFeedback(this IDevice device)
    {
      // A null device gives a null classifier, which IsClassifierSupported turns into false.
      return (device?.Classifier).IsFeedback();
    }

    /// <summary>
    ///   Indicates whether the drive is online.
    /// </summary>
    public static bool IsOnline(this IWorkspaceDrive drive) => drive?.Device?.OnlineState == Common.Devices.OnlineState.Online;

    internal static bool IsClassifierSupported(this IClassifier classifier, int[] products)
    {
      // The null check short-circuits, so Products.IsOneOf is never reached with a null
      // classifier.
      return classifier != null && Products.IsOneOf(classifier, products);
    }

    internal static bool IsProduct(this IDevice device, int[] products)
    {
      return (device?.Classifier).IsClassifierSupported(products);
    }

    /// <summary>
    /// True if the device itself or any device directly in its slots matches, and it returns on the
    /// first hit. Example: a drive whose slot holds a safety module gives ContainsSafety true while
    /// IsSafety is false.
    /// </summary>
    internal static bool ContainsProduct(this IDevice device, int[] products)
    {
      // With a null device this returns false, and the guard below then skips the slot loop, so
      // the result is false.
      if (device.IsProduct(products)) { return true; }

      if (device != null)
      {
        foreach (var slot in device.Slots)
        {
          // Only the slot's own device is tested. Slots within slot devices are not searched, so
          // matches deeper than one level are missed.
          if (slot.Device.IsProduct(products)) { return true; }
        }
      }

      return false;
    }
  }
}
