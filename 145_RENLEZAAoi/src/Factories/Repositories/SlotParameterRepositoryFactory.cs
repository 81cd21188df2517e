namespace RENLEZA.Aoi.Factories.Repositories
{
    using FenveZa.Connect.Extensions;
    using RENLEZA.Aoi.Repositories.SlotParameterRepository;

    /// <summary>
    /// Builds slot repositories: one reading the module in a slot, or one reading a slot port's
    /// menu of the drive.
    /// </summary>
    public class SlotParameterRepositoryFactory : ISlotParameterRepositoryFactory
    {
        private readonly IConnectDevice _connectDevice;

        public SlotParameterRepositoryFactory(IConnectDevice connectDevice)
        {
            _connectDevice = connectDevice;
        }

        public ISlotParameterRepository DeviceRepository(IConnectDeviceSlot slot) => new SlotDeviceParameterRepository(slot);

        public ISlotParameterRepository MenuRepository(int slotNumber, int portNumber) => new SlotMenuParameterRepository(_connectDevice, slotNumber, portNumber);
    }
}
