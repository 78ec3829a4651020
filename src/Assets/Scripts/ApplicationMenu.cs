/*
 * Draws a main menu over the embedded player's screen area with Unity's immediate-mode GUI and
 * hands the user's choice to ApplicationManager. Initialise takes the app names, durations, prices
 * and a records count, builds the labels, borrows skins from ApplicationManager and lays out every
 * rectangle through UpdateResolution. It then sets _initDone, and only after that does OnGUI draw.
 * OnGUI shows either six main buttons or a submenu with two tabs, one listing purchased apps and
 * one listing apps for sale. A click is stored in returnValue and returnIndex and sent to
 * ApplicationMenuReturn at the end of the pass. A popup offering an upgrade is drawn by DoMyWindow
 * and closed by Escape or by a click outside it in Update.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class ApplicationMenu : MonoBehaviour
{	
	/// <summary>
	/// OnGUI draws nothing while this is false; Initialise clears it while it rebuilds the menu and
	/// sets it again once the layout is ready.
	/// </summary>
	public	bool 	_initDone;
		
	private	CollectAndSendData	collectAndSendDataScript;
	
	private	EmbeddedPlayer 	embeddedPlayerScript;
	private ApplicationManager	applicationManagerScript;
	
	private Rect windowRect;

	private Rect SelectBwAppRect,
		ViewBwRecordsRect,
		RecBwManuallyRect,
		DolphinsAppRect,
		DolphinGameRect,
		ExitRect;

	private GUIContent	SelectBwAppContent,
		ViewBwRecordsContent,
		RecBwManuallyContent,
		DolphinsAppContent,
		DolphinGameContent,
		ExitContent;

    private GUIContent refreshContent = new GUIContent();
    private GUIContent closeContent = new GUIContent();

	private Rect ScrollViewPositionRect, ScrollViewRect;
		
	private	float	buttonHeight,
		submenuButtonHeight,
		buttonsVerticalOffset,
		verticalSliderWidth;

	private	Rect	tabsBackgroundRect;
						
	private GUIContent	mediaUnavailableContent,
						clickToPurchaseContent;
	
	private Rect	mediaUnavailableRect,
					clickToPurchaseRect;
					
	private	bool	showMediaUnavailable	= false;
	
	private	GUISkin	linkLikeButtonSkin,
					transparentWindowSkin;
		
	private Texture2D	triangleTexturePurchased,
						triangleTextureAvailable,
						refreshTexture,
						closeTexture;
	
	private	GUISkin	 mainMenuSubmenuSkin,
					 mainMenuSubmenuTabsSkin,
					 builtinSkin,
					 builtinMoreTransparentSkin;
	
	private	bool	selectBwApp	= false;
	
	/// <summary>
	/// Kept as the string passed to Initialise; the records button is disabled only while it is
	/// exactly "0".
	/// </summary>
	private	string 	sessionRecordsCount	= "0";
	private string[]	purchasedBwApps,
						purchasedDurations,
						forPurchaseBwApps,
						forPurchasePrices;
	
	private	bool	showPurchasedApps	= true;
	private Vector2 scrollPosition = Vector2.zero;
	private	bool	showAvForPurchaseApp = false;
	
	/// <summary>
	/// returnValue 0 means nothing was chosen in this pass. Any other value is sent once to
	/// ApplicationManager and then reset to 0. returnIndex is not reset, so it keeps its last value
	/// between choices.
	/// </summary>
	private	int returnValue = 0;
	private	int returnIndex = -1;

	private	Vector2	tempButtonSize,
					tempTooltipSize;
	
	private	Color	buttonDefaultColorNormal,
					buttonDefaultColorHover;
	
	/// <summary>
	/// Set only in the sample build, in Update; OnGUI reads it to open the upgrade popup when the
	/// mouse button is released over the list.
	/// </summary>
	private	bool	mouseButtonUp0;
	
	private	GUIStyle	mediaUnavailableStyle,
						priceStyle;
	
	/// <summary>
	/// The skins are assigned only in Initialise, so Initialise must already have run when Start
	/// sets their fonts; otherwise these assignments hit null skins.
	/// </summary>
	void Start(){
		applicationManagerScript	= GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		
		collectAndSendDataScript	= GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
	
		mainMenuSubmenuSkin.font		= applicationManagerScript.normalFont;
		mainMenuSubmenuTabsSkin.font	= applicationManagerScript.normalFont;
		builtinSkin.font				= applicationManagerScript.normalFont;
		builtinMoreTransparentSkin.font	= applicationManagerScript.normalFont;
		linkLikeButtonSkin.font			= applicationManagerScript.normalFont;
		transparentWindowSkin.font		= applicationManagerScript.normalFont;
		
		mediaUnavailableStyle				= new GUIStyle(linkLikeButtonSkin.GetStyle("TextArea"));
		mediaUnavailableStyle.font			= applicationManagerScript.normalFont;
		
		priceStyle			= new GUIStyle(builtinMoreTransparentSkin.GetStyle("Label"));
		priceStyle.fontSize	= 14;
		priceStyle.alignment= TextAnchor.MiddleRight;
		
	}
	
	/// <summary>
	/// While the popup is shown, a press of any mouse button outside tabsBackgroundRect hides it.
	/// Input.mousePosition counts y from the bottom, so y is flipped to GUI coordinates before the
	/// test.
	/// </summary>
	void Update(){
		if(showMediaUnavailable){
			if(Input.GetMouseButton(1) || Input.GetMouseButton(2) || Input.GetMouseButton(0)){
				print("mouse pressed");
				
				if(!tabsBackgroundRect.Contains(new Vector3(Input.mousePosition.x,Camera.main.pixelHeight-Input.mousePosition.y,0))){
					print("contains");
					showMediaUnavailable	= false;
				}
			}
		}
		
		// Captured once per frame here because OnGUI runs several times per frame, once for each
		// GUI event.
		if(ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE){
			mouseButtonUp0	= Input.GetMouseButtonUp(0);
		}
	}
	
	/// <summary>
	/// Each pass sets font sizes from the screen height, draws either the main buttons or the
	/// submenu, then the popup and tooltips, and last sends any pending choice.
	/// </summary>
	void OnGUI () {
		
		GUI.skin	= builtinSkin;
		
		if(_initDone){
			
			builtinSkin.GetStyle("Label").alignment		= TextAnchor.MiddleCenter;
			builtinSkin.GetStyle("Button").fontSize		= 20;
			builtinSkin.GetStyle("Label").fontSize		= 20;
			
			// if resolution height is less than 800 , use a smaller font size
			if(Camera.main.pixelHeight < 800){
				builtinSkin.GetStyle("Button").fontSize		= 18;
				builtinSkin.GetStyle("Label").fontSize		= 18;
			}
			
			// if resolution height is less than 720 , use a smaller font size
			if(Camera.main.pixelHeight < 720){
				builtinSkin.GetStyle("Button").fontSize		= 14;
				builtinSkin.GetStyle("Label").fontSize		= 14;
			}
			
			mainMenuSubmenuSkin.GetStyle("Label").alignment		= TextAnchor.MiddleCenter;
			mainMenuSubmenuSkin.GetStyle("Button").fontSize		= 20;
			mainMenuSubmenuSkin.GetStyle("Label").fontSize		= 20;
			
			// if resolution height is less than 800 , use a smaller font size
			if(Camera.main.pixelHeight < 800){
				mainMenuSubmenuSkin.GetStyle("Button").fontSize		= 18;
				mainMenuSubmenuSkin.GetStyle("Label").fontSize		= 18;
			}
			
			// if resolution height is less than 720 , use a smaller font size
			if(Camera.main.pixelHeight < 720){
				mainMenuSubmenuSkin.GetStyle("Button").fontSize		= 14;
				mainMenuSubmenuSkin.GetStyle("Label").fontSize		= 14;
			}
			
			
			mainMenuSubmenuTabsSkin.GetStyle("Label").alignment		= TextAnchor.MiddleCenter;
			mainMenuSubmenuTabsSkin.GetStyle("Button").fontSize		= 16;
			mainMenuSubmenuTabsSkin.GetStyle("Label").fontSize		= 16;
			
			// if resolution height is less than 800 , use a smaller font size
			if(Camera.main.pixelHeight < 800){
				mainMenuSubmenuTabsSkin.GetStyle("Button").fontSize		= 14;
				mainMenuSubmenuTabsSkin.GetStyle("Label").fontSize		= 14;
			}
			
			// if resolution height is less than 720 , use a smaller font size
			if(Camera.main.pixelHeight < 720){
				mainMenuSubmenuTabsSkin.GetStyle("Button").fontSize		= 12;
				mainMenuSubmenuTabsSkin.GetStyle("Label").fontSize		= 12;
			}
			
			
			builtinMoreTransparentSkin.GetStyle("Label").alignment	= TextAnchor.MiddleCenter;
			builtinMoreTransparentSkin.GetStyle("Button").alignment	= TextAnchor.MiddleLeft;
			builtinMoreTransparentSkin.GetStyle("Button").fontSize	= 20;
			builtinMoreTransparentSkin.GetStyle("Label").fontSize	= 20;
			
			priceStyle.fontSize	= 20;
			
			// if resolution height is less than 800 , use a smaller font size
			if(Camera.main.pixelHeight < 800){
				builtinMoreTransparentSkin.GetStyle("Button").fontSize	= 18;
				builtinMoreTransparentSkin.GetStyle("Label").fontSize	= 18;
				
				priceStyle.fontSize	= 18;
			}
			
			// if resolution height is less than 720 , use a smaller font size
			if(Camera.main.pixelHeight < 720){
				builtinMoreTransparentSkin.GetStyle("Button").fontSize	= 14;
				builtinMoreTransparentSkin.GetStyle("Label").fontSize	= 14;
				
				priceStyle.fontSize	= 14;
			}
			
			mediaUnavailableStyle.fontSize	= 20;
			// if resolution height is less than 800 , use a smaller font size
			if(Camera.main.pixelHeight < 800){
				mediaUnavailableStyle.fontSize	= 18;
			}
			// if resolution height is less than 720 , use a smaller font size
			if(Camera.main.pixelHeight < 720){
				mediaUnavailableStyle.fontSize	= 14;
			}
			
			// Escape closes one layer at a time: the popup first if it is open, otherwise the
			// submenu.
			if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape){
				if(showMediaUnavailable){
					showMediaUnavailable	= false;
				}else if(selectBwApp){
					selectBwApp = !selectBwApp;
				}
			}
						
			if(!selectBwApp){ // first show the main menu buttons
				if(GUI.Button(SelectBwAppRect, SelectBwAppContent)){
					if(!selectBwApp){selectBwApp = !selectBwApp;}
				}
				
				// With no session records the button is disabled and its text is replaced by the
				// empty-records label.
				GUI.enabled = (sessionRecordsCount != "0");
				if(!GUI.enabled){
					ViewBwRecordsContent.text	= Translation.getTr("main_menu.view_record_empty");
				}
				
				if(GUI.Button(ViewBwRecordsRect, ViewBwRecordsContent)){
					returnValue	= 2;
				}
				GUI.enabled = true;
				
				
				// Manual recording is clickable only in the startup-kit build; other builds draw
				// it disabled, so its click code cannot fire there.
				if(ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_BRAINWAVE_STARTUP_KIT){
					if(GUI.Button(RecBwManuallyRect, RecBwManuallyContent)){
						returnValue	= 3;
					}
				}else{
					GUI.enabled = false;
					
					if(GUI.Button(RecBwManuallyRect, RecBwManuallyContent)){
						returnValue	= 3;
					}
					
					GUI.enabled = true;
				}
				
				if(GUI.Button(DolphinsAppRect, DolphinsAppContent)){
					returnValue	= 4;
				}
				
				if(GUI.Button(DolphinGameRect, DolphinGameContent)){
					returnValue	= 5;
				}
				
				if(GUI.Button(ExitRect, ExitContent)){
					returnValue	= 6;
				}
			}
			
			// The submenu is a background panel, refresh and close buttons, two tabs and a scroll
			// view holding the list chosen by the active tab.
			if(selectBwApp){
				GUI.skin	= mainMenuSubmenuSkin;
				GUI.skin.GetStyle("Label").alignment		= TextAnchor.MiddleCenter;
				GUI.Label(tabsBackgroundRect, string.Empty, GUI.skin.GetStyle("TextField"));
				GUI.skin	= builtinSkin;
				// Refresh reports -1 to ApplicationManager; because this block runs only while
				// selectBwApp is true, returnIndex becomes 1.
				if(GUI.Button(new Rect(SelectBwAppRect.x + 10, SelectBwAppRect.y, submenuButtonHeight, submenuButtonHeight - 5), refreshContent)){
					returnValue = -1;
					if(selectBwApp){
						returnIndex = 1;
					}else{
						returnIndex = 0;
					}
				}
				
				if(GUI.Button(new Rect((SelectBwAppRect.xMax - 10 - submenuButtonHeight), SelectBwAppRect.y, submenuButtonHeight, submenuButtonHeight - 5), closeContent)){
					selectBwApp = !selectBwApp;
				}

				GUI.skin	= mainMenuSubmenuSkin;
				// The active tab uses the skin's default button style and is 2 px taller than the
				// inactive one, which uses the tabs skin. Each tab is 0.4 of the menu width,
				// starting at 0.1, and the second sits 3 px to the right of the first.
				if(showPurchasedApps){
					if(GUI.Button(new Rect(SelectBwAppRect.x + 0.1f * SelectBwAppRect.width, SelectBwAppRect.y, 0.4f * SelectBwAppRect.width - 3, submenuButtonHeight + 1), Translation.getTr("main_menu.apps_purchased"))){
						showPurchasedApps		= true;
						showAvForPurchaseApp	= false;
					}
				}else{
					if(GUI.Button(new Rect(SelectBwAppRect.x + 0.1f * SelectBwAppRect.width, SelectBwAppRect.y, 0.4f * SelectBwAppRect.width - 3, submenuButtonHeight - 1), Translation.getTr("main_menu.apps_purchased"), mainMenuSubmenuTabsSkin.GetStyle("Button"))){
						showPurchasedApps		= true;
						showAvForPurchaseApp	= false;
					}
				}
				
				if(showAvForPurchaseApp){
					if(GUI.Button(new Rect(SelectBwAppRect.x + 0.1f * SelectBwAppRect.width + 0.4f * SelectBwAppRect.width + 3, SelectBwAppRect.y, 0.4f * SelectBwAppRect.width - 3, submenuButtonHeight + 1), Translation.getTr("main_menu.apps_available_fp"))){
						showAvForPurchaseApp	= true;
						showPurchasedApps		= false;
					}
				}else{
					if(GUI.Button(new Rect(SelectBwAppRect.x + 0.1f * SelectBwAppRect.width + 0.4f * SelectBwAppRect.width + 3, SelectBwAppRect.y, 0.4f * SelectBwAppRect.width - 3, submenuButtonHeight - 1), Translation.getTr("main_menu.apps_available_fp"), mainMenuSubmenuTabsSkin.GetStyle("Button"))){
						showAvForPurchaseApp	= true;
						showPurchasedApps		= false;
					}
				}
				
				// BeginScrollView gets the content height from the previous pass. ScrollViewRect
				// is then reset to zero height and grows by one row for each entry drawn, plus 5
				// at the end.
				scrollPosition = GUI.BeginScrollView(ScrollViewPositionRect, scrollPosition, ScrollViewRect);
				
				ScrollViewRect	= new Rect(0,0, windowRect.width * 0.8f, 0);
				
				GUI.skin 		= builtinMoreTransparentSkin;
				// In the sample build every row starts disabled; the purchased list re-enables
				// only its first row.
				if(ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE){
					GUI.enabled = false;
				}
				
				int launchButtonsIndex	= 0;
				if(showPurchasedApps){
					// Names and durations are indexed in parallel, so purchasedDurations must be
					// at least as long as purchasedBwApps. Empty names are skipped, and
					// launchButtonsIndex counts only drawn rows, so returnIndex is a row's
					// position among the non-empty names.
					for(int i = 0; i < purchasedBwApps.Length; i++){
						string str			= purchasedBwApps[i];
						string tempDuration	= purchasedDurations[i];
					
						if(str != null && str.Length > 0){
							// The width is measured with a sample duration added so that room is
							// left for the duration label. Overflow beyond 0.8 of the menu width
							// minus 20 is treated as roughly 10 px per character. For example, a
							// limit of 380 and a measured 430 give 50, then 5, so 6 characters are
							// cut and "..." is added.
							tempButtonSize	= GUI.skin.GetStyle("Button").CalcSize(new GUIContent( str + " 99:99"));
							int compareValue	= (int)(tempButtonSize.x - (0.8f * SelectBwAppRect.width - 20));
							if(compareValue > 0){
								int	excessValue	= compareValue/10;
								str	= str.Substring(0 , str.Length - excessValue - 1) + "...";
							}
							
							tempButtonSize.x	= 0.8f * SelectBwAppRect.width - 10;
							
							if(launchButtonsIndex == 0){
								GUI.enabled 	= true;
							}
							if(GUI.Button(new Rect(5 + 0.1f * SelectBwAppRect.width, launchButtonsIndex * submenuButtonHeight, tempButtonSize.x, submenuButtonHeight), str)){
								// In the sample build only the first row launches; any other click
								// shows the upgrade popup.
								if(ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_SAMPLE || launchButtonsIndex == 0){
									returnValue			= 1;
									returnIndex			= launchButtonsIndex;
								}else{ // for the sample version , when a premium app prompt will show
									showMediaUnavailable	= true;	
								}
							}
							
							// The duration is drawn over the same rect as the button with the
							// right-aligned priceStyle, so it appears at the button's right end.
							GUI.Label(new Rect(5 + 0.1f * SelectBwAppRect.width, launchButtonsIndex * submenuButtonHeight, tempButtonSize.x, submenuButtonHeight), tempDuration, priceStyle);
							
							if(launchButtonsIndex == 0 && ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE){
								GUI.enabled 	= false;
							}
							launchButtonsIndex++;
							ScrollViewRect.height += submenuButtonHeight;
						}
					}
					
					// A release inside the scroll area that chose nothing opens the popup. This is
					// how disabled rows in the sample build still respond.
					if(mouseButtonUp0 && returnValue == 0){
						if(ScrollViewPositionRect.Contains(new Vector3(Input.mousePosition.x,Camera.main.pixelHeight-Input.mousePosition.y,0))){
							showMediaUnavailable	= true;	
						}
					}
				}
				
				if(showAvForPurchaseApp){
					for(int i = 0; i < forPurchaseBwApps.Length; i++){
						string	str	= forPurchaseBwApps[i];
						string	price	= forPurchasePrices[i];

						// Without a price only the name is measured; with a price, room for a
						// sample price is reserved. The "$" is added to a local copy, so
						// forPurchasePrices is not changed from one pass to the next.
						if(price == null || price.Length == 0){
							tempButtonSize	= GUI.skin.GetStyle("Button").CalcSize(new GUIContent( str));
						}else{
							tempButtonSize	= GUI.skin.GetStyle("Button").CalcSize(new GUIContent( str + "  99.99$"));
							price	+= "$";
						}
						
						// The same truncation as the purchased list, but assuming about 8 px per
						// character.
						int compareValue	= (int)(tempButtonSize.x - (0.8f * SelectBwAppRect.width - 20));
						if(compareValue > 0){
							int	excessValue	= compareValue/8;
							str	= str.Substring(0 , str.Length - excessValue - 1) + "...";
						}
						
						tempButtonSize.x	= 0.8f * SelectBwAppRect.width - 10;
						// Outside the sample build a click reports -2 with the row index;
						// forPurchasePrices must be at least as long as forPurchaseBwApps.
						if(GUI.Button(new Rect(5 + 0.1f * SelectBwAppRect.width, launchButtonsIndex * submenuButtonHeight, tempButtonSize.x, submenuButtonHeight), str)){
							if(ApplicationManager.thisBuildSelection != ApplicationManager.BuildSelection.BUILD_SAMPLE){
								returnValue	= -2;
								returnIndex	= launchButtonsIndex;
							}else{// for the sample version , when a premium app prompt will show
								showMediaUnavailable	= true;	
							}
						}
						GUI.Label(new Rect(5 + 0.1f * SelectBwAppRect.width, launchButtonsIndex * submenuButtonHeight, tempButtonSize.x, submenuButtonHeight), price, priceStyle);
						launchButtonsIndex++;
						ScrollViewRect.height += submenuButtonHeight;
					}
					
					// The flag is cleared so that later OnGUI passes in the same frame do not
					// reopen the popup.
					if(mouseButtonUp0 && returnValue == 0){
						if(ScrollViewPositionRect.Contains(new Vector3(Input.mousePosition.x,Camera.main.pixelHeight-Input.mousePosition.y,0))){
							mouseButtonUp0			= false;
							showMediaUnavailable	= true;	
						}
					}
				}
				
				if(ApplicationManager.thisBuildSelection == ApplicationManager.BuildSelection.BUILD_SAMPLE){
					GUI.enabled 	= true;
				}
				ScrollViewRect.height += 5;
				GUI.EndScrollView();
				
					
			}// end if(selectBwApp)
			
			// The popup is drawn as window 0 over the submenu area, with GUI.enabled restored so
			// its button works even in the sample build.
			if(showMediaUnavailable){
				
				GUI.enabled	= true;
				tabsBackgroundRect	= GUI.Window(0, tabsBackgroundRect, DoMyWindow, string.Empty, transparentWindowSkin.GetStyle("Window"));
			}

            // GUI.tooltip holds the tooltip of the control under the mouse, so a match means the
            // refresh button is hovered. The label is drawn at the cursor with y flipped to GUI
            // coordinates, using whichever skin is current at this point.
            if (GUI.tooltip == refreshContent.tooltip)
            {
                GUI.skin.GetStyle("TextField").fontSize = 15;
				tempTooltipSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent(refreshContent.tooltip));
				GUI.Label(new Rect(Input.mousePosition.x, Camera.main.pixelHeight - Input.mousePosition.y, tempTooltipSize.x, tempTooltipSize.y), refreshContent.tooltip, GUI.skin.GetStyle("TextField"));
            }
			
			if(GUI.tooltip == closeContent.tooltip){
				GUI.skin.GetStyle("TextField").fontSize = 15;
				tempTooltipSize = GUI.skin.GetStyle("TextField").CalcSize(new GUIContent(closeContent.tooltip));
				GUI.Label(new Rect(Input.mousePosition.x, Camera.main.pixelHeight - Input.mousePosition.y, tempTooltipSize.x, tempTooltipSize.y), closeContent.tooltip, GUI.skin.GetStyle("TextField"));
			}
			
			// Sending the choice and then resetting it means one click produces one
			// ApplicationMenuReturn call.
			if(returnValue != 0){
				applicationManagerScript.ApplicationMenuReturn(returnValue	, returnIndex);
				returnValue	= 0;
			}
		}// end if(_initDone)
	}
	
	/// <summary>
	/// Window coordinates here are relative to the popup. The text height is computed for the
	/// label's width, and 40 px is added so the purchase button fits inside the label's bottom
	/// edge.
	/// </summary>
	void DoMyWindow (int passedID) {
	
		switch (passedID){case 0:{
			
			mediaUnavailableRect.height	= mediaUnavailableStyle.CalcHeight(mediaUnavailableContent, mediaUnavailableRect.width);
			mediaUnavailableRect.height	+= 40;
			GUI.Label(mediaUnavailableRect, mediaUnavailableContent, mediaUnavailableStyle);
			
			// The button is half the text width, centred, and placed 40 px above the label's
			// bottom; this replaces the rect set in UpdateResolution.
			clickToPurchaseRect	= new Rect(mediaUnavailableRect.x + 0.25f * mediaUnavailableRect.width, mediaUnavailableRect.yMax - 40, mediaUnavailableRect.width * 0.5f, 30);
			if(GUI.Button(clickToPurchaseRect, clickToPurchaseContent)){
				collectAndSendDataScript.AutoLogin("dashboard/payments-new.php");
				
				showMediaUnavailable	= false;
			}
			
		break;}
		}// end switch
		
	}
	
	/// <summary>
	/// Lays out six equal rows inside the player's screen rect, below a padding derived from its
	/// width, with a 3% margin on each side.
	/// </summary>
	private void UpdateResolution(){
		
		windowRect	= embeddedPlayerScript.playerScreenRect;
		
		float	bottomPadding	= 0.1473913f * embeddedPlayerScript.playerScreenRect.width * 0.5f;
		
		// For example, a 1000×700 rect gives a padding of about 73.7, so buttonHeight is (700 − 5
		// − 73.7) / 6 ≈ 103.6, and submenu rows are 70% of that, ≈ 72.5.
		buttonHeight	= (windowRect.height - 5 - bottomPadding) / 6;
		
		submenuButtonHeight	= (buttonHeight * 0.7f);
		
		buttonsVerticalOffset	= 0 + bottomPadding;
		float padding			= 0.03f;
		float percentWidhtScale	= 1 - (2 * padding);
		
		SelectBwAppRect	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 0 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		// The scroll area covers rows 1 to 5, where the main buttons other than the first would
		// be, less 10 px.
		ScrollViewPositionRect	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 1 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale - 10, 
			buttonHeight * 5 - 10);	
			
		ViewBwRecordsRect	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 1 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		RecBwManuallyRect	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 2 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		DolphinsAppRect	 	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 3 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		DolphinGameRect	 	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 4 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		ExitRect		 	= new Rect(windowRect.x + windowRect.width * padding, 
			windowRect.y + 5 * buttonHeight + buttonsVerticalOffset,
			windowRect.width * percentWidhtScale, 
			buttonHeight);
		
		// The background starts one submenu row below the top, just under the tabs, and its
		// height, 5·bh + (bh − sbh), ends exactly at the bottom of row 5.
		tabsBackgroundRect	= new Rect(SelectBwAppRect.x, windowRect.y + submenuButtonHeight + buttonsVerticalOffset, windowRect.width * percentWidhtScale, 5 * buttonHeight + (buttonHeight - submenuButtonHeight));
		
		// Popup coordinates are local to tabsBackgroundRect: 80% of its width, centred
		// horizontally, starting a quarter of the way down.
		mediaUnavailableRect	= new Rect(0, 0.25f * tabsBackgroundRect.height, 0.8f * tabsBackgroundRect.width, tabsBackgroundRect.height);
		mediaUnavailableRect.x	= 0.5f * (tabsBackgroundRect.width - mediaUnavailableRect.width);
		
		clickToPurchaseRect		= new Rect(mediaUnavailableRect.x + 0.25f * mediaUnavailableRect.width, mediaUnavailableRect.y + mediaUnavailableRect.height * 0.625f, mediaUnavailableRect.width * 0.5f, mediaUnavailableRect.height * 0.25f);
		
	}

	public void Initialise(int passedTotalBwApps, string[] passedPurchasedBwApps, string[] passedPurchasedDurations, string[] passedForPurchaseBwApps, string[] passedForPurchasePrices, string passedRecordsURL, string passedRecordsCount, int passedMenuState){
		
		// Keeps OnGUI from drawing until every field below is set again.
		_initDone					= false;
		
		// embeddedPlayerScript must be found before UpdateResolution, which reads its screen rect.
		embeddedPlayerScript		= GameObject.Find("PlayerScreen").GetComponent<EmbeddedPlayer>();
		applicationManagerScript	= GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		
		SelectBwAppContent				= new GUIContent(Translation.getTr("main_menu.select_mindmedia"));
		ViewBwRecordsContent			= new GUIContent(Translation.getTr("main_menu.view_records"));
		RecBwManuallyContent			= new GUIContent(Translation.getTr("main_menu.session_no_mindmedia"));
		DolphinsAppContent				= new GUIContent(Translation.getTr("main_menu.dolphin_mindmeld"));
		DolphinGameContent				= new GUIContent(Translation.getTr("main_menu.dolphin_game"));
		ExitContent						= new GUIContent(Translation.getTr("main_menu.exit"));
		mediaUnavailableContent			= new GUIContent(Translation.getTr("main_menu.mindmedia_restriction"));
		clickToPurchaseContent			= new GUIContent(Translation.getTr("general.click_to_upgrade"));
		
		linkLikeButtonSkin				= applicationManagerScript.linkLikeButtonSkin;
		transparentWindowSkin			= applicationManagerScript.transparentWindowSkin;
		refreshTexture					= applicationManagerScript.refreshButtonTexture;
		closeTexture					= applicationManagerScript.closeTexture;
		mainMenuSubmenuSkin				= applicationManagerScript.mainMenuSubmenuSkin;
		mainMenuSubmenuTabsSkin			= applicationManagerScript.mainMenuSubmenuTabsSkin;
		builtinSkin						= applicationManagerScript.builtinSkin;
		builtinMoreTransparentSkin		= applicationManagerScript.builtinMoreTransparentSkin;
		
		verticalSliderWidth				= 22;
		mainMenuSubmenuSkin.GetStyle("VerticalScrollbar").fixedWidth	= verticalSliderWidth;
		mainMenuSubmenuSkin.GetStyle("VerticalScrollbarThumb").fixedWidth	= verticalSliderWidth;
		
		refreshContent.image	= refreshTexture;
		refreshContent.tooltip	= Translation.getTr("main_menu.refresh_list");
		
		closeContent.image		= closeTexture;
		closeContent.tooltip	= Translation.getTr("general.back_to_menu");
		
		purchasedBwApps			= passedPurchasedBwApps;
		// Only the durations pass through UsefulFunctions.SanitizeTime; the other arrays are kept
		// as given.
		purchasedDurations		= UsefulFunctions.SanitizeTime(passedPurchasedDurations);
		forPurchaseBwApps		= passedForPurchaseBwApps;
		forPurchasePrices		= passedForPurchasePrices;
		sessionRecordsCount		= passedRecordsCount;
		// A menu state of 1 reopens the app submenu directly; any other value shows the main
		// buttons.
		selectBwApp				= (passedMenuState == 1);
		
		UpdateResolution();
		
		_initDone	= true;
		
	}
	
	/// <summary>
	/// Replaces only the prices; the new array is read in parallel with forPurchaseBwApps, so it
	/// must be at least as long.
	/// </summary>
	public void UpdatePrices(string[] passedForPurchasePrices){
		forPurchasePrices	= passedForPurchasePrices;
	}
}
