/*
 * Answers parameter lookups over a list it holds by reference, so changes its owner makes to that
 * list are seen by later lookups. Lookup by menu and parameter number scans the list and returns
 * the first parameter matching both, or null; the name-based and search members throw
 * NotImplementedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Parameters
{
    public class FileParameterAccessor : IDeviceParameterAccessor
    {
        private List<IParameter> _parameterslist;

        public FileParameterAccessor(List<IParameter> pars)
        {
            _parameterslist = pars;
        }

        #region IDeviceParameterAccessor Members

        public IEnumerable<IParameter> Parameters
        {
            get { return _parameterslist; }
        }

        public IParameter Parameter(string menuName, string parameterName)
        {
            throw new NotImplementedException();
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            // A linear scan over the whole list; when numbers repeat, the earliest match in the
            // list wins.
            var pars = from p in Parameters
                       where p.MenuNumber == menuNumber && p.Number == parameterNumber
                       select p;
            return (pars.FirstOrDefault());
        }

        public IParameter this[string menuName, string parameterName]
        {
            get { return Parameter(menuName, parameterName); }
        }

        public IParameter this[int menuNumber, int parameterNumber]
        {
            get { return Parameter(menuNumber, parameterNumber); }
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDeviceParameterNameAccessor Members


        public IParameter Parameter(string parameterName)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

}
