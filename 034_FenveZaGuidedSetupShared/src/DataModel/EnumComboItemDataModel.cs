/*
 * One combo entry for an enum value. Item is a plain property, while Name raises a change notice
 * through SetProperty so that a bound caption updates.
 */
using System;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public sealed class EnumComboItemDataModel<T> : BindableBase where T : Enum
    {
        private string? _name;

        public T Item { get; set; } = default!;
        public string? Name { get => _name; set => SetProperty(ref _name, value); }
    }
}
