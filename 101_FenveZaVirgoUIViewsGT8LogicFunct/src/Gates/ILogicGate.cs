 /*
  * Contract for a gate identified by its Id and displayed by its Caption.
  */
 using System.Diagnostics.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Gates
{
    public interface ILogicGate
    {
       string Id { get; }
       
       string Caption { get; }
    }
}
