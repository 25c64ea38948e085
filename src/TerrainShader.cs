/*
 * Holds the Effect used for terrain and caches a handle for each shader parameter it knows by
 * name, so callers write values straight to those handles. Building it with an effect calls
 * Reload, which runs the empty ResetParameters and then the virtual GetParameters to fill the
 * fields and the Lights table. Per-light setters index that table by light number and member
 * column. Clearing the effect through Dispose or SetEffectInvalid makes Valid false, but the
 * cached handles stay until Reload runs again.
 */
using System;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
	#region TerrainShader
	/// <summary>
	/// The class has no access modifier, so it is internal to this assembly. Without an effect,
	/// only Effect, Valid and the clearing methods can be used; the technique members and light
	/// setters throw.
	/// </summary>
	class TerrainShader
	{
	#region public
		// MODEL //////////////////////////////////////////////////////////////
		public EffectParameter world;
		public EffectParameter view;
		public EffectParameter projection;
		
		public EffectParameter cameraPosition;
		
		public EffectParameter ambientLightColor;
		public EffectParameter EmmisiveLightColor;
		public EffectParameter numLights;
		
		// these are here if they're needed by a technique:
		public EffectParameter diffuseTexture;
		public EffectParameter OtherTexture;
		
		public EffectParameter materialColor;
		public EffectParameter specularPower;
		public EffectParameter specularIntensity;
		public EffectParameter specularTexEnabled;
		
		public EffectParameter fogNear;					// fog beginning
		public EffectParameter fogFar;					// fog end
		public EffectParameter fogAltitudeScale;
		public EffectParameter fogThinning;
		public EffectParameter fogColor;
		public EffectParameter FogEnable;

		public EffectParameter shadowMap;
		public EffectParameter shadowTexTransform;		// matrix for texture coords

		public EffectParameter ShadowMapLightPosition;
		public EffectParameter worldViewProjLight;		// world * view * projection for light

		public EffectParameter WorldViewProj;			// world * View * projection

		public EffectParameter GrassFadeStart;			// where grass should start to fade out
		public EffectParameter GrassFadeStop;			// where it should be totally invisible

		public EffectParameter shadowMap2;

		public EffectParameter worldInverseTransposeMatrix;

		// public access
		public Effect Effect { get { return effect; } }
		// is this valid?
		public bool				Valid { get { return (effect != null); } }
		// Mark invalid !!! Getting around content reload)
		public void				SetEffectInvalid() { effect = null; }

		// how many techniques?
		public int NumberOfTechniques { get { return effect.Techniques.Count; } }

		// CurrentTechnique (index into list of techniques
		public int CurrentTechnique
		{
			// The technique at this index becomes active for later passes; an index outside 0 to
			// Techniques.Count - 1 throws.
			set { effect.CurrentTechnique = effect.Techniques[value]; }
		}

		// Finds the technique by name.
		public EffectTechnique GetTechnique(string techniqueName)
		{
			return effect.Techniques[techniqueName];
		}

		// MODEL ////////////////////////////////////
		private void SetValue(EffectParameter param, Matrix newMatrix)
		{
			param.SetValue(newMatrix);
		}
		private void SetValue(EffectParameter param, Vector3 newVector)
		{
			param.SetValue(newVector);
		}
		private void SetValue(EffectParameter param, Color newColor)
		{
			// The Color is converted to a Vector4 in the 0–1 range, so (0, 255, 51, 255) becomes
			// (0, 1, 0.2, 1).
			param.SetValue(newColor.ToVector4());
		}
		private void SetValue(EffectParameter param, float newValue)
		{
			param.SetValue(newValue);
		}
		private void SetValue(EffectParameter param, Texture2D newValue)
		{
			param.SetValue(newValue);
		}
		// 8 lights, 8 structure members each; filled in GetParameters
		internal EffectParameter[,] Lights = new EffectParameter[8, 8];

	#endregion

	#region protected
		/// <summary>
		/// This is protected so subclasses can assign it; they must then call Reload so the handles
		/// match.
		/// </summary>
		protected Effect				effect = null;			// XNA effect
	#endregion

	#region Initialization
		public TerrainShader(Effect e)
		{
			effect = e;
			// GetParameters is virtual, so a derived override runs during this call, before the
			// derived constructor body has set any fields.
			Reload();
		}
		// constructor
		public TerrainShader()
		{
		}
		// DESTRUCTION //////////////////////////////////////////////////////////////
		public void Dispose()
		{
			if (effect != null)
			{
				// A failure while disposing is ignored; the reference is dropped in every case.
				try
				{
					effect.Dispose();
				}
				catch (System.Exception)
				{
					// IGNORE: Already disposed the effect
				}
			}
			effect = null;
		}
		// Resets and Gets the effects
		// (Call this after loading the effect)
		public void Reload()
		{
			ResetParameters();
			// This must be called after effect is loaded or replaced, since every handle is read
			// from the effect current at that moment.
			GetParameters();
		}
		// resets the effect parameters
		protected void ResetParameters()
		{
		}
		protected virtual void GetParameters()
		{
			// A null effect leaves every field unchanged.
			if (effect == null)
				return;

			// The exact names here must match the parameters declared in the terrain effect.
			world				= effect.Parameters["World"];
			view				= effect.Parameters["view"];
			projection			= effect.Parameters["projection"];
			cameraPosition		= effect.Parameters["cameraPosition"];
			ambientLightColor	= effect.Parameters["ambientLightColor"];
			EmmisiveLightColor	= effect.Parameters["EmmisiveLightColor"];
			numLights			= effect.Parameters["numLights"];
			diffuseTexture		= effect.Parameters["diffuseTexture"];
			OtherTexture		= effect.Parameters["OtherTexture"];
			materialColor		= effect.Parameters["materialColor"];

			specularPower		= effect.Parameters["specularPower"];
			specularIntensity	= effect.Parameters["specularIntensity"];
			specularTexEnabled	= effect.Parameters["specularTexEnabled"];
			
			fogAltitudeScale	= effect.Parameters["fogAltitudeScale"];
			fogColor			= effect.Parameters["fogColor"];
			fogFar				= effect.Parameters["fogFar"];
			fogNear				= effect.Parameters["fogNear"];
			fogThinning			= effect.Parameters["fogThinning"];
			FogEnable			= effect.Parameters["FogEnable"];

			shadowMap			= effect.Parameters["shadowMap"];
			shadowTexTransform	= effect.Parameters["shadowTexTransform"];
			worldInverseTransposeMatrix = effect.Parameters["worldInverseTransposeMatrix"];

			ShadowMapLightPosition = effect.Parameters["ShadowMapLightPosition"];
			worldViewProjLight		= effect.Parameters["worldViewProjLight"];

			WorldViewProj		= effect.Parameters["WorldViewProj"];

			GrassFadeStart		= effect.Parameters["GrassFadeStart"];
			GrassFadeStop		= effect.Parameters["GrassFadeStop"];

			shadowMap2			= effect.Parameters["shadowMap2"];

			// The loop needs an array parameter named lights with eight or more elements, each
			// having color, position, falloff, range, IsDirectional, direction, theta and phi. For
			// example, Lights[2, 0] is the color of the third light.
			for (int i = 0; i < 8; i++)
			{
				Lights[i, 0] = effect.Parameters["lights"].Elements[i].StructureMembers["color"];
				Lights[i, 1] = effect.Parameters["lights"].Elements[i].StructureMembers["position"];
				Lights[i, 2] = effect.Parameters["lights"].Elements[i].StructureMembers["falloff"];
				Lights[i, 3] = effect.Parameters["lights"].Elements[i].StructureMembers["range"];
				Lights[i, 4] = effect.Parameters["lights"].Elements[i].StructureMembers["IsDirectional"];
				Lights[i, 5] = effect.Parameters["lights"].Elements[i].StructureMembers["direction"];
				Lights[i, 6] = effect.Parameters["lights"].Elements[i].StructureMembers["theta"];
				Lights[i, 7] = effect.Parameters["lights"].Elements[i].StructureMembers["phi"];
			}
		}
	#endregion

		// SETTERS //////////////////////////////////////////////////////////
		public void SetLightColor(int Which, Color c)
		{
			// Which must be 0 to 7 and selects the light; column 0 is color.
			Lights[Which, 0].SetValue(c.ToVector4());
		}
		public void SetLightColor(int Which, Vector4 c)
		{
			Lights[Which, 0].SetValue(c);
		}
		public void SetLightColor(int Which, ref Vector4 c)
		{
			Lights[Which, 0].SetValue(c);
		}
		public void SetLightPosition(int Which, Vector4 Position)
		{
			Lights[Which, 1].SetValue(Position);
		}
		public void SetLightPosition(int Which, ref Vector4 Position)
		{
			Lights[Which, 1].SetValue(Position);
		}
		public void SetLightDirection(int Which, ref Vector3 Direction)
		{
			// A 0 is appended as w, so the Vector3 (1, 0, 0) is sent as (1, 0, 0, 0).
			Lights[Which, 5].SetValue(new Vector4(Direction, 0.0f));
		}
		public void SetLightTheta(int Which, float Theta)
		{
			Lights[Which, 6].SetValue(Theta);
		}
		public void SetLightPhi(int Which, float Phi)
		{
			Lights[Which, 7].SetValue(Phi);
		}
		public void SetLightFallOff(int Which, float FallOff)
		{
			Lights[Which, 2].SetValue(FallOff);
		}
		public void SetLightRange(int Which, float Range)
		{
			Lights[Which, 3].SetValue(Range);
		}
		public void SetLightIsDirectional(int Which, float Enable)
		{
			// Enable is written as a float into the IsDirectional member of the chosen light.
			Lights[Which, 4].SetValue(Enable);
		}
	}
	#endregion
}
