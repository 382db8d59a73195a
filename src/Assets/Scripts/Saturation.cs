/*
 * Image effect that runs the camera output through the "Saturation" shader, passing intensity as
 * _bwBlend. At zero it copies the frame unchanged.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class Saturation : MonoBehaviour
{
	public float intensity;
	Material material;
	private RenderTexture intermediateRT;
 
    void Awake(){
    	material = new Material(Shader.Find("Saturation"));
		// The texture is sized to the screen at Awake and is not resized later.
		intermediateRT = new RenderTexture (Screen.width, Screen.height, 0);
    }

    void OnDestroy(){
		DestroyImmediate(material);
		DestroyImmediate(intermediateRT);
    }

	void OnRenderImage (RenderTexture source, RenderTexture destination){
		if(intensity == 0){
			Graphics.Blit(source, destination);
			return;
		}
 
		material.SetFloat("_bwBlend", intensity);
		Graphics.Blit (source, intermediateRT, material);

		Graphics.Blit (intermediateRT, destination);
		// Its contents are not needed after the copy, so they are discarded each frame.
		intermediateRT.DiscardContents ();
	}
}
