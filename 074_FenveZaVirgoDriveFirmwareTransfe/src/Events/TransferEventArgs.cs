using System;
using FenveZa.CommsServer;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Events
{
    /// <summary>A transfer finished: how long programming took, and the kind of file sent.</summary>
    public class FileTransferCompletedArgs : EventArgs
    {
        public FileTransferCompletedArgs(string programmingTime, FileHeaderKey fileType)
        {
            ProgrammingTime = programmingTime;
            FileType = fileType;
        }

        public string ProgrammingTime { get; }
        public FileHeaderKey FileType { get; }
    }

    /// <summary>Percentage of the current file sent so far.</summary>
    public class FileTransferProgressChangedArgs : EventArgs
    {
        public FileTransferProgressChangedArgs(int progressPercentage)
        {
            ProgressPercentage = progressPercentage;
        }

        public int ProgressPercentage { get; }
    }

    /// <summary>A step of a transfer to show to the user; Done marks the step as finished.</summary>
    public class NotifyProgressArgs : EventArgs
    {
        public NotifyProgressArgs(string message, bool done)
        {
            Message = message;
            Done = done;
        }

        public string Message { get; }
        public bool Done { get; }
    }

    /// <summary>A parameter value read from the drive.</summary>
    public class ParameterReadArgs : EventArgs
    {
        public ParameterReadArgs(int menu, int parameter, ParameterValue value, bool ok)
        {
            Menu = menu;
            Parameter = parameter;
            Value = value;
            Ok = ok;
        }

        public int Menu { get; }
        public int Parameter { get; }
        public ParameterValue Value { get; }
        public bool Ok { get; }
    }

    /// <summary>The drive answered an identify request.</summary>
    public class IdentifyCompletedArgs : EventArgs
    {
        public IdentifyCompletedArgs(ECMPIdentifyResponse response)
        {
            Response = response;
        }

        public ECMPIdentifyResponse Response { get; }
    }

    /// <summary>How many power modules the drive reports.</summary>
    public class NumberOfPowerModulesArgs : EventArgs
    {
        public NumberOfPowerModulesArgs(int numberOfModules)
        {
            NumberOfModules = numberOfModules;
        }

        public int NumberOfModules { get; }
    }

    /// <summary>The option slot chosen on the start page.</summary>
    public class SlotSelectionChangedArgs : EventArgs
    {
        public SlotSelectionChangedArgs(int slotNumber)
        {
            SlotNumber = slotNumber;
        }

        public int SlotNumber { get; }
    }
}
