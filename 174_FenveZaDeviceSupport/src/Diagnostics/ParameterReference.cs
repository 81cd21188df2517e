/*
 * Names a drive parameter by its menu and parameter number, along with a display name, a reference
 * type, a slot-menu type and a relationship, and resolves it to the live parameter on a given
 * device.
 */
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Diagnostics
{
  public class ParameterReference : IParameterReference
  {
    public int MenuNumber { get; }

    public string Name { get; }

    public int ParameterNumber { get; }

    public ParameterReferenceSlotMenuType ParameterReferenceSlotMenuType { get; }

    public ParameterReferenceType ParameterReferenceType { get; }

    public RelationshipType Relationship { get; }

    /// <summary>
    /// Uses Core as the slot-menu type.
    /// </summary>
    public ParameterReference(int menu, int par, string name, ParameterReferenceType parameterReferenceType)
      : this(menu, par, name, parameterReferenceType, ParameterReferenceSlotMenuType.Core)
    {
    }

    public ParameterReference(int menu, int par, string name, ParameterReferenceType parameterReferenceType, ParameterReferenceSlotMenuType parameterReferenceSlotMenuType)
    {
      this.MenuNumber = menu;
      this.Name = name;
      this.ParameterNumber = par;
      this.ParameterReferenceSlotMenuType = parameterReferenceSlotMenuType;
      this.ParameterReferenceType = parameterReferenceType;
      // Relationship is None for every instance, because neither constructor accepts another
      // value.
      this.Relationship = RelationshipType.None;
    }

    /// <summary>
    /// Only the menu and parameter numbers are used for the lookup; the slot-menu type has no
    /// effect on it.
    /// </summary>
    internal IParameter ToParameter(IDevice device)
    {
      return device.Parameter(this.MenuNumber, this.ParameterNumber);
    }
  }
}
