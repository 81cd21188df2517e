/*
 * Multiple-choice question for a rotation direction, whose unset answer is
 * RotateDirectionType.Unspecified.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions
{
	class RotateDirectionQuestion : MultipleChoiceQuestionBase<RotateDirectionType>
	{
		#region Methods

		internal override RotateDirectionType UnspecifiedAnswer
		{
			get { return RotateDirectionType.Unspecified; }
		}
		#endregion Methods
	}
}
