/*
 * Wraps a CommsAddress as a SeriesAddress whose equality and hash code come from that address, so
 * wrappers around equal addresses match as keys.
 */
using FenveZa.Connection;
using FenveZa.Scope;

namespace FenveZa.Scope
{
    public class CommsSeriesAddress : SeriesAddress
    {
        public CommsAddress Address { get; set; }

        public CommsSeriesAddress(CommsAddress address) 
        { 
            Address = address;
        }

        public override int  GetHashCode()
        {
            return Address.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            var other = obj as CommsSeriesAddress;
            // The cast to object calls the virtual Equals rather than any overload CommsAddress
            // declares.
            return other != null && ((object)Address).Equals(other.Address);
        }
    }
}
