// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.GamerServices.
// There is no Xbox LIVE, no Guide overlay and no store. Instead:
// - Billing: Guide.IsTrialMode returns Guide.SimulateTrialMode, which starts true (unpaid);
//   nothing in the stand-in sets it, only a test's own call may. ShowMarketplace buys nothing.
// - Sign-in: Guide.ShowSignIn signs a local profile (not on LIVE, not a guest, no picture, no
//   LIVE privileges) into each connected pad (GamePad state IsConnected) that has none, named
//   from the environment variable XNA_GAMERTAG (else "Player"), and raises SignedInGamer.SignedIn.
//   SignedInGamer.SignOut(PlayerIndex) is the stand-in's call for a player signing out.
// - The storage selector completes at once with the one storage device.
// - The Guide is never visible.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	/// <summary>
	/// The system overlay's calls.
	/// </summary>
	public static class Guide
	{
		private static volatile bool simulateTrialMode = true;
		private static readonly StorageDevice TheStorageDevice = new StorageDevice();

		/// <summary>
		/// Whether the game runs as an unpaid trial. True (unpaid) unless a test sets
		/// SimulateTrialMode to false.
		/// </summary>
		public static bool IsTrialMode { get { return simulateTrialMode; } }

		/// <summary>
		/// What IsTrialMode reports; starts true. The stand-in never sets it.
		/// </summary>
		public static bool SimulateTrialMode
		{
			get { return simulateTrialMode; }
			set { simulateTrialMode = value; }
		}

		/// <summary>
		/// Always false: the stand-in has no overlay.
		/// </summary>
		public static bool IsVisible { get { return false; } }

		/// <summary>
		/// Opens no store and buys nothing, so IsTrialMode is unchanged.
		/// </summary>
		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		/// <summary>
		/// Signs a local profile into each connected pad that has no gamer, at once, raising
		/// SignedInGamer.SignedIn for each. The arguments only shape the real Guide's panes.
		/// </summary>
		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			for (PlayerIndex Pad = PlayerIndex.One; Pad <= PlayerIndex.Four; Pad++)
				if (GamePad.GetState(Pad).IsConnected)
					SignedInGamer.SignIn(Pad);
		}

		public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
		{
			StorageSelection Result = new StorageSelection(state, TheStorageDevice);
			if (callback != null)
				callback(Result);
			return Result;
		}

		public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
		{
			return BeginShowStorageDeviceSelector(callback, state);
		}

		/// <summary>
		/// The device chosen: always the one device.
		/// </summary>
		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
		{
			StorageSelection Selection = result as StorageSelection;
			if (Selection == null)
				throw new ArgumentException("The result did not come from BeginShowStorageDeviceSelector.", "result");
			return Selection.Device;
		}

		/// <summary>
		/// A storage selection that completed when it began.
		/// </summary>
		private sealed class StorageSelection : IAsyncResult
		{
			private readonly object asyncState;
			internal readonly StorageDevice Device;
			private readonly ManualResetEvent Done = new ManualResetEvent(true);

			internal StorageSelection(object state, StorageDevice device)
			{
				asyncState = state;
				Device = device;
			}

			public object AsyncState { get { return asyncState; } }
			public WaitHandle AsyncWaitHandle { get { return Done; } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}

	/// <summary>
	/// A player known to the system.
	/// </summary>
	public abstract class Gamer
	{
		private readonly string gamertag;

		internal Gamer(string gamertag)
		{
			this.gamertag = gamertag;
		}

		public string Gamertag { get { return gamertag; } }

		/// <summary>
		/// The gamers signed in on this machine, in pad order.
		/// </summary>
		public static SignedInGamerCollection SignedInGamers
		{
			get { return SignedInGamer.Collection(); }
		}
	}

	/// <summary>
	/// The signed-in gamers; the PlayerIndex indexer gives null for a pad with no gamer.
	/// </summary>
	public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
	{
		internal SignedInGamerCollection(IList<SignedInGamer> list)
			: base(list)
		{
		}

		public SignedInGamer this[PlayerIndex index]
		{
			get
			{
				foreach (SignedInGamer Player in this)
					if (Player.PlayerIndex == index)
						return Player;
				return null;
			}
		}
	}

	/// <summary>
	/// What a gamer's profile lets it do. The stand-in's local profiles may do neither.
	/// </summary>
	public sealed class GamerPrivileges
	{
		internal GamerPrivileges()
		{
		}

		public bool AllowOnlineSessions { get { return false; } }
		public bool AllowPurchaseContent { get { return false; } }
	}

	/// <summary>
	/// A gamer's profile; the stand-in's profiles have no picture.
	/// </summary>
	public sealed class GamerProfile
	{
		internal GamerProfile()
		{
		}

		public Texture2D GamerPicture { get { return null; } }
	}

	/// <summary>
	/// A gamer signed in on one of the pads: a local profile.
	/// </summary>
	public sealed class SignedInGamer : Gamer
	{
		private static readonly SignedInGamer[] Pads = new SignedInGamer[4];
		private static readonly object Lock = new object();

		private readonly PlayerIndex playerIndex;
		private readonly GamerPrivileges privileges = new GamerPrivileges();

		private SignedInGamer(string gamertag, PlayerIndex playerIndex)
			: base(gamertag)
		{
			this.playerIndex = playerIndex;
		}

		public PlayerIndex PlayerIndex { get { return playerIndex; } }
		public bool IsSignedInToLive { get { return false; } }
		public bool IsGuest { get { return false; } }
		public GamerPrivileges Privileges { get { return privileges; } }

		public GamerProfile GetProfile()
		{
			return new GamerProfile();
		}

		public static event EventHandler<SignedInEventArgs> SignedIn;
		public static event EventHandler<SignedOutEventArgs> SignedOut;

		internal static SignedInGamerCollection Collection()
		{
			List<SignedInGamer> List = new List<SignedInGamer>();
			lock (Lock)
				foreach (SignedInGamer Player in Pads)
					if (Player != null)
						List.Add(Player);
			return new SignedInGamerCollection(List);
		}

		/// <summary>
		/// Signs a local profile into the pad if it has none and raises SignedIn.
		/// </summary>
		internal static void SignIn(PlayerIndex pad)
		{
			SignedInGamer Player;
			lock (Lock)
			{
				if (Pads[(int)pad] != null)
					return;
				string Gamertag = Environment.GetEnvironmentVariable("XNA_GAMERTAG");
				if (string.IsNullOrEmpty(Gamertag))
					Gamertag = "Player";
				Player = new SignedInGamer(Gamertag, pad);
				Pads[(int)pad] = Player;
			}
			EventHandler<SignedInEventArgs> Handler = SignedIn;
			if (Handler != null)
				Handler(null, new SignedInEventArgs(Player));
		}

		/// <summary>
		/// Stand-in only (not in XNA): the device's part, a player signing out on this pad. Removes
		/// the pad's gamer, if any, and raises SignedOut.
		/// </summary>
		public static void SignOut(PlayerIndex pad)
		{
			SignedInGamer Player;
			lock (Lock)
			{
				Player = Pads[(int)pad];
				if (Player == null)
					return;
				Pads[(int)pad] = null;
			}
			EventHandler<SignedOutEventArgs> Handler = SignedOut;
			if (Handler != null)
				Handler(null, new SignedOutEventArgs(Player));
		}
	}

	public class SignedInEventArgs : EventArgs
	{
		private readonly SignedInGamer gamer;

		public SignedInEventArgs(SignedInGamer gamer)
		{
			this.gamer = gamer;
		}

		public SignedInGamer Gamer { get { return gamer; } }
	}

	public class SignedOutEventArgs : EventArgs
	{
		private readonly SignedInGamer gamer;

		public SignedOutEventArgs(SignedInGamer gamer)
		{
			this.gamer = gamer;
		}

		public SignedInGamer Gamer { get { return gamer; } }
	}
}
