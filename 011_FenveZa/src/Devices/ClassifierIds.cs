namespace FenveZa.Devices
{
	/// <summary>
	/// Family ids a classifier's catalogue names beside the classifier's own family: the Apollo virtual drives, whose
	/// models the drive properties panel (077) names by their internal name. The id is given nowhere in the tree, so it
	/// is -1 (chosen) and no classifier's family has it.
	/// </summary>
	public sealed class ClassifierFamilies
	{
		public static readonly ClassifierFamilies Known = new ClassifierFamilies();

		public int Apollo => -1;
	}

	/// <summary>
	/// Product ids a classifier's catalogue names: the Apollo virtual drives (077). Given nowhere in the tree, so -1
	/// (chosen).
	/// </summary>
	public sealed class ClassifierProducts
	{
		public static readonly ClassifierProducts Known = new ClassifierProducts();

		public int Aarch64Virt => -1;

		public int X86Virt => -1;
	}
}
