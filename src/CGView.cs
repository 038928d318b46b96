/*
 * Shows one still image in a UI texture that the user zooms with the mouse wheel and pans by
 * pointing toward a screen edge. Update polls the pointer each frame: a raycast finds the object
 * under it, clicks go to OnMouseDown, and while the image is shown OnMouseMove rescales it and,
 * unless the floating button is open, CGScrView shifts and clamps it. CGDraw_Play builds a file
 * name from MSScript's CGModeFileList and CGDraw loads and shows it, while CGDraw_TypeSelect
 * cycles the variant column and redraws. Start must run first because it looks up the objects and
 * creates the texture.
 */
using UnityEngine;
using System;

public class CGView : MonoBehaviour {

	private GameObject DCamera;
	private GameObject Panel_CGView;
	public GameObject CGViewTexture;
	public GameObject ViewButton;
	
	UITexture CGView_UITexture;
	
	private Texture2D CGTexture;
	private Vector3 CGWindowP;
	private Vector3 tmpCGWindowP;
	private Vector3 CgScale;
	private Vector3 MousePMoveCG;
	private Vector3 MousePositon;
	public Vector3 bkViewCGScale;
	public int ZoomSize;
	public bool ViewButtonFlg;
	private bool CGScrollStop;
	
	private GameObject ClickObj;

	public float mouseWheelScroll;
	
	MSScript _MSScript;
	int count;
	char CgType;
	int CgTypecount;
	string ViewCGFileName;
	
	
	void Start () {
		
		count = 0;
		CgType = 'a';
		CgTypecount = 0;
		ZoomSize = 100;
		ViewButtonFlg = false;
		CGScrollStop = false;
		
		GameObject ROOT_UI_2D = GameObject.Find("UI Root (2D)");
		_MSScript = ROOT_UI_2D.GetComponent<MSScript>();
		
		DCamera = GameObject.FindWithTag("2D_Camera");
		Panel_CGView = _MSScript.FindGameObjectList["Panel_CGView"];
		ViewButton = _MSScript.FindGameObjectList["View_Button"];
		CGViewTexture = _MSScript.FindGameObjectList["CGViewTexture"];
		
		CGTexture = new Texture2D(0,0);
		CGTexture.filterMode = FilterMode.Bilinear;
		CGView_UITexture = CGViewTexture.GetComponent<UITexture>();
		
		CgScale.Set(0f,0f,0f);
		// Base size used for zoom until the first image is loaded; CGDraw then sets it to the
		// image's pixel width and height.
		bkViewCGScale.Set(1024f,512f,0f);
	}

	void Update () {
		// Recomputed every frame so OnMouseDown can tell whether the left click landed on the
		// image.
		ClickObj = HitObjectChk();
		
		mouseWheelScroll = Input.GetAxis ("Mouse ScrollWheel");
		
		if (Input.GetMouseButtonDown(0)==true)
			OnMouseDown(0);
		if (Input.GetMouseButtonDown(1)==true && CGViewTexture.activeSelf==true)
			OnMouseDown(1);
		if (Input.GetMouseButtonDown(2)==true)
			OnMouseDown(2);
		
		if (CGViewTexture.activeSelf==true)
			OnMouseMove(mouseWheelScroll);
		
	}

	public void OnMouseMove(float mstate){

		// Each wheel step changes zoom by 10 percent of the base size, with a floor of 10 and no
		// ceiling: at ZoomSize 100 with a 1024 by 512 base, one step down gives 90 and a scale of
		// 921.6 by 460.8, and a step down from 10 reaches 0 and is reset to 10.
		if(mstate!=0){
			// 下:-0.1 上:0.1
			
			if (mstate<0)
			{
				ZoomSize-=10;
				if (ZoomSize<=0)
			    	ZoomSize = 10;
			}
			else if (mstate>0)
			{
				ZoomSize+=10;
					
			}
			
			CgScale.x = (ZoomSize/100f)*bkViewCGScale.x;
			CgScale.y = (ZoomSize/100f)*bkViewCGScale.y;
			CgScale.z = 1f;

			CGViewTexture.transform.localScale = CgScale;
		}
		
		// Pointer offset from screen centre, scaled so each axis runs from about -1 at the left or
		// bottom edge to 1 at the right or top edge; z keeps the texture's current depth.
		MousePMoveCG.Set((Input.mousePosition.x-Screen.width/2)/(Screen.width/2),
		                 (Input.mousePosition.y-Screen.height/2)/(Screen.height/2),
		                 CGViewTexture.transform.localPosition.z);
		
		if (ViewButtonFlg==false && CGScrollStop==false)
			CGScrView(MousePMoveCG);
			
	}

	/// <summary>
	/// Moves the image opposite to the pointer offset, up to 30 units per frame, treating local x
	/// from 0 to Screen.width and y from 0 to Screen.height as the visible area. An image no larger
	/// than the screen on an axis is pinned at an edge when it would cross one; a larger image
	/// moves freely until its far edge would come inside the screen, and then that edge is pinned.
	/// A pinned axis gets no movement this frame, because its entry in CGWindowP is zeroed before
	/// the final add.
	/// </summary>
	void CGScrView(Vector3 delta){
		delta.x *= -30;
		delta.y *= -30;
		
		CGWindowP.Set(delta.x,
		              delta.y,
		              0f);
	
		//Left --> Right
		if ((CGViewTexture.transform.localPosition.x-CGViewTexture.transform.localScale.x/2f+delta.x) <= 0){
			if(CGViewTexture.transform.localScale.x <= Screen.width){
				tmpCGWindowP.Set(CGViewTexture.transform.localScale.x/2f,
				                 CGViewTexture.transform.localPosition.y,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.x = 0;
			}else if ((CGViewTexture.transform.localPosition.x+CGViewTexture.transform.localScale.x/2f+delta.x) <= Screen.width){
				tmpCGWindowP.Set(Screen.width-CGViewTexture.transform.localScale.x/2f,
				                 CGViewTexture.transform.localPosition.y,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.x = 0;
			}
		}else if((CGViewTexture.transform.localPosition.x+CGViewTexture.transform.localScale.x/2f+delta.x) >= Screen.width){
			if(CGViewTexture.transform.localScale.x <= Screen.width){
				tmpCGWindowP.Set(Screen.width-CGViewTexture.transform.localScale.x/2f,
				                 CGViewTexture.transform.localPosition.y,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.x = 0;
			}else if ((CGViewTexture.transform.localPosition.x-CGViewTexture.transform.localScale.x/2f+delta.x) >= 0){
				tmpCGWindowP.Set(CGViewTexture.transform.localScale.x/2f,
				                 CGViewTexture.transform.localPosition.y,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.x = 0;
			}
		}
		
		//Top --> Bottom
		if ((CGViewTexture.transform.localPosition.y+CGViewTexture.transform.localScale.y/2f+delta.y) >= Screen.height){
			if(CGViewTexture.transform.localScale.y <= Screen.height){
				tmpCGWindowP.Set(CGViewTexture.transform.localPosition.x,
				                 Screen.height-CGViewTexture.transform.localScale.y/2f,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.y = 0;
			}else if ((CGViewTexture.transform.localPosition.y-CGViewTexture.transform.localScale.y/2f+delta.y) >= 0){
				tmpCGWindowP.Set(CGViewTexture.transform.localPosition.x,
				                 CGViewTexture.transform.localScale.y/2f,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.y = 0;
			}
		}else if ((CGViewTexture.transform.localPosition.y-CGViewTexture.transform.localScale.y/2f+delta.y) <= 0){
			if(CGViewTexture.transform.localScale.y <= Screen.height){
				tmpCGWindowP.Set(CGViewTexture.transform.localPosition.x,
				                 CGViewTexture.transform.localScale.y/2f,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.y = 0;
			}else if ((CGViewTexture.transform.localPosition.y+CGViewTexture.transform.localScale.y/2f+delta.y) <= Screen.height){
				tmpCGWindowP.Set(CGViewTexture.transform.localPosition.x,
				                 Screen.height-CGViewTexture.transform.localScale.y/2f,
				                 CGViewTexture.transform.localPosition.z);
				CGViewTexture.transform.localPosition = tmpCGWindowP;
				CGWindowP.y = 0;
			}
		}
		
		CGViewTexture.transform.localPosition += CGWindowP;
	
	}
	

	/// <summary>
	/// Casts a ray from the pointer through the second camera in Camera.allCameras and returns the
	/// first collider's object, or null when nothing is hit.
	/// </summary>
	public GameObject HitObjectChk ()
	{
		RaycastHit hit;
		
		Ray ray = Camera.allCameras[1].ScreenPointToRay(Input.mousePosition);
		
		if (Physics.Raycast(ray, out hit)){
			
			return hit.collider.gameObject;
		}
		else
			return null;
	}
	
	
	/// <summary>
	/// state is the mouse button, 0 left, 1 right and 2 middle. A left click on the image hides it,
	/// a right click toggles the floating button at the pointer, and a middle click closes the
	/// button only when it is open.
	/// </summary>
	private void OnMouseDown (int state)
	{

		if (state==0 && ClickObj == CGViewTexture)
		{
			CGViewTexture.SetActive(false);
		}else if (state==1)
		{
			ViewButtonFlg = !ViewButtonFlg;

			if (ViewButtonFlg==true){
				ViewButton.transform.localPosition = Input.mousePosition;
				ViewButton.SetActive(true);
			}else{
				ViewButton.transform.localPosition = Input.mousePosition;
				ViewButton.SetActive(false);
			}
		}else if (state==2 && ViewButtonFlg==true)
		{
				ViewButton.transform.localPosition = Input.mousePosition;
				ViewButton.SetActive(false);
				ViewButtonFlg = false;
		}
	}

	/// <summary>
	/// Gives the texture the bytes from MSScript.LoadGrfFromFile, makes the base size the image's
	/// pixel size so ZoomSize 100 shows one unit per pixel, keeps the current zoom level and shows
	/// the image.
	/// </summary>
	public void CGDraw(string filename){
		
		GameObject ROOT_UI_2D = GameObject.Find("UI Root (2D)");
		MSScript _MSScript = ROOT_UI_2D.GetComponent<MSScript>();

		CGTexture.LoadImage(_MSScript.LoadGrfFromFile(filename));
		bkViewCGScale.Set(CGTexture.width,CGTexture.height,1f);
		
		CgScale.x = (ZoomSize/100f)*bkViewCGScale.x;
		CgScale.y = (ZoomSize/100f)*bkViewCGScale.y;
		CgScale.z = 1f;
		CGViewTexture.transform.localScale = CgScale;

		CGView_UITexture.mainTexture = CGTexture;
		
		CGViewTexture.SetActive(true);
	}

	/// <summary>
	/// With type true, step is an absolute row of CGModeFileList; otherwise it is added to the
	/// current row and wrapped within rows 1 to Count-1, since row 0 supplies the path prefix in
	/// its first column. With 5 rows, row 4 plus 1 wraps to 1 and row 1 minus 1 wraps to 4.
	/// </summary>
	public void CGDraw_Play(int step, bool type){

		if(type==true){
			count = step;
			ViewCGFileName =  _MSScript.CGModeFileList[0][0] + _MSScript.CGModeFileList[count][CgTypecount];
		}else{
			count += step;
			if(count >= _MSScript.CGModeFileList.Count){
				count = 1;
			}else if(count < 1){
				count = _MSScript.CGModeFileList.Count - 1;
			}
			ViewCGFileName =  _MSScript.CGModeFileList[0][0] + _MSScript.CGModeFileList[count][CgTypecount];
		}
		
		CGDraw (ViewCGFileName);
	}

	public void CGDraw_TypeSelect(GameObject sender){
		
		UIImageButton ImageSender = sender.GetComponent<UIImageButton>();
		
		// Advances the variant through a, b, c, d and back to a; Start sets 'a', so the first
		// press selects 'b'.
		CgType++;
		if(CgType=='e'){
			CgType = 'a';
		}
		
		switch (CgType){
		case 'a':
			CgTypecount = 0;
			ImageSender.normalSprite = "cgv_typea_n";
			ImageSender.hoverSprite = "cgv_typea_h";
			ImageSender.pressedSprite = "cgv_typea_h";
			ImageSender.disabledSprite = "cgv_typea_n";
			break;
		case 'b':
			CgTypecount = 1;
			ImageSender.normalSprite = "cgv_typeb_n";
			ImageSender.hoverSprite = "cgv_typeb_h";
			ImageSender.pressedSprite = "cgv_typeb_h";
			ImageSender.disabledSprite = "cgv_typeb_n";
			break;
		case 'c':
			CgTypecount = 2;
			ImageSender.normalSprite = "cgv_typec_n";
			ImageSender.hoverSprite = "cgv_typec_h";
			ImageSender.pressedSprite = "cgv_typec_h";
			ImageSender.disabledSprite = "cgv_typec_n";
			break;
		case 'd':
			CgTypecount = 3;
			ImageSender.normalSprite = "cgv_typed_n";
			ImageSender.hoverSprite = "cgv_typed_h";
			ImageSender.pressedSprite = "cgv_typed_h";
			ImageSender.disabledSprite = "cgv_typed_n";
			break;
		}

		// Switching isEnabled off and on makes the button redraw with the sprite names just
		// assigned.
		ImageSender.isEnabled = false; 
		ImageSender.isEnabled = true; 
		// A step of 0 redraws the current row using the new variant column.
		CGDraw_Play (0,false);
	}
	
}
