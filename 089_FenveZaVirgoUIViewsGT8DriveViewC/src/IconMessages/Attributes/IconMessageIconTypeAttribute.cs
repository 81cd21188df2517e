namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Attributes
{
    using System;

    using IconMessages.Options;

    /// <summary>
    /// Specifies the icon that should be displayed against a message
    /// </summary>
    /// <remarks>
    /// The 'IconMessageIconTypeAttribute' is one of the attributes used to decorate an enumeration member  
    /// which represents an <see cref="IconMessages.ViewModels.IconMessageViewModel"/>.<br/>
    /// The other being <see cref="IconMessageFormatArgumentsAttribute"/>, for formatting the message associated with the enumeration member.<br/>
    /// To benefit from this attribute, it should be added to an enumeration member, and used to 
    /// perform two tasks.<br/>
    /// Firstly decorate an enumeration member by specifying an icon type, for example:
    /// <blockquote>
    /// <code>
    /// [IconMessageIconType(IconType.Warning)]<br/>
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
    public class IconMessageIconTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IconMessageIconTypeAttribute"/> class.
        /// </summary>
        /// <param name="iconType">The icon type</param>
        public IconMessageIconTypeAttribute(IconType iconType)
        {
            // The icon is fixed once the attribute is built. The factory reads it by reflection
            // for each enumeration member, and a member without this attribute gets IconType.None.
            IconType = iconType;
        }

        /// <summary>
        /// Gets the icon type 
        /// </summary>
        public IconType IconType
        {
            // The setter is private, so an attribute instance read by the factory cannot be
            // changed afterwards.
            get;
            private set;
        }
    }
}
