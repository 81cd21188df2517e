using System;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Provides a route to publish changes in an object's selection status that views or other
    /// objects may be interested in.
    /// </summary>
    /// <remarks>
    /// A view primitive that is able to select an entity should publish its selection
    /// to on of more implementations of this interface.
    /// </remarks>
    public interface ISelectionManager : ISelectionProvider
    {
        /// <summary>
        /// Causes the <see cref="ISelectionManager"/> instance to immediately re-evaluate its current
        /// selection and rebroadcast all necessary events: <see cref="ProviderChanging"/>,
        /// <see cref="ProviderChanged"/>.
        /// </summary>
        /// <param name="provider">Object that has its selection to set.</param>
        /// <remarks>
        /// In most cases an application's <see cref="ISelectionManager"/> will automatically respond
        /// to changes in an application's workspace or active view and transparently handle notifying
        /// listeners that the selection has changed.  A view however could contain multiple
        /// selectable objects and be aware of which selectable object to consider as the
        /// application selection, i.e. <c>ListBox</c> and a chrome property grid at once.  Here the
        /// view can be responsible for notifying the selection manager that the selection has changed.
        /// </remarks>
        void Refresh(object provider);

        /// <summary>
        /// Refresh a selection from an <see cref="IDelegatingSelectionProvider"/>.
        /// </summary>
        /// <param name="delegator">Object that delegates its selection to another control.</param>
        void RefreshDelegation(IDelegatingSelectionProvider delegator);

        /// <summary>
        /// Determines if an object passed will be accepted by this manager as
        /// a selection provider.
        /// </summary>
        /// <param name="item">Object to test this manager accepts.</param>
        /// <returns>True if provider implements the neccessary features for acceptance
        /// as a selection provider.</returns>
        bool IsSelectionProvider(object item);

        /// <summary>
        /// Event published when the current selection provider is changing.
        /// </summary>
        event SelectionProviderChangingHandler ProviderChanging;

        /// <summary>
        /// Event published when the current selection provider has changed.
        /// </summary>
        event SelectionProviderChangedHandler ProviderChanged;
    }
}
