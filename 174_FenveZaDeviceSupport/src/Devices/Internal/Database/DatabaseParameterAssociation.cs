/*
 * Holds a reference to one parameter, given either by name or by menu and parameter number,
 * together with its association type and flags. The reference is resolved against the supplied
 * IParameters source only when Parameter is first read. A successful lookup is cached for every
 * later read.
 */
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    ///----------------------------------------------------------------------------
    ///  <summary>
    ///  Class that represents a parameter association in the config file. 
    ///  </summary>
    ///----------------------------------------------------------------------------
    public class DatabaseParameterAssociation : IParameterAssociation
    {
        #region Fields (5)

        // fields refer to association references
        private readonly int _menuNumber;
        private readonly int _parameterNumber;
        private readonly string _parameterName;

        private readonly IParameters _source;
        /// <summary>
        /// Cache for the resolved parameter. It stays null while the lookup yields null or an
        /// object that is not an IParameter2, so each read retries the lookup until one succeeds.
        /// </summary>
        private IParameter2 _parameter;

        #endregion Fields

        #region Constructors (2)

        ///----------------------------------------------------------------------------
        ///  <summary>
        ///  Ctor when parameter reference is by name
        ///  </summary>
        ///----------------------------------------------------------------------------
        public DatabaseParameterAssociation(IParameters source, string name, AssociationType assocType, AssociationFlags flags)
        {
            _source = source;
            _parameterName = name;

            AssociationType = assocType;
            AssociationFlags = flags;
        }

        ///----------------------------------------------------------------------------
        ///  <summary>
        ///  Ctor when parameter reference is by number
        ///  </summary>
        ///----------------------------------------------------------------------------
        public DatabaseParameterAssociation(IParameters source, int menuNumber, int parameterNumber, AssociationType assocType, AssociationFlags flags)
            : this(source, null, assocType, flags)
        {
            // The by-number constructor chains with a null name, which makes the Parameter getter
            // take the numeric lookup branch.
            _menuNumber = menuNumber;
            _parameterNumber = parameterNumber;
        }

        #endregion Constructors

        #region Properties (3)

        public IParameter2 Parameter
        {
            get
            {
                if (_parameter != null)
                {
                    return _parameter;
                }

                // A non-null name always wins. In the by-name constructor the menu and parameter
                // numbers keep their default of 0 and are never used.
                if (_parameterName != null)
                {
                    _parameter = _source.Parameter(_parameterName) as IParameter2;
                }
                else
                {
                    _parameter = _source.Parameter(_menuNumber, _parameterNumber) as IParameter2;
                }

                return _parameter;
            }
        }

        public AssociationType AssociationType { get; }
        public AssociationFlags AssociationFlags { get; }

        #endregion Properties
    }
}
