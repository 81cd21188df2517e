/*
 * Abstract base that holds a gate's id and caption, both fixed at construction. Derived gate types
 * pass them through the protected constructor.
 */
namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Gates
{
    public abstract class LogicGate : ILogicGate
    {
        private readonly string _caption;
        private readonly string _id;

        protected LogicGate(string id, string caption)
        {
            _id = id;
            _caption = caption;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
        }

        /// <summary>
        /// The text form is the Id, not the Caption.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}
