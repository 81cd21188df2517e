namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Utilities
{
	using System;

	using Attributes;
	using Enums;
	using ViewModels;
	using Options;

	/// <summary>
	/// Represents a factory to generate <see cref="IconMessageGroupViewModel{TEnum}"/> instances based on the
	/// information set on the attributes of an enumeration.
	/// </summary>
	/// <typeparam name="TEnum">A type that represents an enumeration</typeparam>
	/// <remarks>
	/// The 'IconMessageGroupFactory' is a class which serves as a factory to create
	/// an instance of type <see cref="IconMessageGroupViewModel{TEnum}"/> with <see cref="IconMessageViewModel{TEnum}"/> 
	/// instances, based on the attributes,
	/// specifically from an enumeration whose type is specified on instantiation.
	/// </remarks>
	/// <example>
	/// The following example shows how to generate an instance of icon message group using the generic factory:
	/// <code>
	/// var iconMessageFactory = new IconMessageGroupFactory&lt;TEnum&gt;();
	/// IconMessageGroupViewModel&lt;TEnum&gt; iconMessageGroup = iconMessageFactory.CreateIconMessageGroup();
	/// </code>
	/// The example creates an instance of type <see cref="IconMessageGroupViewModel{TEnum}"/> with a collection of 
	/// icon message view models whose message and icon are defined in the enumeration 
	/// </example>
	public class IconMessageGroupFactory<TEnum>
		where TEnum : struct, IConvertible, IComparable
	{
		/// <summary>
		/// The generic constraints also admit structs such as int, so the enumeration check is made
		/// here, before any group is built.
		/// </summary>
		public IconMessageGroupFactory()
		{
			EnumTypeManager.ValidateEnumType<TEnum>();
		}

		public IconMessageGroupViewModel<TEnum> CreateIconMessageGroup()
		{
			IconMessageGroupViewModel<TEnum> messageGroup = new IconMessageGroupViewModel<TEnum>();

			EnumMemberFactory<TEnum> factory = new EnumMemberFactory<TEnum>();
			EnumMemberCollection<TEnum> enumMembers = factory.CreateEnumMembers();

			// Messages are added in the order the enumeration members are returned. The collection
			// is keyed on the member value, so two items with the same value would make Add throw.
			foreach (EnumMember<TEnum> enumMember in enumMembers)
			{
				IconMessageViewModel<TEnum> iconMessage = CreateIconMessage(enumMember);
				messageGroup.IconMessages.Add(iconMessage);
			}

			return messageGroup;
		}

		private static IconMessageViewModel<TEnum> CreateIconMessage(EnumMember<TEnum> enumMember)
		{
			IconType icon = GetIconType(enumMember);
			string message = GetMessage(enumMember);

			var iconMessage = new IconMessageViewModel<TEnum>(enumMember.Value, icon, message);
			return iconMessage;
		}

		private static IconType GetIconType(EnumMember<TEnum> enumMember)
		{
		    var attribute = EnumAttributeManager<TEnum>.GetAttribute<IconMessageIconTypeAttribute>(enumMember.Value);

            if (attribute == null)
            {
                // A member without an icon attribute still gets a message, shown with no icon
                // type.
                return IconType.None;
            }

		    return attribute.IconType;
		}

	    private static string GetMessage(EnumMember<TEnum> enumMember)
    	{
            var formatArgumentsAttribute = EnumAttributeManager<TEnum>.GetAttribute<IconMessageFormatArgumentsAttribute>(enumMember.Value);

    	    if (formatArgumentsAttribute == null)
    	    {
    	        // Without format arguments, the display name is used exactly as written, and
    	        // braces in it are not interpreted.
    	        return enumMember.DisplayName;
    	    }

            // string.Format throws when the text has a placeholder index beyond the argument
            // count, or braces that don't pair up. For example, "{2}" with two arguments fails.
            // The raw display name is then used, so one bad member does not stop the whole group
            // from being created.
            try
            {
                return string.Format(enumMember.DisplayName, formatArgumentsAttribute.FormatArguments);
            }
            catch(Exception)
            {
                return enumMember.DisplayName;
            }

    	}
	}
}
