/*
 * Declares audio bookkeeping types. SoundData pairs a cue name with its last played Cue and, for
 * 3D sounds, an AudioEmitter; SoundData3D pairs a playing cue with its emitter; Sounds lists the
 * effect ids passed as ints to PlaySound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    struct SoundData
    {
        public string CueName;
        public Cue LastPlayedCue;
        public bool Is3D;
        public AudioEmitter Emitter;
    }

    struct SoundData3D
    {
        public Cue PlayCue;
        public AudioEmitter Emitter;
    }

    public delegate void UIDeviceMessage( StorageDevice NewDevice );

    // sound control messages
    internal enum Sounds
    {
        ButtonClick,
        Blip,
        AwardGot,
        /// <summary>
        /// Played when each award banner starts; AwardGot follows once a completed award's box is
        /// full width.
        /// </summary>
        AwardProgress,
        Go,
        Ready,
        BadBeeps
    }
}
