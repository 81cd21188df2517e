namespace FenveZa.Virgo.ProjectActivity.Commands
{
    /// <summary>
    /// Provides default implementation of <see cref="ICheckOnlyCommandParameters"/> to allow the sharing
    /// of a common <see cref="CheckParameter"/> between parent/child controls/view models when using the 
    /// IsAvailable and IsEnabled methods. 
    /// </summary>
    /// <example>
    /// SomeVisualStructure visualStructure = new SomeVisualStructure();
    /// visualStructure.DataObject = new CheckOnlyCommandParameters(visualStructure.DataObject, checkOnlyObject);
    /// 
    /// ICommand command = visualStructure.GetCommand...
    /// command.IsAvailable(visualStructure.DataObject); // Will return result of command.IsAvailable(checkOnlyObject)
    /// </example>
    public class CheckOnlyCommandParameters : ICheckOnlyCommandParameters
    {
        /// <summary>
        /// Gets the original command parameter which will be has passed to the command ExecuteCommand method
        /// </summary>
        public object OriginalCommandParameter { get; }

        /// <summary>
        /// Gets the parameter to be used to determine whether the command is available/enabled 
        /// </summary>
        public virtual object CheckParameter { get; }

        /// <summary>
        /// Constructs an instance of <see cref="CheckOnlyCommandParameters"/> with the supplied original command parameter
        /// </summary>
        /// <param name="originalCommandParameter">The original command parameter</param>
        public CheckOnlyCommandParameters(object originalCommandParameter)
        {
            // With this constructor CheckParameter remains null, so availability checks receive
            // null unless a subclass overrides CheckParameter.
            OriginalCommandParameter = originalCommandParameter;
        }

        /// <summary>
        /// Constructs an instance of <see cref="CheckOnlyCommandParameters"/> with the supplied original command parameter and check parameter
        /// </summary>
        /// <param name="originalCommandParameter">The original command parameter</param>
        /// <param name="checkParameter">The check only parameter</param>
        public CheckOnlyCommandParameters(object originalCommandParameter, object checkParameter) :
            this(originalCommandParameter)
        {
            // Chains to the single-argument constructor so that OriginalCommandParameter is set
            // first.
            CheckParameter = checkParameter;
        }
    }
}
