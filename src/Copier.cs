using System.Reflection;

public class Copier
{
	/// <summary>
	/// 置き換えます
	/// </summary>
	public static void CopyProperty (object from, object to)
	{
		var toType = to.GetType();
		foreach (var info in from.GetType().GetProperties())
		{
			// Indexers are skipped because GetValue with null arguments would throw for them.
			if (!info.CanRead || info.GetIndexParameters().Length > 0) continue;
			// Matching is by name alone; a property type mismatch makes SetValue throw. The property is taken as the
			// class that declares it has it, so that a base class's private setter is reached.
			var toInfo = toType.GetProperty(info.Name)?.DeclaringType.GetProperty(info.Name);
			if (toInfo != null && toInfo.CanWrite) toInfo.SetValue(to, info.GetValue(from, null), null);
		}

	}
}
