/*
 * Sets a render target and draws a material's first pass over a single quad with immediate-mode GL
 * calls.
 */
using UnityEngine;

public class FullScreenRenderer
{
	public FullScreenRenderer() {}

	/// <summary>
	/// Points both Graphics and RenderTexture.active at the same texture.
	/// </summary>
	public static void  setRT( RenderTexture rt ) {
		Graphics.SetRenderTarget( rt );
		RenderTexture.active = rt;
	}

	public static void render( Material material ) {
		float width = 0;
		float height = 0;
		float right = 1;
		float top = 0;

		// The quad spans -1 to 1 on x and y under an orthographic matrix, with texture coordinates
		// from 0 to 1; PushMatrix and PopMatrix restore the caller's matrices.
		GL.PushMatrix();
		GL.LoadOrtho();

		material.SetPass( 0 );

		GL.Begin( GL.QUADS );

		GL.TexCoord2( 0.0F, top);
		GL.Vertex3( -1 - width, -1 + height, 0.0F);
		GL.TexCoord2( 0.0F, right);
		GL.Vertex3( -1 - width, 1 + height, 0.0F);
		GL.TexCoord2( 1.0F, right);
		GL.Vertex3(  1 - width, 1 + height, 0.0F);
		GL.TexCoord2( 1.0F, top);
		GL.Vertex3(  1 - width, -1 + height, 0.0F);

		GL.End();

		GL.PopMatrix();

	}

}
