/*
 * Supplies a placeholder classifier for an empty option module selection, with all three
 * constructor arguments set to -1, a resource display name and no product.
 */
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Helpers
{
    public class OptionModuleSelectorHelper : IOptionModuleSelectorHelper
    {
        /// <summary>
        /// Each read builds a new instance.
        /// </summary>
        public IClassifier EmptyOptionModule => new Classifier(-1, -1, -1)
                                            {
                                                DeviceName = Resources.OptionModuleSelectorViewEmpty,
                                                Product = null
                                            };
    }
}
