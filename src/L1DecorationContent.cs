/*
 * Runs the level-one decoration scene, from the opening dialog through the decorating work to the
 * level exit. Hovering a first-level tool opens its second-level menu of variants. Pasting a
 * variant changes the curtain, flower or cake sprite, spawns a draggable star, or recolors one
 * drink. Confirming the menu marks the tool finished after a delay. When all five tools are
 * finished, the Next button appears; it brings in a second character for another dialog and then
 * returns to the Map scene. _hovertool is set in onToolsHover, read by OnSelectPaster and
 * updataDrink, and cleared once the menu is confirmed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Bones2D;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine.Unity;


public class L1DecorationContent : MonoBehaviour {
	public L1DecorationUI _UICanver;

	public ToolsPlate toolsPlate;
	public SecondTools secondTools;
	GameObject selectionBorder;
	public UIButtonDown _btnNext;

	public Image _shineWhite;

	public Armature _AdrModel;

	private FingerTips m_fingerTips;
	private bool _ischanging = false;

	private bool _play2ndtoolvo =false;

	private DragHoverTool _hovertool;

	public SpriteRenderer _curtainSpr;

	private bool _isplayedTool1 = false;
	public SpriteRenderer _flowerSpr;

	private bool _isplayedTool2 = false;


	private bool _isTool3playTips;
	//trash bin
	public Transform _trashColBox,_curtains;

	private GameObject _T3tipsobj;

	bool isplaydtool4vo = false;
	bool[] _drinkMark = new bool[4];
	public SpriteRenderer _cakeSpr;

	bool isplaydtool5vo = false;
	public SkeletonAnimation _isabelModel;
	// Use this for initialization
	void Start () {
		// preHide waits until the end of the first frame to play standby, then locks tool3 after
		// 0.5 s. tool3 is unlocked again only when tool1 finishes, in delayFinish.
		StartCoroutine (preHide ());
		_AdrModel.transform.parent.localPosition = Vector3.zero;
	}

	IEnumerator preHide(){
		yield return new WaitForEndOfFrame ();
		_AdrModel.animator.Play ("standby");
		yield return new WaitForSeconds (0.5f);
		setToolEnable ("tool3",false);

	}

	#region 开始关卡

	public void beganGame() {
		StartCoroutine (beganShow ());
	}

	/// <summary>
	/// The dialog opens after 0.8 s in total. DialogPopManager gets the finish, per-step play and
	/// per-step stop callbacks; only step 1 triggers an animation.
	/// </summary>
	IEnumerator beganShow(){
		yield return new WaitForSeconds (0.3f);

		yield return new WaitForSeconds (0.5f);
		DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_1_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
	}

	void dialogPlayCallB(int step){
		switch(step){
		case 1:

			_AdrModel.animator.Play("m1_1");
			break;
		default:
			break;
		}
	}
	
	void dialogStopCallB(int step){
		switch(step){
		case 1:

			break;
		default:
			break;
		}
	}
	
	void dialogFinish(){
		
		beganPlay ();
	}

	/// <summary>
	/// Runs once the opening dialog ends. It shows the UI buttons, pops the tool plate and slides
	/// the character's parent to x 6.
	/// </summary>
	void beganPlay(){

		UIButtonShow.ShowUIButton ();
		toolsPlate.popTools ();
		_AdrModel.transform.parent.DOLocalMoveX (6f, 0.6f);
	}

	IEnumerator reset2ndToolVo(){
		yield return new WaitForSeconds (3.6f);
		_play2ndtoolvo = false;
		
	}

	/// <summary>
	/// Paired with the _ischanging guard in onToolsPastered, this reopens pasting 0.3 s after a
	/// paste.
	/// </summary>
	IEnumerator resetChanging(){
		yield return new WaitForSeconds (0.3f);
		_ischanging = false;
	}

	#endregion

	#region 1T打开工具栏二级菜单

	/// <summary>
	/// Hides the first-level plate, remembers the hovered tool and loads its second-level prefab
	/// from projectPrivateSymbol plus get2ndProfab. Confirming in the image loader then calls
	/// OnSelectPaster.
	/// </summary>
	public void onToolsHover(DragHoverTool toolbase) {
		toolsPlate.hideTools (0f);
		_hovertool = toolbase;
		Transform t2ndsutff = secondTools.loadSecondTools (GameData.Instance.projectPrivateSymbol + toolbase.get2ndProfab);

		ToolsImageLoader imgloader = t2ndsutff.GetComponent<ToolsImageLoader> ();
		imgloader.OnSelectItem += OnSelectPaster;

		string icoName = toolbase.get2ndIconName;
		// Item i takes the i-th atlas sprite whose name starts with the icon name, so the atlas
		// needs at least as many matching sprites as there are items.
		List<Sprite> iconsp = get2ndToolsSprite (icoName);

		CollisionClickTool[] collisionclingtool = t2ndsutff.GetComponentsInChildren<CollisionClickTool>();
		for (int i=0;i<collisionclingtool.Length;i++) {
			CollisionClickTool colicktool = collisionclingtool[i];
			colicktool.tool_default_Image.sprite = iconsp[i];
			// toolIndex is 1-based so that it matches the numbered image files; item 0 loads
			// "1.png".
			colicktool.name = icoName+i;
			colicktool.collidersContainer = toolbase.collidersContainer;
			colicktool.updateContainer();
			colicktool.toolIndex = i+1;
			colicktool.OnPastered += onToolsPastered;
			// Odd-indexed items are locked. For example, i = 1 with the icon name "curtain"
			// becomes "curtain1" with the lock id "level1_2nd_curtain1".
			if(i%2==1){
				string lockid = _UICanver.get2ndToolLockId(colicktool);
				_UICanver.lockTool(colicktool,lockid,StoreManager.MiniStoreType.DECORATION);
			}
		}

		secondTools.popTools ();

		// Opening a menu previews variant 1 of its category straight away. For stars, it also
		// shows the trash can and turns on star dragging.
		string hovername = icoName;
		if (hovername.StartsWith ("curtain")) {
			updataCurtain(1);
		}else if (hovername.StartsWith ("flower")){
			updataFlower(1);
		}
		else if (hovername.StartsWith ("star")){
			Messenger.DispatchEvent("show_trash_can");
			SpriteDragHoverTool.setStarDragAble();
			updataStar(1);
		}else if (hovername.StartsWith ("cake")){
			AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Tools/place",1,0);
			updataCake(1);
		}else if (hovername.StartsWith ("drink")){
			AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Tools/place",1,0);
			updataDrink(1);
		}
	}
	#endregion




	#region 2T应用二级工具

	public void onToolsPastered(CollisionClickTool tool,Collider2D col) {

		// Pastes that arrive within 0.3 s of the previous one are dropped.
		if(_ischanging)
			return;

		_ischanging = true;
		// The selection border is created once on first use and afterwards only moved under the
		// newly chosen item, 15 units below its center.
		if(selectionBorder){
			selectionBorder.transform.SetParent(tool.transform);
			selectionBorder.transform.localScale = new Vector3(1f,1f,1f);
			selectionBorder.transform.localPosition = new Vector3(0,-15,0);

		}else{
			Sprite sps = Resources.Load<Sprite>(GameData.Instance.projectPrivateSymbol + "/border_");
			selectionBorder = new GameObject(GameData.Instance.projectPrivateSymbol+"/border_");
			selectionBorder.AddComponent<Image>().sprite = sps;
			selectionBorder.transform.SetParent(tool.transform);
			selectionBorder.transform.localScale = new Vector3(1f,1f,1f);
			selectionBorder.transform.localPosition = new Vector3(0,-15,0);
		}
		ToolsImageLoader imgloader = secondTools.GetComponentInChildren<ToolsImageLoader> ();
		if (imgloader != null) {
			imgloader.showSelectBtn();
		}

		string toolname = tool.toolName;

		// Each category plays its voice line only the first time one of its items is pasted in
		// this scene.
		if (toolname.StartsWith ("curtain")) {
			if(!_isplayedTool1){
				_isplayedTool1=true;
				AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Level_1/This looks cozy",1,0);
			}
			updataCurtain(tool.toolIndex);
		}else if (toolname.StartsWith ("flower")){
			if(!_isplayedTool2){
				_isplayedTool2=true;
				AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Level_1/flowers smell great",1,0);
			}
			updataFlower(tool.toolIndex);
		}
		else if (toolname.StartsWith ("star")){
			updataStar(tool.toolIndex);
		}else if (toolname.StartsWith ("cake")){
			if(!isplaydtool4vo){
				isplaydtool4vo = true;
				AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Level_1/prefer cheese cake",1,0);
			}
			updataCake(tool.toolIndex);
		}else if (toolname.StartsWith ("drink")){
			if(!isplaydtool5vo){
				isplaydtool5vo=true;
				AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/Level_1/they like the juice",1,0);
			}
			updataDrink(tool.toolIndex);
		}
		
		StartCoroutine (resetChanging());
	}

	/// <summary>
	/// Closes the submenu and, for every tool except tool5, re-enables the colliders in that tool's
	/// container. tool5 finishes only after all four drink slots are marked; otherwise it stays
	/// unfinished and can be reopened. tool3 also hides the trash can and stops star dragging. The
	/// plate then pops back and _hovertool is cleared.
	/// </summary>
	void OnSelectPaster () {
		secondTools.hideTools ();


		if (_hovertool.name != "tool5") {
			Collider2D[] colliders =_hovertool.collidersContainer.GetComponentsInChildren<Collider2D>();

			foreach (Collider2D t in colliders) {
				t.enabled =true;
			}
		}
		if (_hovertool.name == "tool5") {
			bool colorCompleted = true;
			for(int i=0;i<_drinkMark.Length;i++){
				if(!_drinkMark[i]){
					colorCompleted=false;
					break;
				}
			}
			if(colorCompleted){
				StartCoroutine(delayFinish(_hovertool.toolName,1.1f));
		
			}
		}else if(_hovertool.name == "tool3"){
			Messenger.DispatchEvent("hide_trash_can");
			SpriteDragHoverTool.setStarDragDisable();
			StartCoroutine(delayFinish(_hovertool.toolName,1.1f));
		}else{
			StartCoroutine(delayFinish(_hovertool.toolName,1.1f));
		}
		toolsPlate.popTools ();
		_hovertool = null;
	}

	/// <summary>
	/// After the delay the named tool is marked finished. Finishing tool1 unlocks tool3, and every
	/// finish rechecks whether the level is complete.
	/// </summary>
	IEnumerator delayFinish(string toolName,float delay){

		yield return new WaitForSeconds (delay);
		BaseTool tool = _UICanver.getTool (toolName);
		if (tool != null) {
			tool.finishTool ();
		}
		if (toolName == "tool1") {
			setToolEnable ("tool3");
		}

		checkAllToolfinish ();
	}

	#endregion
	
	#region 工具功能实现


	/// <summary>
	/// Loads the numbered image asynchronously. Index 2, for example, reads
	/// ".../L1Decoration/curtain/2.png", and a null result leaves the current sprite unchanged.
	/// </summary>
	void updataCurtain(int indext){

		ResourcesLoader.Instance.loadStreamingAssets (GameData.Instance.projectPrivateSymbol + "/L1Decoration/curtain/" + indext + ".png", (Object obj) => {

			if(obj!=null){
				_curtainSpr.sprite = obj as Sprite;
			}
		});
	}

	void updataFlower(int indext){
		ResourcesLoader.Instance.loadStreamingAssets (GameData.Instance.projectPrivateSymbol + "/L1Decoration/flower/" + indext + ".png", (Object obj) => {
			
			if(obj!=null){
				_flowerSpr.sprite = obj as Sprite;
			}
		});

	}

	/// <summary>
	/// Every star pick adds a new StarDrag under _curtains at a random local x in [-1, 1] and y in
	/// [1.5, 3]. Its collider container is the trash box, so it can be dragged into the bin.
	/// </summary>
	void updataStar(int indext){
		ResourcesLoader.Instance.loadStreamingAssets (GameData.Instance.projectPrivateSymbol + "/L1Decoration/star/" + indext + ".png", (Object obj) => {

			if(obj!=null){
				GameObject staredrag = Object.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/prefab/StarDrag"));
				staredrag.transform.SetParent(_curtains);
				staredrag.transform.localPosition = new Vector3(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(1.5f,3),-0.1f);
				staredrag.name = "stardrag_"+indext;
				SpriteDragHoverTool drag = staredrag.GetComponent<SpriteDragHoverTool>();
				drag.collidersContainer = _trashColBox;
				drag.updateContainer();
				staredrag.transform.Find("default").GetComponent<SpriteRenderer>().sprite = obj as Sprite;
				_T3tipsobj = staredrag;
				// The drag hint is scheduled only once, 0.85 s after the first star has loaded,
				// since ShowTool3Tips reads _T3tipsobj.
				if (!_isTool3playTips) {
					_isTool3playTips = true;
					Invoke("ShowTool3Tips",0.85f);
				}
			}
		});
	
	}

	private void ShowTool3Tips(){
		m_fingerTips = FingerTips.Create (null);
		// The hint runs from a point offset (0.34, -0.34) from the latest star toward a target a
		// further (1.34, 0.34) away. The listener added here removes itself on the first
		// "remove_trashFingertip" event.
		Vector3 middlePos = _T3tipsobj.transform.position+new Vector3(0.34f,-0.34f,0);
		Vector3 targetPos = middlePos + new Vector3 (1.34f, 0.34f, 0);
		m_fingerTips.showTips (middlePos, targetPos, 1f,10);
		Messenger.AddListener("remove_trashFingertip",StarDragRemoveTip);
	}

	private void StarDragRemoveTip(){
		if (m_fingerTips != null) {
			GameObject.Destroy (m_fingerTips.gameObject);
			m_fingerTips = null;
		}
		Messenger.RemoveListener("remove_trashFingertip",StarDragRemoveTip);
	}

	void updataCake(int indext){

		ResourcesLoader.Instance.loadStreamingAssets (GameData.Instance.projectPrivateSymbol + "/L1Decoration/cake/" + indext + ".png", (Object obj) => {
			
			if(obj!=null){
				_cakeSpr.sprite = obj as Sprite;
			}
		});

	}

	void updataDrink(int indext){

		// The slot comes from the last character of the hovered collider's name minus '1', so a
		// name ending in '3' marks slot 2. Only the endings '1' to '4' fit the four slots.
		string name =_hovertool.HoverCol.name; 
		int colorindex = name[name.Length - 1] - '1';
		_drinkMark [colorindex] = true;
		ResourcesLoader.Instance.loadStreamingAssets (GameData.Instance.projectPrivateSymbol + "/L1Decoration/drink/" + indext + ".png", (Object obj) => {
			
			if(obj!=null){
				_hovertool.HoverCol.GetComponent<SpriteRenderer>().sprite = obj as Sprite;
			}
		});
	}


	/// <summary>
	/// Locking shows the "Mask" child, disables dragging and clears the click sound, and unlocking
	/// reverses all three. An unknown tool name does nothing.
	/// </summary>
	void setToolEnable(string toolname,bool tActive=true){
		BaseTool t3 = _UICanver.getTool (toolname);
		if (t3 != null) {
			if (tActive) {
				t3.transform.Find("Mask").gameObject.SetActive(false);
				t3.GetComponent<UGUIDrag>().enabled = true;
				t3.clickToolSoundPath = GameData.Instance.projectPrivateSymbol + "/Tools/button36";
			}else{
				t3.transform.Find("Mask").gameObject.SetActive(true);
				t3.GetComponent<UGUIDrag>().enabled = false;
				t3.clickToolSoundPath = string.Empty;
			}
		}
	}
	#endregion
	
	#region 3T完成检查工具拼贴

	/// <summary>
	/// The listener is removed whatever was tapped, so the button responds once each time it is
	/// shown.
	/// </summary>
	void onNextBtnTouch(GameObject obj){
		if (obj.name == "btn_Next") {

			toolsPlate.hideTools ();
			secondTools.hideTools ();
			UIButtonShow.HideUIButton ();
			showIsabelModel();
			_btnNext.transform.DOScale(Vector3.zero,0.5f).SetEase(Ease.InBack);
		}
		_btnNext.RemoveListener(onNextBtnTouch);
	}

	void showIsabelModel(){
		// The second character slides to x 0 and starts the second dialog when it arrives, while
		// the first character moves aside to x 1.5.
		_isabelModel.transform.parent.DOLocalMoveX (0, 0.5f).OnComplete(dialogChooseCall);
		_AdrModel.transform.parent.DOLocalMoveX (1.5f, 0.5f);

	}


	void dialogChooseCall(){

		DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_1_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);
	}

	/// <summary>
	/// The steps alternate between the Armature clips m1_2 to m1_6 and a one-shot Spine "lv2-2".
	/// Steps 3 and 6 get their looping standby back from the stop callback, and step 8 gets it back
	/// through isbelModelDelay after 0.5 s.
	/// </summary>
	void dialogPlayCallB1(int step){
		switch(step){
		case 1:
			
			_AdrModel.animator.Play("m1_2");
			break;
		case 2:
			
			_AdrModel.animator.Play("m1_3");
			break;
		case 3:
			_isabelModel.state.SetAnimation(0,"lv2-2",false);

			break;
		case 4:
			
			_AdrModel.animator.Play("m1_4");
			break;
		case 5:
			
			_AdrModel.animator.Play("m1_5");
			break;
		case 6:
			_isabelModel.state.SetAnimation(0,"lv2-2",false);
		
			break;
		case 7:
			
			_AdrModel.animator.Play("m1_6");
			break;
		case 8:
			_isabelModel.state.SetAnimation(0,"lv2-2",false);
		
			Invoke("isbelModelDelay",0.5f);
			break;
		default:
			break;
		}
	}

	public void isbelModelDelay(){
		_isabelModel.state.SetAnimation(0,"standby",true);
	}
	
	void dialogStopCallB1(int step){
		switch(step){
		case 3:
			_isabelModel.state.SetAnimation(0,"standby",true);
			break;
		case 6:
			_isabelModel.state.SetAnimation(0,"standby",true);
			break;
		case 8:

			break;
		default:
			break;
		}
	}
	void dialogFinish1(){
		StartCoroutine (levelFinish());

	}
	public void checkAllToolfinish() {
		
		bool finished = true;
		// Checks tool1 to tool5 (i runs from 1 to 5), and all five must report toolFinished.
		for (int i=1;i<6;i++) {
			BaseTool t = _UICanver.getTool("tool"+(i));
			if(!t.toolFinished){
				finished = false;
			}
		}
		
		if (finished) {
			// Shows the Next button; it can happen again if a tool is finished a second time, so
			// the listener is removed before it is added and stays single.
			_btnNext.transform.DOScale(Vector3.one,0.6f).SetEase(Ease.OutBack);
			_btnNext.RemoveListener(onNextBtnTouch);
			_btnNext.AddListener(onNextBtnTouch);
		}
	}

	#endregion

	#region 4T 关卡通关
	IEnumerator levelFinish(){
		
		// After 1 s the scene unloads its atlas, spawns the finish particles, saves the
		// character's map position for the current level and switches to the Map scene without
		// ads.
		yield return new WaitForSeconds (1);
		AtlasResourceManager.Instance.unloadAtlasResources ("L1Decoration");
		showParticlesLevel (transform.position);
		GameData.Instance.setCharacterPosition (GameData.Instance.CurrentLevelId);
		MySceneManager.Instance.replaceSceneNoAds ("Map", true);
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/UI/levelFinish",1,0);
	}

	protected void showParticlesLevel(Vector3 pos) {
		GameObject ps = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
		// Passing false keeps the prefab's own local layout under the Canvas.
		ps.transform.SetParent(GameObject.Find("/Canvas").transform, false);
	}
	#endregion

	#region 我的工具函数
	/// <summary>
	/// Returns the atlas sprites whose names start with the prefix, in atlas order. The list is
	/// empty when nothing matches.
	/// </summary>
	public List<Sprite> get2ndToolsSprite(string tType){

		Object[] spps = AtlasResourceManager.Instance.getAtlasResource ("L1Decoration");
		List<Sprite> spplist = new List<Sprite>();
		for(int i=0;i<spps.Length;i++){
			if(spps[i].name.StartsWith(tType)){
				spplist.Add (spps[i] as Sprite);
			}
		}

		return spplist;
	}
	#endregion
}
