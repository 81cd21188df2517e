namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Attributes
{
	using System;

    /// <summary>
    /// Specifies some format arguments that should be applied to a message
    /// </summary>
    /// <remarks>
    /// The 'IconMessageFormatArgumentsAttribute' is one of the attributes used to decorate an enumeration member 
    /// which represents an <see cref="IconMessages.ViewModels.IconMessageViewModel"/>.<br/>
    /// The other being <see cref="IconMessageIconTypeAttribute"/>, for specifying the icon to be displayed against the message.<br/>
    /// It is required when the message associated with the enumeration member has parameters in the formatting
    /// and these parameters are required to be substituted in the string.<br/>
    /// To benefit from this attribute, it should be added to an enumeration member, and used to 
    /// perform two tasks.<br/>
    /// Firstly decorate an enumeration member by specifying some format arguments, for example:
    /// <blockquote>
    /// <code>
    /// [IconMessageIconType(IconType.Warning)]<br/>
    /// [IconMessageFormatArguments("param1", "param2", "param3", "param4")]<br/>
    /// DriveDatasetWriteError,<br/>
    /// </code>
    /// </blockquote>
    /// Secondly, use the type of the enumeration as the type argument of the
    /// <see cref="IconMessages.Utilities.IconMessageGroupFactory{TEnum}"/> to generate an icon message group with icons 
    /// for each message. 
    /// for example:
    /// <blockquote>
    /// <para>var iconMessageFactory = new IconMessageGroupFactory&lt;TEnum&gt;();</para>
    /// <para>IconMessageGroupViewModel&lt;TEnum&gt; iconMessageGroup = iconMessageFactory.CreateIconMessageGroup();</para>
    /// </blockquote>
    /// </remarks>
    public class IconMessageFormatArgumentsAttribute : Attribute
    {
        /// <summary>
        /// The params list lets a member supply any number of arguments. Placeholders in the
        /// member's display name pick them by index. For example, "Write failed at {0} of {1}" with
        /// ("param1", "param2") gives "Write failed at param1 of param2". Attribute arguments must
        /// be compile-time constants, so the values are fixed per member.
        /// </summary>
        public IconMessageFormatArgumentsAttribute(params object[] formatArguments)
        {
			FormatArguments = formatArguments;
        }

		/// <summary>
		/// The factory passes this array straight to string.Format.
		/// </summary>
		public object[] FormatArguments
		{
		    get;
		    private set;
		}
    }
}
