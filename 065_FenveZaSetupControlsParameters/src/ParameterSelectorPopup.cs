#region Using Directives

using System;
using System.Windows;
using System.Windows.Input;

using FenveZa.Common.Utils;
using FenveZa.Parameters;

#endregion Using Directives

namespace FenveZa.Setup.Controls.Parameters
{
    public class ParameterSelectorPopup : ParameterSelectorBase
    {
        #region Dependency Properties

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(
                "IsOpen",
                typeof(bool),
                typeof(ParameterSelectorPopup),
                new System.Windows.PropertyMetadata(false));

        #endregion Dependency Properties

        // add in deferred closing so the client has a chance to move their mouse into the designer popup before it is closed
        private readonly DeferredAction _deferredClose;

        public ParameterSelectorPopup()
        {
            _deferredClose = DeferredAction
                .Create(() =>
                {
                    // Closing is skipped if the mouse has come back over the control by the time
                    // the deferred action runs.
                    if (!IsMouseOver)
                    {
                        IsOpen = false;
                    }
                });
        }

        static ParameterSelectorPopup()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ParameterSelectorPopup),
                new FrameworkPropertyMetadata(typeof(ParameterSelectorPopup)));
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // wait a second for a grace period where the mouse is outside the designer and under the popup before closing it
            _deferredClose.Defer(TimeSpan.FromSeconds(1));
        }


        protected override void OnSelectedParameterChanged(IParameter oldParameter, IParameter newParameter)
        {
            base.OnSelectedParameterChanged(oldParameter, newParameter);
            // Choosing a parameter closes the popup at once, without waiting for the deferred
            // close.
            IsOpen = false;
        }

        protected override void OnClearSelection()
        {
            base.OnClearSelection();
            IsOpen = false;
        }
    }
}
