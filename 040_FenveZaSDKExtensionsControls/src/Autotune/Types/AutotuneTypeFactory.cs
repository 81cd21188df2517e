/*
 * Holds one instance of each concrete autotune type, all built against the same host. GetType
 * returns the instance whose type is T, provided it is applicable to the device's current mode.
 * When T is not in the list, or its IsApplicable returns false, the shared UnknownAutotuneType
 * instance is returned, so callers never get null.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public class AutotuneTypeFactory : IAutotuneTypeFactory
    {
        private readonly List<IAutotuneType> _allAutotuneTypes;
        private readonly IAutotuneType _unknownAutotuneType = new UnknownAutotuneType();

        public AutotuneTypeFactory(IConnectViewHost3 connectViewHost)
        {
            _allAutotuneTypes = new List<IAutotuneType>()
            {
                new BasicAutotuneType(connectViewHost),
                new ImprovedAutotuneType(connectViewHost),
                new FullStationaryAutotuneType(connectViewHost),
                new RotatingAutotuneType(connectViewHost),
                new StationaryAutotuneType(connectViewHost)
            };
        }

        public IAutotuneType GetType<T>()
        {
            return _allAutotuneTypes.SingleOrDefault(t => t.IsApplicable() && t.GetType() == typeof (T)) ?? _unknownAutotuneType;
        }
    }
}
