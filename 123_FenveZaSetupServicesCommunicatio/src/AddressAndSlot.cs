/*
 * Holds an address paired with a slot number, with the slot starting at -1.
 */
#region Using directives


#endregion

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public class AddressAndSlot
    {
        public string Address { get; set; }

        public int Slot { get; set; }

        public AddressAndSlot()
        {
            Address = "";
            Slot = -1;
        }
    }

}
