/*
 * Draws a sky dome model with a cloud shader. Load must run first: it pulls the dome model, effect
 * and 3D noise texture from UISystem.Content and sets the effect's fixed colours, light direction
 * and technique. Draw then sets the time and matrix parameters and draws each mesh part by hand
 * through UISystem.Device inside one effect pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using UILibrary;

namespace UILibrary
{
    public class UISkyDome
    {
        internal Model Dome = null;
        internal Effect SkyEffect = null;
        internal Texture3D SkyNoise = null;
        private Matrix ObjectMatrix = Matrix.Identity;
        private float ScaleX = 250;
        private float ScaleY = 250;
        private float ScaleZ = 250;
        private float aspectRatio = (float)8 / (float)9;
        Vector3 cp = Vector3.Zero;
        /// <summary>
        /// Fixed 90-degree projection with an 8:9 aspect and a far plane of 75000; Draw uses this
        /// matrix rather than its Projection argument.
        /// </summary>
        Matrix Perspective = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(90),
                            (float)8 / (float)9,
                            1.0f,
                            75000.0f);
        /// <summary>
        /// Scales the dome by 200 on each axis before it is moved into place.
        /// </summary>
        Matrix PreCompute = Matrix.CreateScale(200.0f, 200.0f, 200.0f);
        Vector4 Camera = new Vector4(Vector3.Zero, 1);

        public UISkyDome()
        {

        }

        public void Load()
        {

            Dome = UISystem.Content.Load<Model>("Models\\SkyDome");
            SkyEffect = UISystem.Content.Load<Effect>("Models\\BlueSky_1");
            SkyNoise = UISystem.Content.Load<Texture3D>("Models\\NoiseVolume");
            SkyEffect.Parameters["Noise_Tex"].SetValue(SkyNoise);
            SkyEffect.Parameters["cloudColor"].SetValue(new Color(255, 255, 255).ToVector4());
            SkyEffect.Parameters["skyColor"].SetValue(new Vector4(0.1479f, 0.53122497f, 0.9f, 1f));
            SkyEffect.Parameters["skyColor2"].SetValue(new Vector4(0.0532f, 0.0865f, 0.4962f, 1f));
            // The direction is normalized and given w = 0, so it carries no translation.
            SkyEffect.Parameters["lightDir"].SetValue(new Vector4(Vector3.Normalize(new Vector3(0.92056f, 0.28344f, 0.26876f)), 0));
            SkyEffect.CurrentTechnique = SkyEffect.Techniques["BlueSky_1"];
        }

        public void Draw(ref GameTime gt, ref Matrix Projection, ref Matrix View, ref Vector3 CameraPosition)
        {
            // All three components are overwritten, so the dome sits at the fixed point (8000,
            // -8000, -20) whatever the camera position.
            cp = CameraPosition;
            cp.X = 8000;
            cp.Y = -8000;
            cp.Z = -20;
            // Scale first, then translate, in XNA's row-vector order; the result is combined with
            // View and Perspective below.
            ObjectMatrix = PreCompute * Matrix.CreateTranslation(cp);

            
            // Real elapsed time in minutes drives the shader's animation.
            SkyEffect.Parameters["time_0_X"].SetValue((float)gt.TotalRealTime.TotalMinutes);
            SkyEffect.Parameters["view_proj_matrix"].SetValue(ObjectMatrix * View * Perspective);
            // Begin with SaveState so the effect's render state changes are restored when End is
            // called.
            SkyEffect.Begin(SaveStateMode.SaveState);
            SkyEffect.CurrentTechnique.Passes[0].Begin();

            for (int k = 0; k < Dome.Meshes.Count; k++)
                for (int m = 0; m < Dome.Meshes[k].MeshParts.Count; m++)
                    if (Dome.Meshes[k].MeshParts[m].PrimitiveCount > 0)
                    {
                        UISystem.Device.VertexDeclaration = Dome.Meshes[k].MeshParts[m].VertexDeclaration;
                        UISystem.Device.Vertices[0].SetSource(Dome.Meshes[k].VertexBuffer, Dome.Meshes[k].MeshParts[m].StreamOffset,
                            Dome.Meshes[k].MeshParts[m].VertexStride);
                        UISystem.Device.Indices = Dome.Meshes[k].IndexBuffer;
                        UISystem.Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, Dome.Meshes[k].MeshParts[m].BaseVertex, 0,
                            Dome.Meshes[k].MeshParts[m].NumVertices,
                            Dome.Meshes[k].MeshParts[m].StartIndex,
                            Dome.Meshes[k].MeshParts[m].PrimitiveCount);
                    }
            SkyEffect.CurrentTechnique.Passes[0].End();
            SkyEffect.End();

        }
    }
}
