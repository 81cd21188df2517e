/*
 * Creates slot parameter repositories either from a device slot or from a slot number and port
 * number pair.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories.Repositories
{
    using Connect.Extensions;
    using GuidedSetup.Repositories.SlotParameterRepository;

    public interface ISlotParameterRepositoryFactory
    {
        ISlotParameterRepository DeviceRepository(IConnectDeviceSlot slot);
        ISlotParameterRepository MenuRepository(int slotNumber, int portNumber);
    }
}
