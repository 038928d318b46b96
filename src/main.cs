/*
 * Loads a Live2D model from a moc asset, binds its textures, and on each render pass loops one
 * motion, applies eye blink and motion parameters, builds a projection from the model canvas and
 * the object transform, then draws.
 */
using UnityEngine;
using System.Collections.Generic;
using live2d;
using live2d.framework;
 
public class main : MonoBehaviour
{
	
	// Moc file
    public TextAsset mocFile;
    public byte[] modata;
    private Live2DModelUnity live2DModel;
	
	// Texture
    public List<Texture2D> textures = new List<Texture2D>();
	
	// Touch manager
    private L2DTargetPoint dragMgr = new L2DTargetPoint();
	
	// Eye blink
    private  L2DEyeBlink EyeBlink = new L2DEyeBlink();
	
	// Manager animation
    private  L2DMotionManager L2DMotionManager = new L2DMotionManager();
    private Live2DMotion motion = new Live2DMotion();
	
	// Animation manager
    private MotionQueueManager motionManager = new MotionQueueManager();

    void Start()
    {
        live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
        for (int i = 0; i < textures.Count; i++)
        {
            // Texture slot i takes list entry i, so the order of the textures list decides which
            // slot each texture fills.
            live2DModel.setTexture(i, textures[i]);
        }
    }

    void OnRenderObject()
    {
		// Restarting whenever the queue reports finished makes the motion loop.
		if (motionManager != null && motionManager.isFinished())
		{
			motionManager.startMotion(motion, false);
		}
		motionManager.updateParam(live2DModel);
					
		float width = live2DModel.getCanvasWidth();
		// Bottom is width and top is 0, so canvas y grows downward over a square region; with
		// width 1000, canvas point (0,0) maps to the top-left and (1000,1000) to the bottom-right.
		Matrix4x4 live2DCanvasPos = Matrix4x4.Ortho(0,
			width,
			width,
			0,
			-50.0f,
			50.0f);
		Matrix4x4 modelMtx = transform.localToWorldMatrix;

		// The canvas projection is applied to vertices first, then the object transform.
		Matrix4x4 mvpMtx = modelMtx * live2DCanvasPos;
		EyeBlink.updateParam(live2DModel);
		L2DMotionManager.updateParam(live2DModel);
		live2DModel.setMatrix(mvpMtx);
			
		live2DModel.update();
		live2DModel.draw();
			
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) // mouse down
        {
        }
        else if (Input.GetMouseButton(0)) // mouse drag
        {
        }
        else if (Input.GetMouseButtonUp(0)) // mouse up
        {
        }
    }    
}
