using System.IO;
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Transfers;
using FenveZa.Connect.Views.KeypadTool.Strings;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// A file on the PC that the tool sends to a keypad: where it is kept, where it goes on the keypad, whether
    /// its contents hold together, and the transfer job that writes it through the keypad's address.
    /// </summary>
    public abstract class KeypadFile
    {
        protected KeypadFile(string localPath)
        {
            LocalPath = localPath;
        }

        public string LocalPath { get; }

        public abstract string DeviceFilePath { get; }

        public abstract bool IsValid { get; }

        protected abstract string TransferTitle { get; }

        public void DeleteLocalFile()
        {
            if (LocalPath != null && File.Exists(LocalPath))
            {
                File.Delete(LocalPath);
            }
        }

        /// <summary>A job writing the file to the keypad at the slot address (16 remote, 32 local) of the drive's connection.</summary>
        public ITransferJob CreateTransferJob(IDevice device, int slotAddress)
        {
            ConnectionSettings settings = null;
            if (device is IConnectionSettingsProvider provider)
            {
                settings = new ConnectionSettings(provider.Settings, new CommsAddress(provider.Settings.Address, slotAddress))
                {
                    TargetCommsProtocol = TargetCommsProtocol.ModbusRtu
                };
            }
            ITransferJob job = IoC.GetInstance<ITransferJobFactory>().CreateWriteFileJob(device, LocalPath, DeviceFilePath, FileTransferOptions.Default, settings);
            job.Title = TransferTitle;
            job.Category = SR.TransferJobCategory;
            return job;
        }

        protected byte[] ReadLocalFile()
        {
            return LocalPath != null && File.Exists(LocalPath) ? File.ReadAllBytes(LocalPath) : new byte[0];
        }
    }
}
