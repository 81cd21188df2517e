using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.Parameters
{
    /// <summary>
    /// A drive parameter shown with only some of its choices: while <see cref="PermittedMnemonics"/> is set, the
    /// choice list holds just the mnemonics named there. Everything else, the value included, is the parameter's own.
    /// </summary>
    public class ParameterProxy : ParameterViewModelBase
    {
        private IEnumerable<string> _permittedMnemonics;

        public ParameterProxy(IParameter parameter) : base(parameter, null)
        {
        }

        public IEnumerable<string> PermittedMnemonics
        {
            get => _permittedMnemonics;
            set
            {
                _permittedMnemonics = value?.ToList();
                RaisePropertyChanged(nameof(MnemonicCaptionList));
            }
        }

        public override IEnumerable<IEnum> MnemonicCaptionList =>
            _permittedMnemonics == null ? base.MnemonicCaptionList : base.MnemonicCaptionList?.Where(item => _permittedMnemonics.Contains(item.Name));

        public override string LogicErrorText { get; protected set; }

        public override UiValidStatus CheckParameterState(object checkObject) => ParameterValidState;
    }
}
