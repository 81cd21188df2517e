/*
 * A value describing a displayed status as a caption, a tooltip and an image filename. Equality
 * compares all three strings ordinally and treats two nulls as equal. The hash combines the three
 * string hashes, counting null as zero, so equal statuses hash alike and segments can skip
 * refreshing when a status repeats.
 */
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Values
{
	public struct DeviceStatus : IEquatable<DeviceStatus>
	{
		public string Caption { get; set; }
		public string ToolTip { get; set; }
		public string ImageFilename { get; set; }

		public bool Equals(DeviceStatus other)
		{
			return string.Equals(Caption, other.Caption) &&
			       string.Equals(ToolTip, other.ToolTip) &&
			       string.Equals(ImageFilename, other.ImageFilename);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			return obj is DeviceStatus && Equals((DeviceStatus)obj);
		}

		public static bool operator ==(DeviceStatus lhs, DeviceStatus rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(DeviceStatus lhs, DeviceStatus rhs)
		{
			return !(lhs == rhs);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Caption != null ? Caption.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ (ToolTip != null ? ToolTip.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (ImageFilename != null ? ImageFilename.GetHashCode() : 0);
				return hashCode;
			}
		}
	}
}
