/*
 * Holds one parameter's name and value, whether it is a pointer, the name it points at and whether
 * it is a producer.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel
{
    internal sealed class RtmoeParameterValuePointerMap : IRtmoeParameterValuePointerMap
    {
        public bool   IsPointer { get; set; }
        public bool   IsProducer { get; set; }
        public string ParameterName { get; set; } = null!;
        public string? PointedAtParameterName { get; set; } = null!;
        public decimal Value { get; set; }
    }
}
