using System.Windows.Media;

internal abstract class GeometryBuilder
{
	public static Geometry Build(GeometryBuilder builder)
	{
		if (builder == null)
		{
			return null;
		}
		return builder.CreateGeometry();
	}

	protected GeometryBuilder()
	{
	}

	public abstract Geometry CreateGeometry();
}
