/*
 * Declares a set of ribbon tabs with a settable active tab and change notification.
 */
namespace FenveZa.Setup.Tools {

	using System.Collections.Generic;
	using System.ComponentModel;

	public interface IToolRibbonTabProvider : INotifyPropertyChanged {

		IToolRibbonTab ActiveRibbonTab { get; set; }

		IEnumerable<IToolRibbonTab> RibbonTabs { get; }
    }
}
