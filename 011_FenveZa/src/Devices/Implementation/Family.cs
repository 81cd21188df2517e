/*
 * Names a device family by number: equality and the hash use only Value, so families with
 * different names but the same number are equal, and ToString shows only the name.
 */
using FenveZa.Devices;
using System;

namespace FenveZa.Devices.Implementation
{
	public class Family : IFamily, IEquatable<IFamily>
	{
		public Family(string name, int value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }
		public int Value { get; set; }

		public bool Equals(IFamily other)
		{
			if (other == null || other.Value != Value)
				return false;

			return true;
		}

		public override string ToString()
		{
			return Name;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IFamily);
		}

		public override int GetHashCode()
		{
			return Value;
		}
	}
}
