/*
 * Wraps a sequence of autotune test definitions in an observable collection, copying them in
 * enumeration order when it is constructed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Definitions
{
	internal class AutotuneTestDefinitionCollection : ObservableCollection<AutotuneTestDefinition>
	{
		public AutotuneTestDefinitionCollection(IEnumerable<AutotuneTestDefinition> definitions) : base(definitions)
		{
		}
	}
}
