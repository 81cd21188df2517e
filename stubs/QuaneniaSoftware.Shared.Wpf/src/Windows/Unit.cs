// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System;
using System.Globalization;

namespace QuaneniaSoftware.Windows {

	/// <summary>The kinds of <see cref="Unit"/>.</summary>
	public enum UnitType {
		Pixel,
		Percentage
	}

	/// <summary>A length in pixels, or in percent of a base length.</summary>
	[Serializable]
	public struct Unit : IEquatable<Unit> {

		private readonly double value;
		private readonly UnitType type;

		public Unit(double value, UnitType type) {
			this.value = value;
			this.type = type;
		}

		public double Value {
			get { return this.value; }
		}

		public UnitType Type {
			get { return this.type; }
		}

		public bool IsPixel {
			get { return this.type == UnitType.Pixel; }
		}

		public bool IsPercentage {
			get { return this.type == UnitType.Percentage; }
		}

		public static Unit Pixel(double value) {
			return new Unit(value, UnitType.Pixel);
		}

		public static Unit Percentage(double value) {
			return new Unit(value, UnitType.Percentage);
		}

		/// <summary>Returns the length in pixels; a percentage is taken of <paramref name="baseValue"/>.</summary>
		public double GetPixels(double baseValue) {
			if (this.type == UnitType.Percentage)
				return baseValue * this.value / 100d;
			return this.value;
		}

		/// <summary>A validate-value callback: true for a <see cref="Unit"/> whose value is zero or more.</summary>
		public static bool ValidateIsPositive(object value) {
			return (value is Unit) && (((Unit)value).Value >= 0d);
		}

		public bool Equals(Unit other) {
			return (this.type == other.type) && (this.value == other.value);
		}

		public override bool Equals(object obj) {
			return (obj is Unit) && this.Equals((Unit)obj);
		}

		public override int GetHashCode() {
			return this.value.GetHashCode() ^ this.type.GetHashCode();
		}

		public static bool operator ==(Unit left, Unit right) {
			return left.Equals(right);
		}

		public static bool operator !=(Unit left, Unit right) {
			return !left.Equals(right);
		}

		public override string ToString() {
			return this.value.ToString(CultureInfo.InvariantCulture) + (this.type == UnitType.Percentage ? "%" : "px");
		}
	}
}
