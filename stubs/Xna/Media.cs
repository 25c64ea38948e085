// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Media.
// The library imports this namespace but calls nothing in it; MediaPlayer is here only so that the
// namespace exists. There is no user music, so the game always has control of playback.
namespace Microsoft.Xna.Framework.Media
{
	/// <summary>
	/// The user's music player: there is none.
	/// </summary>
	public static class MediaPlayer
	{
		/// <summary>
		/// Always true: no user music is playing.
		/// </summary>
		public static bool GameHasControl { get { return true; } }
	}
}
