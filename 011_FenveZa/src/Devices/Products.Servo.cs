namespace FenveZa.Devices
{
	public static partial class Products
	{
		/// <summary>
		/// The servo drives (the Digitax HD drives), which the GT8 plug-ins treat as having no
		/// linear speed selection.
		/// </summary>
		public static int[] Servo => DigitaxHDDrives;
	}
}
