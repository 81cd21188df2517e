namespace FenveZa.Devices
{
	public static partial class Products
	{
		/// <summary>
		/// The Hexaflex drives, which the PLC controlled motion setup (033) offers no shaft or gearbox
		/// control for. Their product ids are given nowhere in the tree, so the list is empty and no
		/// drive is taken for one.
		/// </summary>
		public static int[] Hexaflex => new int[0];
	}
}
