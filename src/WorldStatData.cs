using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
	/// <summary>
	/// Data class, contains Gamer Name, Time in seconds for completion, and Rank
	/// </summary>
	[Serializable()]
	public class WorldStatData : IComparable
	{
		public string				GamerTag = "Unknown Gamer";		///< Who is it?
		public float				Score = 0.0f;					///< Score in seconds
		public long					Rank = 0;						///< Where does the Gamer's Score fit into the Scores
	#region Initialization
		/// <summary>
		/// Constructor
		/// </summary>
		public WorldStatData()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Name">Gamer's gamertag</param>
		/// <param name="NewScore">Gamer's Score</param>
		public WorldStatData(string Name, float NewScore)
		{
			GamerTag = Name;
			Score = NewScore;
			Rank = 0;
		}
	#endregion

	#region Sort Comparison
		/// <summary>
		/// Function used by the .sort method to see how to sort the given class, <br />
		/// used internally.
		/// </summary>
		/// <param name="obj">Object to compare to</param>
		/// <returns>Int representing the results</returns>
		public int CompareTo(object obj)
		{
			// Both null and non-WorldStatData arguments throw, so a list being sorted must hold
			// only non-null entries of this type.
			WorldStatData	Temp;

			if (obj == null)
				throw new ArgumentException("Can't compare Data to null");

			Temp = obj as WorldStatData;
			if (Temp == null)
				throw new ArgumentException("Tried to compare a World Stats Data with a " + obj.GetType().Name);

			// Equal scores always order by gamertag ascending, whatever ReverseSort says, so ties
			// sort the same way in both modes.
			if (Score == Temp.Score)
				return(string.Compare(GamerTag, Temp.GamerTag));

			// By default the higher score comes first: 120 sorts before 95. With ReverseSort set,
			// 95 comes first, as suits scores where lower is better.
			if (WorldStatsClass.ReverseSort == false)
			{
				if (Score > Temp.Score)
					return (-1);
				return (1);
			}
			else
			{
				if (Score < Temp.Score)
					return (-1);
				return (1);
			}
		}
	#endregion
	}
}
