/*
 * Keeps user units per device. It loads them from a device, adds one or many, removes all of a
 * device's units or one by id, and looks them up by device and id or by parameter. Pending changes
 * can be saved or undone per device, and a UserUnitsChanged event is exposed. Manage takes a set
 * of parameters and a revoke flag that defaults to false.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using System;
using System.Collections.Generic;

namespace FenveZa.Services.UI.Views
{
    public interface IUserUnitManager
    {
        event EventHandler<EventArgs> UserUnitsChanged;
        void LoadUserUnitsFromDevice(IDevice device);
        void Add(IDevice device, UserUnit userUnit);
        void Add(IDevice device, List<UserUnit> userUnit);
        void Remove(IDevice device);
        void Remove(IDevice device, Guid userUnitId);
        void SaveChanges(IDevice device);
        void UndoChanges(IDevice device);
        List<UserUnit> GetUserUnits(IDevice device);
        UserUnit GetUserUnit(IDevice device, Guid userUnitId);
        UserUnit GetUserUnit(IParameter parameter);
        void Manage(IEnumerable<IParameter> parameterCollection, bool revoke = false);
    }
}
