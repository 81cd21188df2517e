/*
 * Decides whether a connected target accepts a package. A factory turns each child XML element
 * into a check object, chosen by the element's name. The script then awaits IsCompatible on each
 * check against the same connection. Device checks compare identification fields from the
 * connection with attribute values parsed at construction. Software checks compare a version
 * parsed at construction with a fixed version built into the code.
 */
using FenveZa.Connection;

using System.Threading.Tasks;

using System.Xml.Linq;
using FenveZa.Packages.Exceptions;
using FenveZa.Utils;
using FenveZa.Devices;
using FenveZa.Identification;

namespace FenveZa.Packages.CTActionScript.Compatibilities;

public abstract class CompatibilityBase
{
    internal abstract Task<bool> IsCompatible(IConnection connection);
}

public class CompatibilityFactory
{
    public CompatibilityBase CreateCompatibility(XElement element)
    {
        CompatibilityBase compatibility;

        // Only the local name is matched, so a namespace on the element does not matter. Any other
        // name throws InvalidCompatibilityException, which ends the whole script parse.
        switch (element.Name.LocalName)
        {
            case "DeviceCompatibility":
                compatibility = new DeviceCompatibility(element);
                break;
            case "SoftwareCompatibility":
                compatibility = new SoftwareCompatibility(element);
                break;
            default:
                throw new InvalidCompatibilityException("Compatibility element invalid.");
        }
        return compatibility;
    }
}

public class DeviceCompatibility : CompatibilityBase
{
    public int? Family { get; set; }
    public int Product { get; set; }

    public DeviceCompatibility(XElement element)
    {
        // Family is optional and stays null when the attribute is absent. Product is required: a
        // missing attribute throws MissingAttributeException and a non-integer value throws
        // ValueParsingException.
        Family = ParsingUtility.ParseIntAttributeOrNullIfOmitted(element, Strings.Attribute.Family);
        Product = ParsingUtility.ParseIntAttribute(element, Strings.Attribute.Product, $"No product attribute found for device compatibility.");
    }

    internal override async Task<bool> IsCompatible(IConnection connection)
    {
        // Identify is called before DeviceIdentification is read below.
        connection.Identify(connection);
        var deviceIdent = connection.DeviceIdentification;
        // A control module matches on option id alone and ignores Family. A drive must match both
        // Family and Product. Any other device type is incompatible.
        if (deviceIdent.DeviceType == DeviceType.ControlModule)
        {
            if (deviceIdent.OptionId == Product)
            {
                return true;
            }
        }
        else if (deviceIdent.DeviceType == DeviceType.Drive)
        {
            if (deviceIdent.ProductType == Family && deviceIdent.DriveDerivative == Product)
            {
                return true;
            }
        }

        return false;
    }
}

public class SoftwareCompatibility : CompatibilityBase
{
    public SemanticVersion MinimumVersion { get; set; }

    public SoftwareCompatibility(XElement element)
    {
        MinimumVersion = ParsingUtility.ParseVersionAttribute(element, Strings.Attribute.MinimumVersion, $"No minimum version attribute found for software compatibility.");
    }

    internal override async Task<bool> IsCompatible(IConnection connection)
    {
        // The connection is not consulted, so the result depends only on MinimumVersion compared
        // with this fixed value.
        var currentVersion = new SemanticVersion(2, 20, 1, 0);
        // A package whose minimum equals the current version counts as compatible.
        return !(currentVersion < MinimumVersion);
    }
}
