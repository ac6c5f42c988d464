/*
 * Sizes a touch-code entry screen from the display's resolution and DPI, then turns taps on an 8
 * by 6 grid into a short letter code. Start scales the camera, background and touch area, builds
 * the pointer markers, the card area and the loader image, and passes card position and scale to
 * the Summon object. FixedUpdate slides the loader down; once it stops, inputFlag opens input.
 * Update then maps each new second-finger tap to a grid cell, looks its letter up in touchindex,
 * and checks the code after four taps. The result, or a timeout, is handled in FixedUpdate through
 * the limitsecound countdown.
 */
using UnityEngine;
using System.Collections;


public class WorldController: MonoBehaviour {
    public bool debug=false;
    public GUISkin DebugSkin=null;
    public GUIStyle DebugStyle=null;
    public Texture DebugBgImage=null;
    /// <summary>
    /// Last accepted tap position in screen pixels; -1000 only marks that no tap has been taken
    /// yet.
    /// </summary>
    public int workx=-1000;
    public int worky=-1000;
    /// <summary>
    /// Physical sizes in millimetres. They become pixels as mm / inch_mm * dpi, so 38.5 mm at 320
    /// dpi gives int(485.04) = 485 pixels.
    /// </summary>
    public float inch_mm=25.4F;
    public float real_card_width_mm=54.0F;
    public float real_card_height_mm=84.5F;
    public float real_touch_width_mm=38.5F;
    public float real_touch_height_mm=29.0F;
    public float real_cc_height_mm=14.5F;
    public float adjustment_card=0;
    /// <summary>
    /// Reference layout of 480 by 800 that the camera scale is measured against.
    /// </summary>
    public int base_width=480;
    public int base_height=800;
    public float screen_width=0.0F;
    public float screen_height=0.0F;

    //まず、以下の数値を変更しないで、ディスプレイの実際の解像度になるためのadjustmentを定義します
    public float screen_dpi=0.0F;
    public GameObject MainCamera=null;
    public float adjustment=0.0F;
    public float adjustmentx=0.0F;
    public float adjustmenty=0.0F;
    public GameObject World=null;
    public int world_x=0;
    public int world_y=0;

    public GameObject BackGround=null;
    public float bg_scale_x=0.0F;
    public float bg_scale_y=0.0F;
    public float bg_scale_z=0.0F;
    public GameObject Object_rate10=null;
    public GameObject TouchArea=null;
    public float ta_scale_x=0.0F;
    public float ta_scale_y=0.0F;
    public float ta_scale_z=0.0F;
    public float ta_ld_x=0.0F;
    public float ta_ld_y=0.0F;
    public float ta_ru_x=0.0F;
    public float ta_ru_y=0.0F;

    public GameObject[] touchpointer=null;
    public GameObject[] checkpointer=null;
    public int touch_count=0;
    public int count=0;
    public GameObject CardArea=null;
    public int touchx=0;
    public int touchy=0;
    public bool mark_view=false;
    public float mark_scale_x=0.0F;
    public float mark_scale_y=0.0F;
    public GameObject digimonloader=null;
    public string loader_iamge="iphone";
    public Texture digimonloaderTexture=null;
    public int digimonloaderTexture_w=640;
    public int digimonloaderTexture_h=960;
    /// <summary>
    /// Distance in local units the loader slides down before input opens; worked out in Start from
    /// screen height.
    /// </summary>
    public int digimonloader_maxmove=0;
    public bool maxmovedFlag=false;
    public GameObject backimage=null;
    public bool inputFlag=false;
    public bool checkResult=false;
    public string saveindex=null;
    public string fixinput=null;
    /// <summary>
    /// Keys are "column_row" strings for the 8 by 6 touch grid and values are code letters; the
    /// table stays empty until Main fills it.
    /// </summary>
    public Hashtable touchindex=new Hashtable();
    public string[] stringlist=new string[]{
			"①\nカードをセットしよう",
			"②「ＤＦ」のボタンを押しながら、\nボタンを叩け",
			"をタッチ",
			"SUCCESS",
			"FAILED"
		};
    public string[] NGUI_String;
    /// <summary>
    /// Label settings for the four NGUI_String entries.
    /// </summary>
    public int[] NGUI_Label_FontSize=new int[]{32, 32, 60, 60};
    public int NGUI_labelobj_num;
    public GameObject[] NGUI_labelobj=null;

    public UILabel[] NGUI_Label=null;
    public float flashcard=0.0F;
    public float flashngui_2=0.0F;
    public float flashngui_3=0.0F;

    public GameObject touchnumber=null;
    public UITexture numberTexture=null;
    public int labelwidth1=240;
    public string tagName="Scan";
    public GameObject summon=null;
    public int countup=0;
    /// <summary>
    /// Seconds counted by timecount, one per 50 fixed steps.
    /// </summary>
    public int secound=0;

    /// <summary>
    /// Countdown in seconds; -1 means idle, and FixedUpdate acts once when it reaches 0.
    /// </summary>
    public int limitsecound=-1;

    /// <summary>
    /// Field initializers run before this body, so stringlist is already filled here. Entries 0, 1,
    /// 2 and 4 are taken, leaving out "SUCCESS", so NGUI_labelobj_num is 4.
    /// </summary>
    public WorldController() {
        this.NGUI_String=new string[]{stringlist[0], stringlist[1], stringlist[2], stringlist[4]};
        this.NGUI_labelobj_num=this.NGUI_String.Length;
    }

    public void Start () {
        Log.d("Controller.Start()");
        this.screen_width = (float) (Screen.width);
        this.screen_height = (float) (Screen.height);
        this.screen_dpi = Screen.dpi;
        //DPIを固定
        if (this.debug == true) {
            // Debug fixes the display at 720 by 1280 and 320 dpi so layouts can be checked in the
            // editor.
            this.screen_width = 720;
            this.screen_height = 1280;
            this.screen_dpi = 320;
            this.loader_iamge = "iphone";
        }
        //以下のバージョン間の調整は、カメラの大きさを変更させられます
        this.adjustmentx = (this.screen_width / this.base_width);
        this.adjustmenty = (this.screen_height / this.base_height);
        // The smaller of the two ratios is kept, so the camera grows only as far as the tighter
        // axis allows. At 720 by 1280, x is 1.5 and y is 1.6, so adjustment is 1.5.
        if (this.adjustmentx < this.adjustmenty) {
            this.adjustment = this.adjustmentx;
        }
        else 
		{
            this.adjustment = this.adjustmenty;
        }
				
				//↓以下は、orthographic Sizeサイズ変更後のインスタンスサイズが変更されます
				Log.d("adjustmentx = " + adjustmentx);
				Log.d("adjustmenty = " + adjustmenty);
				// base times ratio gives back the screen's own size as a float, e.g. 480 * 1.5 =
				// 720.
				this.screen_width = base_width * adjustmentx;
        this.screen_height = base_height * adjustmenty;

				this.MainCamera = GameObject.Find("MainCamera");
        // Scaling the orthographic size by the same factor keeps content at its reference size
        // relative to the screen.
        this.MainCamera.camera.orthographicSize = MainCamera.camera.orthographicSize * adjustment;
				
				this.World = GameObject.Find("World");
				//world_xは、orthographic Sizeを増減させたら、ワールドが整合しないので、自動で計算させる方法を取る

        this.world_x = ((int)(this.screen_width * 10 * this.adjustment));
        this.world_y = ((int)(this.screen_height * 10 * this.adjustment));
        this.BackGround = GameObject.Find("BackGround");
        this.bg_scale_x = this.screen_width;
        this.bg_scale_y = 0;
        this.bg_scale_z = this.screen_height;
        // The background fills the screen in pixels. Its texture tiles once per 100 units, and
        // alpha 0 hides it.
        this.BackGround.transform.localScale = new Vector3(bg_scale_x, bg_scale_y, bg_scale_z);
        this.BackGround.renderer.material.mainTextureScale =
						new Vector2((this.bg_scale_x / 100), (this.bg_scale_z / 100));
        Color bgColor = this.BackGround.renderer.material.color;
        bgColor.a = 0;
        this.BackGround.renderer.material.color = bgColor;
				
				this.TouchArea = GameObject.Find("TouchArea");
        this.ta_scale_x = ((int)(((real_touch_width_mm / inch_mm) * screen_dpi)));
        this.ta_scale_y = ((int)(((real_touch_height_mm / inch_mm) * screen_dpi)));
        this.ta_scale_z = 10;
        Log.d("ta_scale_x,ta_scale_y,ta_scale_z = " + ta_scale_x + "," + ta_scale_y + "," + ta_scale_z);

        // The area is cut into 8 columns and 6 rows of whole-pixel cells, then rounded down to a
        // multiple of the cell. At 320 dpi: 485 / 8 gives 60, 365 / 6 gives 60, so the area
        // becomes 480 by 360.
        this.mark_scale_x = ((int)((this.ta_scale_x / 8.0F)));
        this.mark_scale_y = ((int)((this.ta_scale_y / 6.0F)));
        this.ta_scale_x = (this.mark_scale_x * 8);
        this.ta_scale_y = (this.mark_scale_y * 6);
        this.TouchArea.transform.localScale = new Vector3(ta_scale_x, ta_scale_y, ta_scale_z);
        this.TouchArea.renderer.material.mainTextureScale = 
						new Vector2((this.ta_scale_x / 100), (this.ta_scale_y / 100));
        Color taColor = this.TouchArea.renderer.material.color;
        taColor.a = 0;
        this.TouchArea.renderer.material.color = taColor;
        // Centres the area on the screen, giving pixel bounds for hit tests. At 720 by 1280 the
        // lower left corner is (120, 460) and the upper right is (600, 820).
        this.ta_ld_x = ((this.bg_scale_x - this.ta_scale_x) / 2.0F);
        this.ta_ld_y = ((this.bg_scale_z - this.ta_scale_y) / 2.0F);
        this.ta_ru_x = this.ta_ld_x + this.ta_scale_x;
        this.ta_ru_y = this.ta_ld_y + this.ta_scale_y;
        Log.d("ta_ld_x,ta_lu_y = " + this.ta_ld_x + "," + this.ta_ld_y);
        Log.d("ta_ru_x,ta_rd_y = " + this.ta_ru_x + "," + this.ta_ru_y);
				
				this.Object_rate10 = GameObject.Find("Object_rate10");
        // Must come after mark_scale and Object_rate10 are set, because the pointers are parented
        // to Object_rate10 and sized by the cell scale.
        this.initPointer();
        // Card offset below centre: 14.5 mm at 320 dpi is int(182.68) = 182, so the card sits at y
        // = -1820.
        this.adjustment_card = ((int)(((this.real_cc_height_mm / this.inch_mm) * this.screen_dpi)));

				this.CardArea = (GameObject)Instantiate(Resources.Load("Prefabs/WorkMesh", typeof(GameObject))
                        , new Vector3(0, (-this.adjustment_card * 10), -2), Quaternion.identity);

        this.CardArea.name = "CardArea";
        this.CardArea.tag = tagName;
        this.CardArea.renderer.material.shader = Shader.Find("Transparent/Diffuse");
        Log.d("real_card_width_mm " + real_card_width_mm);
        Log.d("inch_mm " + inch_mm);
        Log.d("screen_dpi " + screen_dpi);
        Log.d("Screen.dpi " + Screen.dpi);
        this.CardArea.transform.Rotate(90, 180, 0);
        // Card scale uses Const.SCREEN_DPI rather than the measured screen_dpi. Alpha 0 keeps the
        // card invisible.
        this.CardArea.transform.localScale = new Vector3(((int)(((this.real_card_width_mm / this.inch_mm) * Const.SCREEN_DPI))), 1, ((int)(((this.real_card_height_mm / this.inch_mm) * Const.SCREEN_DPI))));
        Color cardColor = this.CardArea.renderer.material.color;
        cardColor.a = 0;
        this.CardArea.renderer.material.color = cardColor;
				
				this.digimonloaderTexture =(Texture)Instantiate(Resources.Load("Images/" + this.loader_iamge));
        // The loader is fully opaque and covers the whole screen at z = -10.
        this.digimonloader = (GameObject)Instantiate(Resources.Load("Prefabs/WorkMesh",typeof(GameObject)), new Vector3(-3,0,-10),Quaternion.identity);
        this.digimonloader.name = "digimonloader";
        this.digimonloader.tag = tagName;
        this.digimonloader.renderer.material.shader = Shader.Find("Transparent/Diffuse");
        this.digimonloader.renderer.material.mainTexture = digimonloaderTexture;
        Color loaderColor = this.digimonloader.renderer.material.color;
        loaderColor.a = 1f;
        this.digimonloader.renderer.material.color = loaderColor;
        this.digimonloader.transform.Rotate(90, 180, 0);
        this.digimonloader.transform.localScale = new Vector3(screen_width,1,screen_height);

        this.digimonloader_maxmove = 0;
        // Slide distance in local units, scaled by texture height over screen height. At 1280
        // high: 640 is not below 540 * 960 / 1280 = 405, so the second formula gives (232 + 640 -
        // 540) * 960 / 1280 * 10 = 2490.
        if(this.screen_height / 2 < (540 * this.digimonloaderTexture_h / this.screen_height))this.digimonloader_maxmove = (int)((232 - (540 - this.screen_height / 2))*this.digimonloaderTexture_h / this.screen_height*10);
        else this.digimonloader_maxmove = (int)((232 + this.screen_height / 2 - 540)*this.digimonloaderTexture_h / this.screen_height*10);

        this.summon = GameObject.Find("Summon");
        // Summon gets the card position and scale, then its UI is hidden until input opens.
        this.summon.SendMessage("SetCardTexturePos", this.CardArea.transform.position.y);
        Log.d(this.CardArea.transform.localScale*Const.REAL_SCALE_WIDTH);
        Log.d("Const.REAL_SCALE_WIDTH "+Const.REAL_SCALE_WIDTH);
        this.summon.SendMessage("SetCardTextureScale", this.CardArea.transform.localScale * Const.REAL_SCALE_WIDTH);
        this.summon.SendMessage("HydeSummonUI");
        // The card is parented only after its world position and scale have been sent, then
        // hidden.
        this.CardArea.transform.parent = Object_rate10.transform;
				this.CardArea.SetActive(false);
        this.DebugBgImage=(Texture)Instantiate(Resources.Load("Images/black72x72"));
    }
    public void Update () {
        int point_count = 0;
        Touch[] touchs=Input.touches;
        for (int i=0; i < touchs.Length; i++) {
            if ((touchs[i].phase != TouchPhase.Canceled) && (touchs[i].phase != TouchPhase.Ended)) {
                point_count = (point_count + 1);
            }
        }
        // Debug forces two touches so the mouse can stand in for the second finger.
        this.count = Input.touchCount;
        if (this.debug == true) {
            this.count=2;
        }
        // touchpointer[4] is not used for taps. It leaves the screen when nothing touches and goes
        // to the top-left corner while any finger is down.
        if (this.count == 0) {
            this.touchpointer[4].transform.position = new Vector3(-10000, touchpointer[4].transform.position.y, -50);
            this.touchpointer[4].transform.position = new Vector3(touchpointer[4].transform.position.x, -10000, -50);
        }
        else 
		{
						if(this.count>=1){
							this.touchpointer[4].transform.position = new Vector3((-screen_width/2*10), touchpointer[4].transform.position.y, -50);
							this.touchpointer[4].transform.position = new Vector3(touchpointer[4].transform.position.x, (screen_height/2*10), -50);
						}
						// A tap counts only while input is open and at least two fingers are down.
						// The first finger holds the card; the second finger's position is read.
						if((this.inputFlag)&&(this.count>=2)){
							this.mark_view = false;
							if(this.debug==true){
								Vector3 mp=Input.mousePosition;
								this.touchx = ((int)(mp.x));
								this.touchy = ((int)(mp.y));
								if(Input.GetMouseButtonDown(0)){
									this.mark_view=true;
								}
							}else{
								this.touchx = ((int)(Input.GetTouch(1).position.x));
								this.touchy = ((int)(Input.GetTouch(1).position.y));
								// mark_view is true only in the frame the second touch begins, so
								// holding a finger adds one letter, not one per frame.
								if(Input.GetTouch(1).phase==TouchPhase.Began){
									this.mark_view=true;
								}
							}
							// Hit test on the touch area with a one-pixel margin on each side, in
							// bottom-left-origin screen pixels.
							if((((this.mark_view==true) && ((this.touchx>(this.ta_ld_x+1)) && (this.touchx<(this.ta_ru_x-1)))) && ((this.touchy>(this.ta_ld_y+1)) && (this.touchy<(this.ta_ru_y-1))))){
								// Each accepted tap restarts a five-second timeout that clears
								// partial input.
								this.limitsecound=5;
								this.workx = this.touchx;
								this.worky = this.touchy;
								// Cell indices run 0 to 7 and 0 to 5. Example: tap (300, 500) with
								// corner (120, 460) and 60-pixel cells gives (3, 0), key "3_0",
								// letter "C".
								int index_x = ((int)(((this.workx - this.ta_ld_x) / this.mark_scale_x)));
								int index_y = ((int)(((this.worky - this.ta_ld_y) / this.mark_scale_y)));
								
								Log.d("(index_x,index_y) = ("+ index_x+ ","+ index_y+ ")");
								// A key missing from touchindex yields null, and concatenating
								// null adds nothing.
								this.saveindex=this.saveindex+((string)this.touchindex[((index_x+"_")+index_y)]);
								Log.d(this.saveindex);
								// The first three taps are each marked with a pointer. The fourth
								// adds its letter and goes to checking, so the checked code is
								// four letters long.
								if(this.touch_count==3){
									this.checkInputCode();
									this.touch_count=0;
								}else{
									// Moves the pointer to the cell centre relative to the area
									// centre, times 10. Cell (3, 0) gives x = (180 + 30 - 240) *
									// 10 = -300 and y = (0 + 30 - 180) * 10 = -1500.
									this.touchpointer[this.touch_count].transform.position=new Vector3((((index_x*this.mark_scale_x)+(this.mark_scale_x/2))-(this.ta_scale_x/2))*10,(this.touchpointer[this.touch_count].transform.position.y),(-50));
									this.touchpointer[this.touch_count].transform.position=new Vector3((this.touchpointer[this.touch_count].transform.position.x),(((index_y*this.mark_scale_y)+(this.mark_scale_y/2))-(this.ta_scale_y/2))*10,(-50));
									this.checkpointer[this.touch_count].transform.position=new Vector3((this.touchpointer[this.touch_count].transform.position.x),(this.checkpointer[this.touch_count].transform.position.y),(-50));
									// The check pointer shares the tap's column but sits at the
									// top edge of the screen.
									this.checkpointer[this.touch_count].transform.position=new Vector3((this.checkpointer[this.touch_count].transform.position.x),(((this.screen_height/2)*10)),(-50));
									this.touch_count=(this.touch_count+1);
									this.summon.SendMessage("OnTapSE");
								}
							}
						}
        }
        // Summon hears the number of the next tap every frame, from 1 to 4.
        this.changeTouchImage((this.touch_count + 1));
    }
    public void FixedUpdate () {
        if(this.inputFlag){
            // While input is open, Summon's UI is shown and the three flash angles advance on
            // every fixed step.
            if(this.summon!=null)
                this.summon.SendMessage("ShowSummonUI");
            this.flashcard=this.flashSin(this.flashcard);
            this.flashngui_2=this.flashSin(this.flashngui_2);
            this.flashngui_3=this.flashSin(this.flashngui_3);
        }
        if(this.maxmovedFlag==false){
            this.moveloader();
        }
        // 50 fixed steps make one call to timecount, which is one second at Unity's default 0.02 s
        // step.
        this.countup=(this.countup+1);
        if(this.countup>=50){
            this.countup=0;
            this.timecount();
        }
				// Fires once when the countdown hits 0, from a tap timeout or after a check.
				// Pointers and partial input are cleared. On success Summon is flagged; otherwise
				// the result label is hidden and input reopens.
				if(this.limitsecound==0){
					this.limitsecound=-1;
					this.hiddenPointer();
					if(this.checkResult){
						this.summon.SendMessage("OnSummonFlg");
					}else{
						this.summon.SendMessage("HydeResultLabel",true);
						this.inputFlag=true;
					}
				}
    }

    /// <summary>
    /// Debug only: a text box over the lower-left quarter of the screen lists layout and input
    /// state.
    /// </summary>
    public void OnGUI () {
        if(this.debug==true){
            this.DebugSkin = GUI.skin;
            this.DebugStyle = DebugSkin.GetStyle("box");
            this.DebugStyle.fontSize = 12;
            this.DebugStyle.border.top=1;
            this.DebugStyle.border.right=1;
            this.DebugStyle.border.bottom=1;
            this.DebugStyle.border.left=1;
            this.DebugStyle.normal.textColor=Color.gray;
            this.DebugStyle.normal.background = null;
            GUI.Box(new Rect(0,(this.screen_height/2),(this.screen_width/2),(this.screen_height/2))
					,"            count : "
					+ this.count
					+ "\n"
					+ "     screen_width : "
					+ this.screen_width
					+ "\n"
					+ "    screen_height : "
					+ this.screen_height
					+ "\n"
					+ "       ta_scale_x : "
					+ this.ta_scale_x
					+ "\n"
					+ "       ta_scale_y : "
					+ this.ta_scale_y
					+ "\n"
					+ "       screen_dpi : "
					+ this.screen_dpi
					+ "\n"
					+ "orthographic Size : "
					+ this.MainCamera.camera.orthographicSize
					+ "\n"
					+ "      adjustmentx : "
					+ this.adjustmentx
					+ "\n"
					+ "      adjustmenty : "
					+ this.adjustmenty
					+ "\n"
					+ "           touchx : "
					+ this.touchx
					+ "\n"
					+ "           touchy : "
					+ this.touchy
					+ "\n"
					+ "          ta_ld_x : "
					+ this.ta_ld_x
					+ "\n"
					+ "          ta_ld_y : "
					+ this.ta_ld_y
					+ "\n"
					+ "          ta_ru_x : "
					+ this.ta_ru_x
					+ "\n"
					+ "          ta_ru_y : "
					+ this.ta_ru_y
					+ "\n"
					+ "     mark_scale_x : "
					+ this.mark_scale_x
					+ "\n"
					+ "     mark_scale_y : "
					+ this.mark_scale_y
					+ "\n"
					+ "          secound : "
					+ this.secound
					+ "sec"
					+ "\n"
					+ "     limitsecound : "
					+ this.limitsecound
					+ "\n"
					+ "        saveindex : "
					+ this.saveindex
					+ "\n"
					+ "         fixinput : "
					+ this.fixinput
					+ "\n"
					+ "        inputFlag : "
					+ this.inputFlag
					+ "\n"
					+ "     maxmovedFlag : "
					+ this.maxmovedFlag
					+ "\n",DebugStyle);
        }
    }

		/// <summary>
		/// Builds five tap markers and five check markers from the same prefab. All are parented to
		/// Object_rate10 and then parked off-screen by hiddenPointer.
		/// </summary>
		public void initPointer () {
        this.touchpointer=new GameObject[]{null,null,null,null,null};
        this.checkpointer=new GameObject[]{null,null,null,null,null};
        for (int i=0; i < this.touchpointer.Length; i++) {
						this.touchpointer[i]=(GameObject)Instantiate(Resources.Load("Prefabs/touchpointer",typeof(GameObject)),this.transform.position,Quaternion.identity);
						this.touchpointer[i].name="touchpointer_"+i;
						this.touchpointer[i].transform.parent=Object_rate10.transform;
						this.checkpointer[i]=(GameObject)Instantiate(Resources.Load("Prefabs/touchpointer",typeof(GameObject)),this.transform.position,Quaternion.identity);
						this.checkpointer[i].name="checkpointer_"+i;
						this.checkpointer[i].transform.parent=Object_rate10.transform;
        }
        this.hiddenPointer();
    }
		
    /// <summary>
    /// Parks every marker at (-10000, -10000) and sizes it to one cell. Tap markers are set to 30%
    /// alpha and check markers to fully clear. Also resets the entered code and tap count, so it
    /// cancels any partial input.
    /// </summary>
    public void hiddenPointer () {
        for (int i=0; i < this.touchpointer.Length; i++) {
            this.touchpointer[i].transform.position=new Vector3((-10000),(-10000),(-50));
            this.touchpointer[i].transform.localScale=new Vector3(this.mark_scale_x,this.mark_scale_y,this.touchpointer[i].transform.localScale.z);
            Color touchColor=this.touchpointer[i].renderer.material.color;
            touchColor.a=0.3f;
            this.touchpointer[i].renderer.material.color=touchColor;
            this.checkpointer[i].transform.position=new Vector3((-10000),(-10000),(-50));
            this.checkpointer[i].transform.localScale=new Vector3(this.mark_scale_x,this.mark_scale_y,this.checkpointer[i].transform.localScale.z);
            Color checkColor=this.checkpointer[i].renderer.material.color;
            checkColor.a=0;
            this.checkpointer[i].renderer.material.color=checkColor;
        }
        this.saveindex=string.Empty;
        this.touch_count=0;
    }
    /// <summary>
    /// Moves 50 units down per fixed step. With a limit of 2490 it steps 0, -50, up to -2500, then
    /// snaps to -2490. It then opens input and fades the loader to clear over one second.
    /// </summary>
    public void moveloader () {
        if(this.digimonloader.transform.localPosition.y>(-this.digimonloader_maxmove)){
            this.digimonloader.transform.localPosition=new Vector3(this.digimonloader.transform.localPosition.x,(this.digimonloader.transform.localPosition.y-50),this.digimonloader.transform.localPosition.z);
        }else{
            this.digimonloader.transform.localPosition=new Vector3(this.digimonloader.transform.localPosition.x,(-this.digimonloader_maxmove),this.digimonloader.transform.localPosition.z);
            this.maxmovedFlag=true;
						this.inputFlag=true;
            Hashtable ht= new Hashtable();
            ht.Add("color", Color.clear);
            ht.Add("time", 1.0f);
            iTween.ColorTo(this.digimonloader,ht);
        }
    }
    /// <summary>
    /// Advances an angle by 4 degrees, wrapping to 0 at 360, so one full cycle takes 90 fixed
    /// steps.
    /// </summary>
    public float flashSin (float workAngle) {
        workAngle=(workAngle + 4);
        if(workAngle>=360)workAngle=0;
        return workAngle;
    }
    /// <summary>
    /// Returns exact values at the quarter angles, where Mathf.Sin on a converted float would give
    /// a tiny nonzero result (as at 180 degrees).
    /// </summary>
    public float getSin (float angle) {
        if(angle==180||angle==360)return 0;
        if(angle==90)return 1;
        if(angle==270)return -1;
        return Mathf.Sin(angle * Mathf.Deg2Rad);
    }
    /// <summary>
    /// Counts down to 0 and then holds at -1, so the 0 state in FixedUpdate is seen for only one
    /// step.
    /// </summary>
    public void timecount () {
        this.secound=(this.secound+1);
        this.limitsecound=(this.limitsecound-1);
        if(this.limitsecound<0)this.limitsecound=-1;
    }
    public void changeTouchImage (int num) {
        this.summon.SendMessage("ChangeTouchNo", num);
		}
    /// <summary>
    /// Closing input stops Update from taking taps while the result shows. The two-second countdown
    /// then lets FixedUpdate decide what follows.
    /// </summary>
    public void checkInputCode () {
        this.inputFlag=false;
        this.fixinput=this.saveindex;
				this.limitsecound=2;
				// On success Summon plays the success sound and receives the code. The result
				// label and background change follow from checkResult.
				if(SummonChecker.CheckSummonCode(this.fixinput)){
					this.checkResult=true;
					this.summon.SendMessage("OnSuccessSE");
					this.summon.SendMessage("SetInputCode", this.fixinput);
				}
				if(this.checkResult){
					this.summon.SendMessage("ShowResultLabel", true);
					this.summon.SendMessage("ChangeBGColor");
				}else{
					this.summon.SendMessage("OnFailedSE");
					this.summon.SendMessage("ShowResultLabel", false);
				}
        // Clears the pointers and saveindex; the checked code stays in fixinput.
        this.hiddenPointer();
    }
    /// <summary>
    /// Fills the grid letters in screen-space rows, with row 5 at the top. Columns 0 to 3 are the
    /// left half and 4 to 7 the right. Rows 3 to 5 map to A (left) and B (right); rows 0 to 2 map
    /// to C (left) and D (right).
    /// </summary>
    public void Main () {
        this.touchindex["0_5"] = "A";
        this.touchindex["1_5"] = "A";
        this.touchindex["2_5"] = "A";
        this.touchindex["3_5"] = "A";
        this.touchindex["4_5"] = "B";
        this.touchindex["5_5"] = "B";
        this.touchindex["6_5"] = "B";
        this.touchindex["7_5"] = "B";
        this.touchindex["0_4"] = "A";
        this.touchindex["1_4"] = "A";
        this.touchindex["2_4"] = "A";
        this.touchindex["3_4"] = "A";
        this.touchindex["4_4"] = "B";
        this.touchindex["5_4"] = "B";
        this.touchindex["6_4"] = "B";
        this.touchindex["7_4"] = "B";
        this.touchindex["0_3"] = "A";
        this.touchindex["1_3"] = "A";
        this.touchindex["2_3"] = "A";
        this.touchindex["3_3"] = "A";
        this.touchindex["4_3"] = "B";
        this.touchindex["5_3"] = "B";
        this.touchindex["6_3"] = "B";
        this.touchindex["7_3"] = "B";
        this.touchindex["0_2"] = "C";
        this.touchindex["1_2"] = "C";
        this.touchindex["2_2"] = "C";
        this.touchindex["3_2"] = "C";
        this.touchindex["4_2"] = "D";
        this.touchindex["5_2"] = "D";
        this.touchindex["6_2"] = "D";
        this.touchindex["7_2"] = "D";
        this.touchindex["0_1"] = "C";
        this.touchindex["1_1"] = "C";
        this.touchindex["2_1"] = "C";
        this.touchindex["3_1"] = "C";
        this.touchindex["4_1"] = "D";
        this.touchindex["5_1"] = "D";
        this.touchindex["6_1"] = "D";
        this.touchindex["7_1"] = "D";
        this.touchindex["0_0"] = "C";
        this.touchindex["1_0"] = "C";
        this.touchindex["2_0"] = "C";
        this.touchindex["3_0"] = "C";
        this.touchindex["4_0"] = "D";
        this.touchindex["5_0"] = "D";
        this.touchindex["6_0"] = "D";
        this.touchindex["7_0"] = "D";
    }
}
