// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Audio (XACT).
// Nothing is played. The engine and banks still need their files (.xgs, .xwb, .xsb, paths as
// given, relative to the program's folder, backslashes allowed) and throw FileNotFoundException
// without them. A Cue keeps the state that Play, Pause, Resume, Stop and Dispose give it; having
// no sound to run out, a played cue stays playing until it is stopped. Categories keep the volume
// they are given. Emitters and listeners are plain holders; Update does nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
	public enum AudioStopOptions
	{
		AsAuthored = 0,
		Immediate = 1
	}

	/// <summary>
	/// Checks that the XACT file exists, as the real engine must read it.
	/// </summary>
	internal static class XactFile
	{
		internal static void Require(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			string FullName = TitleFiles.Resolve(fileName);
			if (!File.Exists(FullName))
				throw new FileNotFoundException("Could not find the XACT file.", FullName);
		}
	}

	/// <summary>
	/// The XACT engine, made from the project's global settings file (.xgs).
	/// </summary>
	public class AudioEngine : IDisposable
	{
		private readonly Dictionary<string, float> CategoryVolumes = new Dictionary<string, float>();

		public AudioEngine(string settingsFile)
		{
			XactFile.Require(settingsFile);
		}

		/// <summary>
		/// Does nothing: nothing plays.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// The named category; its volume is kept by the engine (1 until set).
		/// </summary>
		public AudioCategory GetCategory(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (!CategoryVolumes.ContainsKey(name))
				CategoryVolumes.Add(name, 1f);
			return new AudioCategory(this, name);
		}

		internal void SetCategoryVolume(string name, float volume)
		{
			CategoryVolumes[name] = volume;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A handle to one of the engine's categories.
	/// </summary>
	public struct AudioCategory
	{
		private readonly AudioEngine Engine;
		private readonly string name;

		internal AudioCategory(AudioEngine engine, string name)
		{
			Engine = engine;
			this.name = name;
		}

		/// <summary>
		/// Kept by the engine for this category.
		/// </summary>
		public void SetVolume(float volume)
		{
			Engine.SetCategoryVolume(name, volume);
		}
	}

	/// <summary>
	/// A wave bank (.xwb).
	/// </summary>
	public class WaveBank : IDisposable
	{
		public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
		{
			if (audioEngine == null)
				throw new ArgumentNullException("audioEngine");
			XactFile.Require(nonStreamingWaveBankFilename);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A sound bank (.xsb); every cue name gives a new prepared cue.
	/// </summary>
	public class SoundBank : IDisposable
	{
		public SoundBank(AudioEngine audioEngine, string filename)
		{
			if (audioEngine == null)
				throw new ArgumentNullException("audioEngine");
			XactFile.Require(filename);
		}

		public Cue GetCue(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return new Cue();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// One cue. It starts prepared; Play makes it playing; Pause and Resume toggle paused (a paused
	/// cue is still playing, as XACT reports it); Stop ends it; Dispose stops and disposes it.
	/// Calls on a disposed cue throw ObjectDisposedException.
	/// </summary>
	public sealed class Cue : IDisposable
	{
		private bool playing = false;
		private bool paused = false;
		private bool stopped = false;

		internal Cue()
		{
		}

		public bool IsPrepared { get { return !playing && !stopped; } }
		public bool IsPlaying { get { return playing; } }
		public bool IsPaused { get { return paused; } }
		public bool IsStopped { get { return stopped; } }
		public bool IsDisposed { get; private set; }

		private void CheckDisposed()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Cue");
		}

		public void Play()
		{
			CheckDisposed();
			playing = true;
			paused = false;
			stopped = false;
		}

		public void Pause()
		{
			CheckDisposed();
			if (playing)
				paused = true;
		}

		public void Resume()
		{
			CheckDisposed();
			paused = false;
		}

		public void Stop(AudioStopOptions options)
		{
			CheckDisposed();
			playing = false;
			paused = false;
			stopped = true;
		}

		/// <summary>
		/// Accepted: there is no sound for the variable to shape.
		/// </summary>
		public void SetVariable(string name, float value)
		{
			CheckDisposed();
		}

		/// <summary>
		/// Accepted: nothing is heard, so there is nothing to place.
		/// </summary>
		public void Apply3D(AudioListener listener, AudioEmitter emitter)
		{
			CheckDisposed();
			if (listener == null)
				throw new ArgumentNullException("listener");
			if (emitter == null)
				throw new ArgumentNullException("emitter");
		}

		public void Dispose()
		{
			if (IsDisposed)
				return;
			playing = false;
			paused = false;
			stopped = true;
			IsDisposed = true;
		}
	}

	/// <summary>
	/// Where a 3D sound comes from; a holder.
	/// </summary>
	public class AudioEmitter
	{
		public Vector3 Position { get; set; }
	}

	/// <summary>
	/// Where 3D sound is heard from; a holder.
	/// </summary>
	public class AudioListener
	{
		/// <summary>
		/// Facing -Z with +Y up, as XNA starts it.
		/// </summary>
		public AudioListener()
		{
			Forward = new Vector3(0f, 0f, -1f);
			Up = Vector3.Up;
		}

		public Vector3 Position { get; set; }
		public Vector3 Forward { get; set; }
		public Vector3 Up { get; set; }
	}
}
