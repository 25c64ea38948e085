using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    // what you are using the 
    public enum Options_GameType
    {
        FreeFlight,
        Race,
        Pickups,
        BombDrop
    }

    internal enum SessionProperty
    {
        /// <summary>
        /// The order of these values gives their numeric ids, so both sides of a session need the
        /// same order.
        /// </summary>
        Version,                // game version of this session
        Unused,
        /// <summary>
        /// Lowest time decides the winner.
        /// </summary>
        Time,                   // the lowest time in the session. this determines the winnder
        Map,                    // venue id number
        Mode,                   // game mode
        VoiceChat               // local voice is on or off
    }

    /// <summary>
    /// The venues that SessionProperty.Map carries, numbered as the venue setup's maps 0 to 4.
    /// </summary>
    internal enum Options_Map
    {
        LongIsland,
        CoastalAK,
        SouthKorea,
        NorthKorea,
        Suburbs
    }
}
