using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A view's set of parameters. Members that are <see cref="ICachedParameter"/>s keep their
    /// edits until committed or undone.
    /// </summary>
    public class ParameterList : ObservableCollection<IParameter>, IDeviceParameterAccessor
    {
        public ParameterList()
        {
        }

        public ParameterList(IEnumerable<IParameter> parameters) : base(parameters)
        {
        }

        /// <summary>
        /// The parameters of the device; with <see cref="ParameterListOptions.CreateCachedParameters"/> each is a
        /// <see cref="CachedParameter"/> that holds its writes until committed. None when there is no device.
        /// </summary>
        public ParameterList(IDevice device, ParameterListOptions options)
            : base(device?.Parameters.Select(p => (options & ParameterListOptions.CreateCachedParameters) != 0
                ? new CachedParameter(p, device, ParameterCacheMode.Deferred)
                : p) ?? Enumerable.Empty<IParameter>())
        {
        }

        /// <summary>
        /// True when any member was changed by the user.
        /// </summary>
        public bool ModifiedByUser => this.Any(p => p != null && p.ModifiedByUser);

        public IParameter Parameter(string name) => this.FirstOrDefault(p => p != null && p.Name == name);

        public IParameter Parameter(int menuNumber, int parameterNumber) =>
            this.FirstOrDefault(p => p != null && p.MenuNumber == menuNumber && p.Number == parameterNumber);

        /// <summary>
        /// Commits the cached members the user changed; one status per commit.
        /// </summary>
        public ValueStatusList CommitOnlyModified()
        {
            var statuses = this.OfType<ICachedParameter>().Where(p => p.ModifiedByUser).Select(p => p.Commit()).ToList();
            // The first failure is the overall status; Ok when every commit succeeded.
            var overall = statuses.FirstOrDefault(s => !PValue.IsValueStatusOk(s));
            return new ValueStatusList(overall, statuses);
        }

        /// <summary>
        /// Puts the cached members back to their original values.
        /// </summary>
        public void UndoCachedParameters()
        {
            foreach (var p in this.OfType<ICachedParameter>())
            {
                p.Undo();
            }
        }

        // The accessor view of the list (the S100 setup's motor page hands the view's list on as one).
        public IParameter this[int menuNumber, int parameterNumber] => Parameter(menuNumber, parameterNumber);

        IEnumerable<IParameter> IDeviceParameterAccessor.Parameters => this;

        public IEnumerable<IParameter> ParameterSearch(string searchString) => this.Where(p => p != null && p.Name.Contains(searchString));

        private readonly object _monitoringUser;
        private bool _monitoring;

        /// <summary>
        /// An empty list of the device's parameters whose members are monitored for <paramref name="user"/>
        /// while <see cref="Monitoring"/> is on (the motor and feedback setup's encoder lists).
        /// </summary>
        public ParameterList(object user, IDevice device)
        {
            _monitoringUser = user;
        }

        /// <summary>
        /// Turns monitoring of every member, and of members added later, on or off for the list's user.
        /// </summary>
        public bool Monitoring
        {
            get => _monitoring;
            set
            {
                _monitoring = value;
                foreach (var p in this.Where(p => p != null))
                {
                    p.SetMonitoring(_monitoringUser ?? this, value);
                }
            }
        }

        protected override void InsertItem(int index, IParameter item)
        {
            base.InsertItem(index, item);
            if (_monitoring)
            {
                item?.SetMonitoring(_monitoringUser ?? this, true);
            }
        }

        protected override void ClearItems()
        {
            if (_monitoring)
            {
                foreach (var p in this.Where(p => p != null))
                {
                    p.SetMonitoring(_monitoringUser ?? this, false);
                }
            }
            base.ClearItems();
        }
    }
}
