/*
 * Supplies the classifier used for the "empty" choice in the option-module selector.
 */
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.Shared.Properties;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public class OptionModuleSelectorHelper : IOptionModuleSelectorHelper
    {
        /// <summary>
        /// A new classifier is built on every read, with -1 for all three ids, the localized empty
        /// caption as device name, and no product.
        /// </summary>
        public IClassifier EmptyOptionModule => new Classifier(-1, -1, -1)
        {
            DeviceName = Resources.OptionModuleSelectorViewEmpty,
            Product = null,
        };
    }
}
