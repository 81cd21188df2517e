using FenveZa.Parameters;
using FenveZa.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.Devices.Implementation
{
	public class Mode : IMode, IEnum, IEquatable<IEnum>, INotifyPropertyChanged
	{
		public Mode(string name, long value)
		{
			Name = name;
			Value = value;
		}

		public Mode(IEnum value)
		{
			Name = value.Name;
			Value = value.Value;
		}

		public Mode(IMode value)
		{
			Name = value.Name;
			Value = value.Value;

			Caption = value.Caption;
			ToolTip = value.ToolTip;
			Help = value.Help;
		}

		public string Caption { get; set; }

		public string ToolTip { get; set; }

		public string Help { get; set; }

		public string Name { get; set; }

		public long Value { get; set; }

		#region IEquatable<IEnum>
		/// <summary>
		/// Compares Value only; Name, Caption and the other text are ignored.
		/// </summary>
		public bool Equals(IEnum other)
		{
			return other != null && other.Value == Value;
		}
		#endregion


		public override string ToString()
		{
			// A non-empty Caption takes precedence over Name.
			if (String.IsNullOrEmpty(Caption))
				return Name;
			else
				return Caption;
		}

		public override bool Equals(object obj)
		{
			// An object that is not an IMode compares unequal, even an IEnum with the same Value.
			return Equals(obj as IMode);
		}

		public override int GetHashCode()
		{
			// Casts the long to int, so values that differ only above bit 31 share a hash. Equal
			// values still hash alike.
			return (int)Value;
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		/// <summary>
		/// Gets the Properties in the collection.
		/// </summary>
		public IEnumerable<IProperty> Properties
		{
			get
			{
				// Mode holds no property collection. Reading Properties always throws, and so does
				// Property(name).
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the named property out of the collection.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>Property instance.</returns>
		public IProperty Property(string name)
		{
			throw new NotSupportedException();
		}
	}
}
