/*
 * Declares a factory that makes slot parameter repositories, either from a connected device slot
 * or from a slot number and port number.
 */
using FenveZa.Connect.Extensions;

using RENLEZA.Aoi.Repositories.SlotParameterRepository;

namespace RENLEZA.Aoi.Factories.Repositories
{
    public interface ISlotParameterRepositoryFactory
    {
        ISlotParameterRepository DeviceRepository(IConnectDeviceSlot slot);

        ISlotParameterRepository MenuRepository(int slotNumber, int portNumber);
    }
}
