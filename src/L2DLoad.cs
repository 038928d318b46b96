/*
 * Starts Live2D, then loads a model from the moc asset and binds one texture at Start. Each render
 * pass combines the object's transform with a fixed 900-unit orthographic projection, then updates
 * and draws the model.
 */
using UnityEngine;

using live2d;
using live2d.framework;

public class L2DLoad : MonoBehaviour
{
	public TextAsset mocFile;
	public Texture2D texture;

	private Live2DModelUnity live2DModel;

	public void Start()
	{
		Live2D.init();

		live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
		live2DModel.setTexture(0,texture);
	}

	void Update()
	{
	}

	void OnRenderObject()
	{
		Matrix4x4 projMtx = Matrix4x4.Ortho(0f, 900f, 900f, 0f, -0.5f, 0.5f);
		
		Matrix4x4 m = transform.localToWorldMatrix;

		Matrix4x4 mvpMtx = m * projMtx;
		
		live2DModel.setMatrix(mvpMtx);

		live2DModel.update();
		live2DModel.draw();
	}

}
