using System;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    /// <summary>
    /// The order of an exported diagram among the others (Curves.cs: 10..15 Negmin, 20..25 Posmin,
    /// 255 Unspecified).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DiagramPriorityAttribute : Attribute
    {
        public DiagramPriorityAttribute(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; private set; }
    }
}
