/*
 * Identifies a device product by the family and product ids taken from a classifier, keeping the
 * device name for display. Equals(DeviceProduct) and the hash use only the two ids, so values with
 * different names but equal ids compare equal.
 */
using FenveZa.Devices;
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Values
{
	internal struct DeviceProduct : IEquatable<DeviceProduct>
	{
		public DeviceProduct(IClassifier classifier)
		{
			FamilyId = classifier.Family.Value;
			ProductId = classifier.Product.Value;
			ProductName = classifier.DeviceName;
		}

		internal int FamilyId { get; }
		internal int ProductId { get; }
		internal string ProductName { get; }

		public bool Equals(DeviceProduct other)
		{
			return FamilyId == other.FamilyId && ProductId == other.ProductId;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (FamilyId * 397) ^ ProductId;
			}
		}

		public override string ToString()
		{
			return $"{ProductName} ({FamilyId}-{ProductId})";
		}
	}
}
