using System;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.DeviceSelectionControls.Events
{
    public delegate void AddingEntityToDatabaseHandler(object sender, AddingEntityToDatabaseEventArgs args);

    /// <summary>
    /// An entry about to be added to the custom motor database.
    /// </summary>
    public class AddingEntityToDatabaseEventArgs : EventArgs
    {
        public AddingEntityToDatabaseEventArgs(IDatabaseEntry entity)
        {
            Entity = entity;
        }

        public IDatabaseEntry Entity { get; }
    }
}
