using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace UILibrary
{
    /// <summary>
    /// Plays XACT cues by slot number. Sounds[] holds 2D effects and music, keyed by the number
    /// given to RegisterSound. Sounds3D[] holds positioned cues, keyed by emitter slot.
    /// </summary>
    public class UISoundSystem
    {
        private SoundData[] Sounds;
        private SoundData3D[] Sounds3D;
        private int BackgroundMusicNumber;
        /// <summary>
        /// These are static, so every instance shares one engine and its banks. Calling
        /// SetSoundSystemStartValues again replaces them for all instances.
        /// </summary>
        private static AudioEngine engine;
        private static WaveBank wavebank;
        private static SoundBank soundbank;

        private bool SoundSystemReady = false;		//Indicates if the sound system is ready
        private int MaxCues = 0;						//Max amount of sounds that can be played
        private int Max3DCues = 0;
        private AudioListener listener = new AudioListener();        

        public bool Enabled3D = false;
        
        private Cue BackgroundMusic = null;

        public void Initialize()
        {
            SoundSystemReady = false;
            MaxCues = 0;
            BackgroundMusic = null;
            BackgroundMusicNumber = -1;
        }

        public void Shutdown()
        {
            SoundSystemReady = false;
            MaxCues = 0;
            // Assumes SetSoundSystemStartValues has run; otherwise the banks are null.
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }

        //Set the start values of the sound system         
        public void SetSoundSystemStartValues(int MaxSounds, string SoundPath)
        {
            // SoundPath has no extension; the .xgs, .xwb and .xsb files must share that base name.
            engine = new AudioEngine(SoundPath + ".xgs");
            wavebank = new WaveBank(engine, SoundPath + ".xwb");
            soundbank = new SoundBank(engine, SoundPath + ".xsb");

            SoundSystemReady = true;
            MaxCues = MaxSounds;
            // This overload has no 3D slots: Sounds3D is empty, so the pause, resume and stop-all
            // methods skip it. Leave Enabled3D false and do not call the per-slot 3D methods.
            Sounds = new SoundData[MaxSounds];
            Sounds3D = new SoundData3D[0];
            listener.Up = Vector3.Up;
        }

        //Set the start values of the sound system         
        public void SetSoundSystemStartValues(int MaxSounds, string SoundPath, int Max3DSounds)
        {
            engine = new AudioEngine(SoundPath + ".xgs");
            wavebank = new WaveBank(engine, SoundPath + ".xwb");
            soundbank = new SoundBank(engine, SoundPath + ".xsb");

            SoundSystemReady = true;
            MaxCues = MaxSounds;
            Max3DCues = Max3DSounds;
            Sounds = new SoundData[MaxSounds];
            Sounds3D = new SoundData3D[Max3DSounds];
            listener.Up = Vector3.Up;
        }

        //Register a sound with the sound system, to allow us to play it later
        public void RegisterSound(int Number, string Name)
        {
            // Number must be below MaxSounds. SoundData is a struct, so this sets the array
            // element directly.
            Sounds[Number].CueName = Name;
            Sounds[Number].LastPlayedCue = null;
        }


        //Play a sound
        public Cue PlaySound(int Which)
        {
            if (!SoundSystemReady) return null;

            // Each call makes a fresh cue, and only the newest is tracked. An older cue still
            // playing on the same slot can then no longer be stopped or paused through this slot.
            Sounds[Which].LastPlayedCue = soundbank.GetCue(Sounds[Which].CueName);

            if (Sounds[Which].LastPlayedCue == null) return null;

            Sounds[Which].LastPlayedCue.Play();

            return Sounds[Which].LastPlayedCue;
        }

        //Play a sound
        public Cue PlaySoundWithPitch(int Which, float Pitch)
        {
            if (!SoundSystemReady) return null;

            Sounds[Which].LastPlayedCue = soundbank.GetCue(Sounds[Which].CueName);

            if (Sounds[Which].LastPlayedCue == null) return null;

            // Pitch is set before Play, so the first samples already play at it. The sound bank
            // must define a "Pitch" variable on that cue.
            Sounds[Which].LastPlayedCue.SetVariable("Pitch", Pitch);
            Sounds[Which].LastPlayedCue.Play();

            return Sounds[Which].LastPlayedCue;
        }

        //is Music playing?
        public bool IsMusicPlaying()
        {
            if (!SoundSystemReady) return false;

            if (BackgroundMusic == null) return false;

            // Reading IsPlaying on a cue that Update has already disposed can throw, and that case
            // is reported as not playing.
            try
            {
                return BackgroundMusic.IsPlaying;
            }
            catch 
            {
                return false;
            }
        }

        //looping background music is simpley an object, we keep track of it
        public void PlayBackgroundMusic(int Which)
        {
            if (!SoundSystemReady) return;

            //Already playing
            if (BackgroundMusic != null)
                if (!BackgroundMusic.IsDisposed)
                    if (BackgroundMusic.IsPlaying) return;

            //Empty Cue name
            if (Sounds[Which].CueName == null) return;
            
            //Otherwise music our looped-in-code music            
            Sounds[Which].LastPlayedCue = soundbank.GetCue(Sounds[Which].CueName);
            // The music cue is also kept in its slot, so Update disposes it once it ends on its
            // own.
            BackgroundMusic = Sounds[Which].LastPlayedCue;
            BackgroundMusicNumber = Which;
            BackgroundMusic.Play();

        }

        //Stop a specific written sound
        public void StopSound(int Which)
        {
            if (!SoundSystemReady) return;

            if (Sounds[Which].LastPlayedCue != null)
            {
                // Stopping AsAuthored lets a cue finish any authored release, but disposing
                // straight after may cut that short.
                Sounds[Which].LastPlayedCue.Stop(AudioStopOptions.AsAuthored);
                Sounds[Which].LastPlayedCue.Dispose();
            }
            Sounds[Which].LastPlayedCue = null;
        }


        //Check if a sound is playing
        public bool IsSoundPlaying(int Which)
        {
            if (!SoundSystemReady) return false;

            if (Sounds[Which].LastPlayedCue == null) return false;

            if (Sounds[Which].LastPlayedCue != null)
                return Sounds[Which].LastPlayedCue.IsPlaying;

            return false;
        }

        //Stop all Background Music
        public void StopBackgroundMusic()
        {
            if (!SoundSystemReady) return;
            if (BackgroundMusic == null) return;

            // Stop may throw if the cue was already disposed; the reference is cleared either way.
            try
            {
                BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
                BackgroundMusic.Dispose();
            }
            catch
            {

            }
            BackgroundMusic = null;
            Sounds[BackgroundMusicNumber].LastPlayedCue = null;
        }

        //Stop all Background Music and play ending sound sound
        public void StopBackgroundMusic(int EndSoundNumber)
        {
            if (!SoundSystemReady) return;
            if (BackgroundMusic == null) return;

            // Music that ended on its own was already disposed by Update, so only a live cue is
            // stopped; the end sound plays either way.
            if (!BackgroundMusic.IsDisposed)
                BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
            BackgroundMusic.Dispose();
            BackgroundMusic = null;
            Sounds[BackgroundMusicNumber].LastPlayedCue = null;
            PlaySound(EndSoundNumber);

        }

        //Update Sound System Program
        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if (!SoundSystemReady) return;

            //Check for 3d Sounds
            if (Enabled3D)
            {
                // Applies 3D every frame so that listener and emitter movement is heard.
                for (int I = 0; I < Sounds3D.Length; I++)
                {
                    if (Sounds3D[I].PlayCue != null)
                        Sounds3D[I].PlayCue.Apply3D(listener, Sounds3D[I].Emitter);
                }
            }


            //Clear out any sounds that have ended
            for (int I = 0; I < MaxCues; I++)
            {
                try
                {
                    //Clear out sound that have finished
                    if (Sounds[I].LastPlayedCue != null)
                    {
                        // A cue that is neither paused nor playing has finished, and disposing it
                        // frees the slot.
                        if (!Sounds[I].LastPlayedCue.IsPaused && !Sounds[I].LastPlayedCue.IsPlaying)
                        {
                            Sounds[I].LastPlayedCue.Dispose();
                            Sounds[I].LastPlayedCue = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            //This is called once per frame
            engine.Update();
        }

        //Set the volume of a sound
        public void SetVolume(string Category, float Amount)
        {
            // The category name must exist in the XACT project.
            AudioCategory VolumeCategory = engine.GetCategory(Category);
            VolumeCategory.SetVolume(Amount);
        }

        //Pause a specific sound
        public void PauseSound(int Which)
        {
            if (!SoundSystemReady) return;
            if (Sounds[Which].LastPlayedCue == null) return;
            if (Sounds[Which].LastPlayedCue.IsPaused) return;
            if (!Sounds[Which].LastPlayedCue.IsPlaying) return;

            Sounds[Which].LastPlayedCue.Pause();

        }

        //Pause a specific sound
        public bool IsPaused(int Which)
        {
            if (!SoundSystemReady) return false;
            if (Sounds[Which].LastPlayedCue == null) return false;

            return Sounds[Which].LastPlayedCue.IsPaused;
        }


        //Continue a specific sound
        public void ContinueSound(int Which)
        {
            if (!SoundSystemReady) return;
            if (Sounds[Which].LastPlayedCue == null) return;
            if (!Sounds[Which].LastPlayedCue.IsPaused) return;

            Sounds[Which].LastPlayedCue.Resume();

        }

        //Pause all playing sounds playing
        public void PauseAllSounds(bool IncludeMusic)
        {
            if (!SoundSystemReady) return;


            //PAUSE ALL 3D SOUNDS
            PauseAll3DSounds();

            //PAUSE ALL SONGS            
            if (IncludeMusic)
            {
                //PAUSE BACKGROUND MUSIC
                // Music that ended on its own was already disposed by Update and is left alone.
                if (BackgroundMusic != null && !BackgroundMusic.IsDisposed)
                {
                    if (BackgroundMusic.IsPlaying)
                        BackgroundMusic.Pause();
                }
            }

            //PAUSE ALL SOUNDS
            for (int I = 0; I < MaxCues; I++)
            {
                // Music is skipped here, so that IncludeMusic alone decides whether it pauses.
                if (I == BackgroundMusicNumber) continue;
                if (Sounds[I].LastPlayedCue != null)
                {
                    if ((Sounds[I].LastPlayedCue.IsPlaying) && (!Sounds[I].LastPlayedCue.IsStopped))
                    {
                        Sounds[I].LastPlayedCue.Pause();

                    }
                }
            }
        }

        //Continue (from pause) all playing sounds
        public void ContinueAllSounds(bool IncludeMusic)
        {
            if (!SoundSystemReady) return;

            //Continue 3d Sounds
            ResumeAll3DSounds();

            //Continue Background
            if (IncludeMusic)
            {
                if (BackgroundMusic != null && !BackgroundMusic.IsDisposed)
                {
                    if (BackgroundMusic.IsPaused)
                        BackgroundMusic.Resume();
                }
            }

            //Continue Regular sound
            for (int I = 0; I < MaxCues; I++)
            {
                if (I == BackgroundMusicNumber) continue;
                if (Sounds[I].LastPlayedCue != null)
                {
                    if (Sounds[I].LastPlayedCue.IsPaused)
                    {                        
                        Sounds[I].LastPlayedCue.Resume();                        
                    }
                }
            }
        }

        //Stops (permenatly) all playing sounds, including background music
        public void StopAllSounds(bool IncludeMusic)
        {
            if (!SoundSystemReady) return;

            //Stop Background unless told no music
            if (IncludeMusic)
            {
                if (BackgroundMusic != null)
                {
                    // A paused track is stopped too, and the reference is cleared either way, so
                    // the next PlayBackgroundMusic starts the only track.
                    if (!BackgroundMusic.IsDisposed)
                        BackgroundMusic.Stop(AudioStopOptions.AsAuthored);
                    BackgroundMusic.Dispose();
                    BackgroundMusic = null;
                    Sounds[BackgroundMusicNumber].LastPlayedCue = null;
                }
            }

            StopAll3DSounds();

            //Stop Regular sounds
            for (int I = 0; I < MaxCues; I++)
            {
                //Skip the background music
                if (I == BackgroundMusicNumber) continue;

                if (Sounds[I].LastPlayedCue != null)
                {
                    if (Sounds[I].LastPlayedCue.IsPlaying)
                    {
                        Sounds[I].LastPlayedCue.Stop(AudioStopOptions.AsAuthored);
                        Sounds[I].LastPlayedCue.Dispose();
                    }
                }
                // Every slot except the music is cleared, even one whose cue was not playing.
                Sounds[I].LastPlayedCue = null;
            }
        }


        // 3d-sounds.
        public void Set3DListenerPosition(ref Vector3 Position, ref Vector3 Forward)
        {
            // Up stays at Vector3.Up; Forward should be a unit vector at right angles to it.
            listener.Position = Position;
            listener.Forward = Forward;
        }


        //Creates a 3d sound
        public void Create3DSound(int Which, int CueNumber, Vector3 Position)
        {
            // Copies the value so it can call the ref overload.
            Create3DSound(Which, CueNumber, ref Position);
        }


        //Creates a 3d sound
        public void Create3DSound(int Which, int CueNumber, ref Vector3 Position)
        {
            //compelt cue is there, stop it!
            if (Sounds3D[Which].PlayCue != null)
            {
                if (Sounds3D[Which].PlayCue.IsPlaying)
                    Sounds3D[Which].PlayCue.Stop(AudioStopOptions.Immediate);
                Sounds3D[Which].PlayCue.Dispose();
                Sounds3D[Which].PlayCue = null;
            }

            // CueNumber indexes the 2D registry for its cue name, so the sound must be registered
            // first.
            Sounds3D[Which].PlayCue = soundbank.GetCue(Sounds[CueNumber].CueName);
            if (Sounds3D[Which].Emitter == null) Sounds3D[Which].Emitter = new AudioEmitter();

            Sounds3D[Which].Emitter.Position = Position;
            // 3D is applied before Play so the first samples are already positioned.
            Sounds3D[Which].PlayCue.Apply3D(listener, Sounds3D[Which].Emitter);
            Sounds3D[Which].PlayCue.Play();
        }

        //Stop a 3d sound
        public void Stop3DSound(int Which)
        {
            //compelt cue is there, stop it!
            if (Sounds3D[Which].PlayCue != null)
            {
                if (Sounds3D[Which].PlayCue.IsPlaying)
                    Sounds3D[Which].PlayCue.Stop(AudioStopOptions.Immediate);
                Sounds3D[Which].PlayCue.Dispose();
                Sounds3D[Which].PlayCue = null;
            }

        }

        //Stop all 3D Sounds
        public void StopAll3DSounds()
        {
            for (int I = 0; I < Sounds3D.Length; I++)
                Stop3DSound(I);
        }

        //Pause all 3d sounds
        public void PauseAll3DSounds()
        {
            for (int I = 0; I < Sounds3D.Length; I++)
            {
                if (Sounds3D[I].PlayCue != null)
                {
                    if (Sounds3D[I].PlayCue.IsPlaying)
                    {
                        Sounds3D[I].PlayCue.Pause();
                    }
                }
            }
        }

        //Resume all 3d sounds
        public void ResumeAll3DSounds()
        {
            for (int I = 0; I < Sounds3D.Length; I++)
            {
                if (Sounds3D[I].PlayCue != null)
                {
                    if (Sounds3D[I].PlayCue.IsPaused)
                    {
                        Sounds3D[I].PlayCue.Resume();
                    }
                }
            }
        }

        //Move a 3d sound
        public void Set3DSoundPosition(int Which, ref Vector3 Position)
        {
            // Throws if Create3DSound has never run for this slot, because Emitter is created
            // there.
            Sounds3D[Which].Emitter.Position = Position;
        }

        //Change the pitch value of a playing cue!
        public void Set3DPitch(int Which, float Pitch)
        {
            if (Sounds3D[Which].PlayCue != null)
                if (Sounds3D[Which].PlayCue.IsPlaying)
                    Sounds3D[Which].PlayCue.SetVariable("Pitch", Pitch);
        }



    }
}
