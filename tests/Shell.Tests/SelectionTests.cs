/*
 * Drives the shared selection manager by direct assignment and through a list-backed provider,
 * records each selection it reports, then checks that a cancelled clear keeps the selection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Application.Objects;
using Xunit;

namespace Shell.Tests
{
    public class SelectionTests
    {
        private class ListProvider : ISelectionProvider
        {
            /// <summary>
            /// The getter reads the first of CurrentSelections, so it throws on an empty list; the
            /// setter replaces the list with that one item.
            /// </summary>
            public object CurrentSelection { get => CurrentSelections[0]; set => CurrentSelections = new[] { value }; }
            public object[] CurrentSelections { get; set; } = new object[0];
            public int SelectionCount => CurrentSelections.Length;
            public void Clear() => CurrentSelections = new object[0];
            public event SelectionChangingHandler SelectionChanging;
            public event SelectionChangedHandler SelectionChanged;
            public void Select(object item)
            {
                CurrentSelection = item;
                // Raising SelectionChanged is what lets the manager follow a selection made inside
                // the view itself.
                SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
            }
        }

        // As the project and the properties panel use it: they import the one shared manager, the tree sets the
        // selection, views refresh it from themselves and are then followed.
        [Fact]
        public void SelectionFollowsTheTreeAndTheRefreshedProviderUnlessCancelled()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(SelectionManager)));
            var manager = container.GetExportedValue<ISelectionManager>();
            // The manager is one shared part: both requests return the same instance.
            Assert.Same(manager, container.GetExportedValue<ISelectionManager>());
            var seen = new List<object>();
            manager.SelectionChanged += (s, e) => seen.Add(e.Provider.CurrentSelection);

            manager.CurrentSelection = "drive";
            var view = new ListProvider { CurrentSelections = new object[] { "menu 1", "menu 2" } };
            int providerChanges = 0;
            manager.ProviderChanged += (s, e) => providerChanges += e.NewProvider == view ? 1 : 0;
            manager.Refresh(view);
            view.Select("parameter");
            manager.Refresh(view);
            // Trace: "drive" comes from the assignment, "menu 1" (the first item) from the first
            // Refresh, "parameter" from the view's own event, and "parameter" again from the
            // second Refresh, which raises no provider change because view is already current.
            Assert.Equal(new object[] { "drive", "menu 1", "parameter", "parameter" }, seen);
            Assert.Equal(1, providerChanges);

            // Once a SelectionChanging handler cancels, Clear leaves the one selected item in
            // place.
            manager.SelectionChanging += (s, e) => e.Cancel = true;
            manager.Clear();
            Assert.Equal(1, manager.SelectionCount);
            Assert.Equal("parameter", manager.CurrentSelection);
        }
    }
}
