/// <summary>
/// Reads the server constants from the key-value master, where each row's Key is the
/// ServerConstKey member name.
/// </summary>
public static class ServerConstKeyExtension
{
	public static int GetValue(this ServerConstKey self)
	{
		var master = KeyValueMaster.GetByPK(self.ToString());
		if (master == null)
		{
			throw new System.Collections.Generic.KeyNotFoundException("mkey_value has no row for " + self);
		}
		return master.Value;
	}
}
