namespace FenveZa.Connection
{
    /// <summary>
    /// Ordering of addresses (081 Project finds the highest address in use): by protocol, then node, IP address
    /// (by its numbers) or MAC, then slot, as <see cref="Compare(string, string)"/>; null sorts first.
    /// </summary>
    public partial class CommsAddress
    {
        public static int Compare(CommsAddress x, CommsAddress y)
        {
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return ReferenceEquals(x, null) ? (ReferenceEquals(y, null) ? 0 : -1) : 1;
            }
            int result = x.Protocol.CompareTo(y.Protocol);
            if (result == 0)
            {
                result = x.SortKey().CompareTo(y.SortKey());
            }
            if (result == 0)
            {
                result = string.CompareOrdinal(x._primary, y._primary);
            }
            return result != 0 ? result : x.Slot.CompareTo(y.Slot);
        }

        public static bool operator <(CommsAddress a, CommsAddress b) => Compare(a, b) < 0;

        public static bool operator >(CommsAddress a, CommsAddress b) => Compare(a, b) > 0;
    }
}
