/*
 * Describes a device by numeric family, product and version or, lacking those, by a display name,
 * and compares devices level by level. Equals runs SameVersion, which requires SameProduct, which
 * requires SameFamily, so two classifiers are equal only when all three parts match, a part
 * matching when both sides are null or its Equals agrees. The hash leaves version out, and
 * FirmwareVersion takes no part in equality.
 */
using FenveZa.Strings;
using System;

namespace FenveZa.Devices.Implementation
{
	public class Classifier : IClassifier, IEquatable<IClassifier>
	{
		/// <summary>
		/// Family, Product and Version stay null here, so ToString falls back to the name and
		/// IsNone is true; a null name becomes the localized none text.
		/// </summary>
		public Classifier(string deviceName)
		{
			DeviceName = deviceName ?? SR.NoneClassifier;
			DeviceType = DeviceType.Unknown;
		}

		/// <summary>
		/// With the default arguments every part holds -1, which IsNone treats as empty.
		/// </summary>
		public Classifier(int family = -1, int product = -1, int version = -1) {
			Family = new Family("", family);
			Product = new Product("", product);
			Version = new Version("", version);
		}

		public Classifier(DeviceType type, int family, int product, int version = -1, string name = null, string image = null)
		{
			DeviceType = type;
			Family = new Family("", family);
			Product = new Product("", product);
			Version = new Version("", version);
			DeviceName = name;
			Image = image;
		}

		public IFamily Family { get; set; }
		public IProduct Product { get; set; }
		public IVersion Version { get; set; }
		public DeviceType DeviceType { get; set; }

		public string DeviceName { get; set; }

		public string Image { get; set; }

		public override string ToString()
		{
			if (Family != null && Product != null)
			{
				if (Version == null)
					return Family + "-" + Product;
				else
					return Family + "-" + Product + "-" + Version;
			}
			else
				return DeviceName;
		}

		#region IEquatable<IClassifier>
		public bool Equals(IClassifier other)
		{
			return SameVersion(this, other);
		}
		#endregion

		#region Equality
		public override int GetHashCode()
		{
			// Family 1, product 3 gives (17*31+1)*31+3 = 16371; classifiers that differ only in
			// version share this hash and are told apart by Equals.
			unchecked
			{
				int hash = 17;
				hash = hash * 31 + (Family == null ? 0 : Family.Value);
				hash = hash * 31 + (Product == null ? 0 : Product.Value);
				return hash;
			}
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IClassifier);
		}
		#endregion

		public int FirmwareVersion { get; set; }

		public bool EqualsIgnoreVersion(IClassifier other)
		{
			return EqualsIgnoreVersion(this, other);
		}

		public static bool EqualsIgnoreVersion(IClassifier a, IClassifier b)
		{
			return SameFamily(a, b) && SameProduct(a, b);
		}

		public static bool SameFamily(IClassifier a, IClassifier b)
		{
			// Null classifiers never match, not even each other.
			return a != null && b != null && (
				(a.Family == null && b.Family == null)
				|| (a.Family != null && a.Family.Equals(b.Family))
				);
		}

		public static bool SameProduct(IClassifier a, IClassifier b)
		{
			return SameFamily(a, b) && (
				(a.Product == null && b.Product == null)
				|| (a.Product != null && a.Product.Equals(b.Product))
				);
		}

		public static bool SameVersion(IClassifier a, IClassifier b)
		{
			return SameProduct(a, b) && (
				(a.Version == null && b.Version == null)
				|| (a.Version != null && a.Version.Equals(b.Version))
				);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is none.
		/// </summary>
		public bool IsNone
		{
			get
			{
				return (Family == null || Family.Value == -1)
					&& (Product == null || Product.Value == -1);
			}
		}

		public ClassifierFamilies Families => ClassifierFamilies.Known;

		public ClassifierProducts Products => ClassifierProducts.Known;
	}
}
