using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// The application's selection: set directly (the project tree sets CurrentSelection) or taken
  /// from the selection provider last refreshed, whose SelectionChanged events it follows while that
  /// provider is current. Its own SelectionChanged carries itself as the provider.
  /// </summary>
  [Export(typeof(ISelectionManager))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class SelectionManager : ISelectionManager
  {
    private ISelectionProvider _provider;
    private object[] _selections = new object[0];

    public event SelectionChangingHandler SelectionChanging;

    public event SelectionChangedHandler SelectionChanged;

    public event SelectionProviderChangingHandler ProviderChanging;

    public event SelectionProviderChangedHandler ProviderChanged;

    public object CurrentSelection
    {
      get { return _selections.FirstOrDefault(); }
      set { CurrentSelections = value == null ? new object[0] : new[] { value }; }
    }

    public object[] CurrentSelections
    {
      get { return _selections; }
      set { Select(value ?? new object[0]); }
    }

    public int SelectionCount
    {
      get { return _selections.Length; }
    }

    public void Clear()
    {
      Select(new object[0]);
    }

    /// <summary>
    /// Makes the provider current (unless a ProviderChanging handler cancels) and takes its
    /// selection: its CurrentSelections when it has any, else its CurrentSelection.
    /// </summary>
    public void Refresh(object provider)
    {
      var selectionProvider = provider as ISelectionProvider;
      if (selectionProvider == null || selectionProvider == this)
      {
        return;
      }

      if (selectionProvider != _provider)
      {
        var changing = new SelectionProviderChangingEventArgs(_provider, selectionProvider);
        ProviderChanging?.Invoke(this, changing);
        if (changing.Cancel)
        {
          return;
        }

        if (_provider != null)
        {
          _provider.SelectionChanged -= OnProviderSelectionChanged;
        }
        _provider = selectionProvider;
        _provider.SelectionChanged += OnProviderSelectionChanged;
        ProviderChanged?.Invoke(this, new SelectionProviderChangedEventArgs(_provider));
      }

      var selections = selectionProvider.CurrentSelections;
      var selection = selectionProvider.CurrentSelection;
      Select(selections?.Length > 0 ? selections : selection == null ? new object[0] : new[] { selection });
    }

    public void RefreshDelegation(IDelegatingSelectionProvider delegator)
    {
      Refresh(delegator?.SelectionProvider);
    }

    public bool IsSelectionProvider(object item)
    {
      return item is ISelectionProvider;
    }

    private void OnProviderSelectionChanged(object sender, SelectionChangedArgs args)
    {
      Refresh(sender);
    }

    private void Select(object[] selections)
    {
      var changing = new SelectionChangingArgs(this, _selections);
      SelectionChanging?.Invoke(this, changing);
      if (changing.Cancel)
      {
        return;
      }

      _selections = selections;
      SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
    }
  }
}
