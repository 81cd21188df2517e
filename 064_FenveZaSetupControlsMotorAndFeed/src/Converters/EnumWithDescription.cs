using System;
using System.ComponentModel;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Converters
{
	/// <summary>
	/// A class used to create a system enum that has a user-friendly description
	/// </summary>
	public class EnumWithDescription<T>
	{
		/// <summary>
		/// The backing enum member
		/// </summary>
		public T Value { get; private set; }

		/// <summary>
		/// The description of the enum, used for displaying enums to the user in a palatable format
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// C'tor
		/// </summary>
		public EnumWithDescription(T e)
		{
			Value = e;
			// A T that is not an enum gives null here, and GetDescription then throws.
			Description = EnumDescriptionGetter.GetDescription(e as Enum);
		}

		/// <summary>
		/// Return the string description of the enumeration
		/// </summary>
		public override string ToString()
		{
			return Description;
		}
	}

	/// <summary>
	/// The <see cref="EnumDescriptionGetter"/> retrieves the <see cref="DescriptionAttribute"/> on members of an Enum.
	/// If no description is found, the enum name is returned
	/// </summary>
	public static class EnumDescriptionGetter
	{
		public static string GetDescription(Enum e)
		{
			// A combined flags value or an undefined number finds no member, so its ToString text
			// is returned.
			var memberInfo = e.GetType().GetMember(e.ToString());

			if (memberInfo is not null && memberInfo.Length > 0)
			{
				object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes is not null && attributes.Length > 0)
				{
					return ((DescriptionAttribute)attributes[0]).Description;
				}
			}

			return (e.ToString());
		}
	}
}
