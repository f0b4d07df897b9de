using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// What a started group says about this device's role in it.
	/// </summary>
	public class P2PProfile
	{
		public bool goMode; // we are the group owner
	}
}
