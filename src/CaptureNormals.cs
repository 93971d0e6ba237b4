/*
 * After the attached camera renders, draws a full-screen quad textured with the camera's normals
 * texture. The material is built from inline shader source on first use and kept in mat.
 */
using UnityEngine;

public class CaptureNormals : MonoBehaviour {

    Material mat;
	
	void OnPostRender () {
        if (!mat)
        {
            mat = new Material("Shader \"Hidden/SetAlpha\" {SubShader {    Pass {        ZTest Always Cull Off ZWrite Off        SetTexture [_CameraNormalsTexture] { combine texture }    }    }}");
		}
			
		GL.PushMatrix();
		// LoadOrtho maps 0..1 across the viewport, so the quad from (0,0) to (1,1) fills the
		// screen. PushMatrix and PopMatrix restore the earlier matrices.
		GL.LoadOrtho();
		for (int i = 0; i < mat.passCount; ++i)    {
			mat.SetPass(i);
			GL.Begin( GL.QUADS );
			GL.TexCoord( new Vector3(0, 0, 0) );
			GL.Vertex3( 0, 0, 0.1f );
			GL.TexCoord( new Vector3(1, 0, 0) );
			GL.Vertex3( 1, 0, 0.1f );
			GL.TexCoord( new Vector3(1, 1, 0) );
			GL.Vertex3( 1, 1, 0.1f );
			GL.TexCoord( new Vector3(0, 1, 0) );
			GL.Vertex3( 0, 1, 0.1f );
			GL.End();
		}
		GL.PopMatrix();
	}
}
