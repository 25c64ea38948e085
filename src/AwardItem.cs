using System;

namespace UILibrary
{
	/// <summary>
	/// A simple to store an Award for figuring out what the user got for awards.
	/// and displaying them
	/// </summary>
	internal class AwardItem
	{
		#region "Public Fields"

		/// <summary>
		/// The award number.
		/// </summary>
		public int Number;

		/// <summary>
		/// The player name.
		/// </summary>
		public string PlayerName;

		/// <summary>
		/// Description Line 1.
		/// </summary>
		public string Line1;

		/// <summary>
		/// Description Line 2.
		/// </summary>
		public string Line2;

		/// <summary>
		/// Progress, or how much is left before the award is given.
		/// </summary>
		public int Progress;

		/// <summary>
		/// True if the award was completed.
		/// </summary>
		public bool Got = false;
		#endregion
	}
}
