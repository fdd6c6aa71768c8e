// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (the Photon client library is not available here):
// a dictionary whose indexer gives null for a missing key instead of throwing.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}
}

// PUN's utility scripts: the code imports the namespace and uses none of its types.
namespace ExitGames.UtilityScripts
{
}
