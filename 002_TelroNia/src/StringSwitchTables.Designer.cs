using System.Collections.Generic;

internal class StringSwitchTables
{
	internal static Dictionary<string, int> Lookup;
}
