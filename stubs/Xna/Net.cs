// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Net.
// Sessions are the game's business, not the library's: the library never finds, creates or joins
// one. These are plain data holders that the host fills in and hands to the library (found
// sessions for the join screen, the current session). Unlike XNA's, they have public
// constructors and setters so that the host can fill them.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Net
{
	/// <summary>
	/// The game's eight custom session values, each an int or null (unset).
	/// </summary>
	public sealed class NetworkSessionProperties
	{
		private readonly int?[] Values = new int?[8];

		public int? this[int index]
		{
			get { return Values[index]; }
			set { Values[index] = value; }
		}
	}

	/// <summary>
	/// A session that a search found.
	/// </summary>
	public sealed class AvailableNetworkSession
	{
		private readonly NetworkSessionProperties sessionProperties = new NetworkSessionProperties();

		public string HostGamertag { get; set; }
		public int CurrentGamerCount { get; set; }
		public int OpenPublicGamerSlots { get; set; }
		public int OpenPrivateGamerSlots { get; set; }
		public NetworkSessionProperties SessionProperties { get { return sessionProperties; } }
	}

	/// <summary>
	/// The sessions that a search found, in the order given.
	/// </summary>
	public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
	{
		public AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
			: base(sessions)
		{
		}
	}

	/// <summary>
	/// The session the game is in.
	/// </summary>
	public sealed class NetworkSession
	{
		public bool IsHost { get; set; }
	}
}
