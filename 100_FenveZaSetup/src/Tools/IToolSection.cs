/*
 * Declares a section as a header paired with an index.
 */
namespace FenveZa.Setup.Tools {

	public interface IToolSection {
        object Header { get; }
		int Index { get; }
	}
}
