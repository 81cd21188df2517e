/*
 * Abstract base for objects that produce a WPF Geometry on demand; the static Build and its
 * aliases all forward to the instance CreateGeometry.
 */
using System.Windows.Media;

internal abstract class GeometryBuilder
{
	public static Geometry Build(GeometryBuilder builder)
	{
		// A null builder yields a null geometry instead of an exception.
		if (builder == null)
		{
			return null;
		}
		return builder.CreateGeometry();
	}

	// Other names callers use for Build.
	public static Geometry a(GeometryBuilder builder) => Build(builder);

	public static Geometry Create(GeometryBuilder builder) => Build(builder);

	public static Geometry CreateGeometry(GeometryBuilder builder) => Build(builder);

	public static Geometry CreateGearGeometry(GeometryBuilder builder) => Build(builder);

	protected GeometryBuilder()
	{
	}

	public abstract Geometry CreateGeometry();
}
