/*
 * Pairs an optional device product with an optional firmware number and classifies how complete
 * the pair is.
 */
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Values
{
	public struct ProductFirmware : IEquatable<ProductFirmware>
	{
		internal ProductFirmware(DeviceProduct? product, int? firmware)
		{
			Product = product;
			Firmware = firmware;
		}

		internal DeviceProduct? Product { get; set; }
		internal int? Firmware { get; set; }

		internal bool IsEmpty
		{
			get { return DefinedCount == 0; }
		}

		internal bool IsPartial
		{
			get { return DefinedCount == 1; }
		}

		internal bool IsDefined
		{
			get { return DefinedCount == 2; }
		}

		/// <summary>
		/// Counts the defined parts, treating firmware zero like missing firmware. A product with
		/// firmware 0 counts 1 (IsPartial), no product with firmware 5 also counts 1, and both
		/// present gives 2 (IsDefined).
		/// </summary>
		private int DefinedCount
		{
			get
			{
				var count = 0;
				if (Product.HasValue)
					count++;
				if (Firmware.HasValue && Firmware.Value != 0)
					count++;
				return count;
			}
		}

		public override string ToString()
		{
			var productText = Product.HasValue ? Product.ToString() : "null";
			var firmwareText = Firmware.HasValue ? Firmware.ToString() : "null";
			return "product " + productText + ", firmware " + firmwareText;
		}

		public bool Equals(ProductFirmware other)
		{
			// Equality, unlike DefinedCount, tells null firmware from zero, so (P, null) and (P,
			// 0) are both partial yet unequal. Nullable.Equals uses DeviceProduct equality, so
			// product names are ignored.
			return Nullable.Equals(Product, other.Product) && Firmware == other.Firmware;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			return obj is ProductFirmware && Equals((ProductFirmware)obj);
		}

		public static bool operator ==(ProductFirmware lhs, ProductFirmware rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(ProductFirmware lhs, ProductFirmware rhs)
		{
			return !(lhs == rhs);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (Product.GetHashCode() * 397) ^ Firmware.GetHashCode();
			}
		}
	}
}
