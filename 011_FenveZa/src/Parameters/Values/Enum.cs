using System;

namespace FenveZa.Parameters.Values
{
	/// <summary>
	/// Базовый класс для перечислений. Использование этого класса вместо стандартных перечислений
	/// позволяет снять ограничения стандатного перечисления.
	/// Перечисления в стандартном CLR должным быть типов int, byte, ushort etc.
	/// Это же перечисление может быть любого типа и размера и может содержать любую информацию.
	/// </summary>
	public class Enum : IEnum, IEquatable<IEnum>
	{
		/// <summary>
		/// Name defaults to an empty string, so unnamed entries with the same Value compare equal.
		/// </summary>
		public Enum(long value, string name = "")
		{
			Value = value;
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Значение записывается в параметр
		/// </summary>
		public long Value { get; private set; }

		public bool Equals(IEnum other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Equal only when both Name and Value match, against any IEnum implementation. Entries
			// that share a value but differ in name stay distinct.
			return string.Equals(Name, other.Name) && Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			var other = obj as IEnum;
			return other != null && Equals(other);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes the same two fields Equals compares, so equal entries hash alike.
				return ((Name != null ? Name.GetHashCode() : 0)*397) ^ Value.GetHashCode();
			}
		}
	}
}
