/*
 * Enumerates input selector categories with fixed values 0 to 10. Each value carries an
 * OutputMapping attribute that lists the OutputSelectorCategory values paired with that input.
 * Boolean inputs list only boolean output categories, and the two integer inputs list only integer
 * ones.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs
{
    enum InputSelectorCategory
    {
        [OutputMapping(OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.BooleanBoundary)]
        BooleanSystemReset = 0,
        /// <summary>
        /// The narrowest list, a single output category with no safe one.
        /// </summary>
        [OutputMapping(OutputSelectorCategory.BooleanBoundary)]
        BooleanPeripheralReset = 1,
        [OutputMapping(OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.BooleanBoundary)]
        BooleanBoundaryInputReset = 2,
        [OutputMapping(OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.BooleanBoundary)]
        BooleanBoundaryOutputReset = 3,
        /// <summary>
        /// The widest list, all seven boolean output categories out of the ten.
        /// </summary>
        [OutputMapping(OutputSelectorCategory.BooleanFunction, OutputSelectorCategory.SafeBooleanFunction, OutputSelectorCategory.BooleanBoundary, OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.SafeBooleanFunctionStatus, OutputSelectorCategory.SafeBooleanBoundaryStatus, OutputSelectorCategory.SafeBooleanSystem)]
        BooleanBoundary = 4,
        [OutputMapping(OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.BooleanBoundary)]
        BooleanFunction = 5,
        /// <summary>
        /// Unlike SafeBooleanNetworkOutput below, this lists neither status category.
        /// </summary>
        [OutputMapping(OutputSelectorCategory.SafeBooleanFunction, OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.SafeBooleanSystem)]
        SafeBooleanHardwareOutput = 6,
        [OutputMapping(OutputSelectorCategory.SafeBooleanFunction, OutputSelectorCategory.SafeBooleanBoundary, OutputSelectorCategory.SafeBooleanFunctionStatus, OutputSelectorCategory.SafeBooleanBoundaryStatus, OutputSelectorCategory.SafeBooleanSystem)]
        SafeBooleanNetworkOutput = 7,
        [OutputMapping(OutputSelectorCategory.SafeBooleanFunction, OutputSelectorCategory.SafeBooleanBoundary)]
        SafeBooleanFunction = 8,
        /// <summary>
        /// Unlike SafeIntegerFunction below, this also lists SafeIntegerFunction among its outputs.
        /// </summary>
        [OutputMapping(OutputSelectorCategory.SafeIntegerFunction, OutputSelectorCategory.SafeIntegerBoundary, OutputSelectorCategory.SafeIntegerConstant)]
        SafeIntegerBoundary = 9,
        [OutputMapping(OutputSelectorCategory.SafeIntegerBoundary, OutputSelectorCategory.SafeIntegerConstant)]
        SafeIntegerFunction = 10,
    }
}
