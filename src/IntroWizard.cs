/*
 * Runs a first-launch wizard drawn with Unity's immediate-mode GUI. A persistent object waits
 * until the ApplicationManager reports that its language is loaded. It then shows the step screens
 * or, if the FrameManager says the wizard was already displayed, finishes at once. The current
 * step number doubles as the GUI.Window id, so OnGUI draws a dimmed full-screen backdrop, the step
 * window and a transparent breadcrumb window, and DoMyWindow's switch picks the content for each
 * id. Each button that changes wizardStep then calls UpdateResolution, which rebuilds all styles
 * and lays out the new step. Account creation runs as a coroutine that opens a registration URL
 * and moves to the final step, and WizardFinished records that the wizard was shown and destroys
 * the object.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;

public class IntroWizard : MonoBehaviour {

	// Scripts
	CollectAndSendData collectAndSendDataScript = null;
	/// <summary>
	/// Found by name in Update and kept; supplies the skin, fonts, userID and account-update state
	/// used throughout the class.
	/// </summary>
	ApplicationManager applicationManagerScript = null;
	
	// Singleton
	bool canStart = false;
	
	// Flags
	bool enableGUI = false;

	// GUI Skin
	GUISkin builtInSkin = null;

	// Styles
	GUIStyle messageLabelStyle = null;
	/// <summary>
	/// Rebuilt on every UpdateResolution call; the OK and function styles are replaced again inside
	/// the step switch, after the button sizes have been measured.
	/// </summary>
	GUIStyle OKButtonStyle = null;
	GUIStyle functionButtonStyle = null;
	GUIStyle windowWizardStyle = null;
	GUIStyle wizardBackgroundStyle = null;
	GUIStyle formLabelStyle = null;
	GUIStyle titleLabelStyle = null;
	GUIStyle textFieldStyle = null;
	GUIStyle paymentFieldStyle = null;
	GUIStyle testimonialStyle = null;
	GUIStyle testimonialBackgroundStyle = null;

	// Window Rects
	Rect messageLabelRect;
	/// <summary>
	/// These rects are drawn inside the step window's callback, so they are offsets from that
	/// window's corner, not screen positions.
	/// </summary>
	Rect OKButtonRect;
	Rect functionButtonRect;
	Rect errorLabelRect;
	/// <summary>
	/// Drawn directly in OnGUI, so this rect and the quote rects are in screen coordinates.
	/// </summary>
	Rect testimonialLabelRect;
	
	// Form 
	Rect UsernameLabelRect = new Rect(0, 0, 0, 0);
	Rect UsernameFieldRect = new Rect(0, 0, 0, 0);
	Rect PasswordLabelRect = new Rect(0, 0, 0, 0);
	Rect PasswordFieldRect = new Rect(0, 0, 0, 0);
	Rect RepeatPasswordLabelRect = new Rect(0, 0, 0, 0);
	Rect RepeatPasswordFieldRect = new Rect(0, 0, 0, 0);
	Rect EmailLabelRect = new Rect(0, 0, 0, 0);
	Rect EmailFieldRect = new Rect(0, 0, 0, 0);
	Rect FirstNameLabelRect = new Rect(0, 0, 0, 0);
	Rect FirstNameFieldRect = new Rect(0, 0, 0, 0);
	Rect LastNameLabelRect = new Rect(0, 0, 0, 0);
	Rect LastNameFieldRect = new Rect(0, 0, 0, 0);
	Rect WizardBackgroundRect;
	/// <summary>
	/// ImageLabelRect is in screen coordinates because it is drawn in OnGUI outside any window,
	/// which lets the image overhang the step window's edge.
	/// </summary>
	Rect TitleLabelRect;
	Rect ImageLabelRect;
	Rect PaymentLabelRect;
	Rect PaymentFieldRect;
	Rect testimonialUpperQuotesRect;
	Rect testimonialLowerQuotesRect;
	
	// Breadcrumb
	Rect breadcrumbStartRect;
	/// <summary>
	/// Recomputed on each UpdateResolution call; only the step 1, 2, 4 and 5 segments are
	/// positioned and drawn.
	/// </summary>
	Rect breadcrumbStep1Rect;
	Rect breadcrumbStep2Rect;
	Rect breadcrumbStep3Rect;
	Rect breadcrumbStep4Rect;
	Rect breadcrumbStep5Rect;
	Rect breadcrumbFinalRect;
	/// <summary>
	/// The passed styles are Button-based, so reached steps are clickable; the not-passed style is
	/// Label-based and only shows its texture.
	/// </summary>
	GUIStyle wizardBreadcrumbStepPassedStyle = null;
	GUIStyle wizardBreadcrumbStartPassedStyle = null;
	GUIStyle wizardBreadcrumbStepNotPassedStyle = null;
	GUIStyle centeredStyle = null;
	GUIStyle transparentStyle = null;

	/// <summary>
	/// True from the click that starts CreateLimitedAccount until one frame later; while set, the
	/// step 4 buttons and the breadcrumb row are disabled, and a second click cannot start another
	/// coroutine.
	/// </summary>
	bool createAccountStarted = false;
	/// <summary>
	/// Guards WizardFinished against re-entry; the buttons test it after GUI.Button, so they are
	/// always drawn and the flag only decides whether a click acts.
	/// </summary>
	bool wizardFinishedStarted = false;
	/// <summary>
	/// Set by BuyPremiumAccount and cleared when WaitBuyingComplete ends; it disables the same
	/// controls as createAccountStarted.
	/// </summary>
	bool buyAccountStarted = false;
	/// <summary>
	/// Set when the step 4 OK button is pressed and cleared whenever the step 3 window is drawn;
	/// while set, step 5 hides its button back to step 4.
	/// </summary>
	bool createAccountFlag = false;
	
	/// <summary>
	/// Holds the rect GUI.Window last returned; UpdateResolution overwrites it for every step
	/// except step 3, which lays itself out from the current value.
	/// </summary>
	Rect windowRect = new Rect(0, 0, 0, 0);
	/// <summary>
	/// Starts at 0 and is moved to STEP1_HELLO only in Update when the wizard has not been shown; 0
	/// matches no case in DoMyWindow or UpdateResolution.
	/// </summary>
	int wizardStep;
		
	/// <summary>
	/// Step numbers also serve as GUI.Window ids, so the window drawn for wizardStep is routed to
	/// the matching case in DoMyWindow and UpdateResolution.
	/// </summary>
	const int STEP1_HELLO = 1;
	const int STEP2_DO_YOU_HAVE_MWM = 2;
	const int STEP3_DO_YOU_HAVE_ACCOUNT = 3;
	const int STEP4_BUY_PREMIUM_ACCOUNT = 4;
	const int STEP5_WIZARD_FINISHED = 5;
	
	/// <summary>
	/// Window id for the breadcrumb overlay, distinct from the step ids 1 to 5 and the backdrop id
	/// -1.
	/// </summary>
	const int BREADCRUMB_WINDOW = 100;
	
	const string CREATE_ACCOUNT_RESULT_OK = "account-created";
	const string CREATE_ACCOUNT_RESULT_USER_TAKEN = "username-exists";
	
	/// <summary>
	/// Built in Start as 1x1 textures: one dark at 80% alpha for the backdrop, one with zero alpha
	/// for the breadcrumb window.
	/// </summary>
	Texture2D windowBackTexture;
	Texture2D windowTransparentTexture;
	public Texture2D wizardBackground;
	public Texture2D wizardAccountHead;
	public Texture2D wizardAccountPayment;
	public Texture2D wizardHeadsetImage;
	
	public Texture2D wizardTextFieldNormal;
	public Texture2D wizardTextFieldActive;
	
	public Texture2D wizardOKNormal;
	public Texture2D wizardOKPressed;
	public Texture2D wizardFunctionNormal;
	public Texture2D wizardFunctionPressed;
	
	/// <summary>
	/// UpdateResolution reads the widths and heights of the step 1, 2, 4 and 5 passed textures to
	/// lay out the breadcrumb row, so they must be assigned before the wizard starts.
	/// </summary>
	public Texture2D wizardBreadcrumbStart;
	public Texture2D wizardBreadcrumbStep1Passed;
	public Texture2D wizardBreadcrumbStep1NotPassed;
	public Texture2D wizardBreadcrumbStep2Passed;
	public Texture2D wizardBreadcrumbStep2NotPassed;
	public Texture2D wizardBreadcrumbStep3Passed;
	public Texture2D wizardBreadcrumbStep3NotPassed;
	public Texture2D wizardBreadcrumbStep4Passed;
	public Texture2D wizardBreadcrumbStep4NotPassed;
	public Texture2D wizardBreadcrumbStep5Passed;
	public Texture2D wizardBreadcrumbStep5NotPassed;
	public Texture2D wizardBreadcrumbFinalPassed;
	public Texture2D wizardBreadcrumbFinalNotPassed;
	
	/// <summary>
	/// The quote textures' sizes set the testimonial's top padding and the quote image positions.
	/// </summary>
	public Texture2D wizardTestimonialBackground;
	public Texture2D wizardTestimonialUpperQuotes;
	public Texture2D wizardTestimonialLowerQuotes;
	
	/// <summary>
	/// Read by WaitBuyingComplete once the account update ends; only when true does the wizard
	/// advance to step 5.
	/// </summary>
	public static bool transactionOK = false;
	/// <summary>
	/// True from Start until WizardFinished or OnApplicationQuit runs.
	/// </summary>
	public static bool live = false;

	/// <summary>
	/// Set per step in UpdateResolution; step 5 leaves the previous text in place, but OnGUI skips
	/// the testimonial on that step.
	/// </summary>
	string testimonialText = string.Empty;
	
	/// <summary>
	/// Cleared by BuyPremiumAccount before it asks ApplicationManager to update the account;
	/// nothing in this class sets it back to true.
	/// </summary>
	public static bool allowPeriodExpired = true;
	
	///////////////////////////////  CODE THAT RUNS FIRST  ///////////////////////////////////
	
	void Awake () {
	
		// Dont destroy the object when you enter the main scene
		DontDestroyOnLoad (gameObject);
	
	} // Awake()
	
	/// <summary>
	/// Creates the two single-pixel textures; Apply uploads the pixel so styles can draw it, and a
	/// style stretches that one colour over its whole rect.
	/// </summary>
	void Start () {
	
		windowBackTexture = new Texture2D(1, 1);
		windowBackTexture.SetPixel(0,0, new Color(0.1f,.1f,0.1f,0.8f));
		windowBackTexture.Apply();
		
		windowTransparentTexture = new Texture2D(1, 1);
		windowTransparentTexture.SetPixel(0,0, new Color(0.1f,.1f,0.1f,0.0f));
		windowTransparentTexture.Apply();
		
		live = true;
	
	} // Start()
	
	/// <summary>
	/// Polls every frame until ApplicationManager exists and has loaded its language, because the
	/// layout needs translated strings and its skin; once canStart is set, the polling stops for
	/// good.
	/// </summary>
	void Update() {

		if (canStart == false) {
			var am = GameObject.Find("ApplicationManager");
			if (am!=null) {
				applicationManagerScript = am.GetComponent<ApplicationManager>();
			}
		
			if (applicationManagerScript != null && applicationManagerScript.languageLoaded == true) {
				canStart = true;
				collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
				
				FrameManagerScript frm = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
				// If the wizard was already displayed, WizardFinished destroys the object right
				// away and wizardStep stays 0, which matches no step case.
				if (frm.hasWizardBeenDisplayed() == false) {
					wizardStep = STEP1_HELLO;
				} else if (wizardFinishedStarted == false) {
					WizardFinished();
				}
				
				// Runs only after canStart is true, since UpdateResolution does nothing before
				// that.
				UpdateResolution();
				enableGUI = true;
			}
		}
	
	} // Update()
	
	//////////////////////////////////// DRAW GUI ////////////////////////////////////////
	
	void OnGUI () {
	
		// Lower GUI.depth draws on top, so with the flag set the wizard sits behind GUI drawn at
		// depth 0.
		if (LoadNextLevel.forceNoSplashScreenGUIDisplay == true) {
			GUI.depth = 1;
		} else {
			GUI.depth = 0;
		}
	
		if (enableGUI == true) {
			
			// Runs on every OnGUI event while the wizard is shown, clearing the getUsername
			// request each time.
			HideTheOtherWindows();
		
			GUI.skin = builtInSkin;
			// Id -1 matches no case in DoMyWindow, so this window only paints the dimmed
			// full-screen backdrop.
			GUI.Window (-1, WizardBackgroundRect, DoMyWindow, string.Empty, wizardBackgroundStyle);
			// The step number as id selects the content in DoMyWindow; storing the returned rect
			// keeps windowRect in step with what GUI.Window reports.
			windowRect = GUI.Window(wizardStep, windowRect, DoMyWindow, string.Empty, windowWizardStyle);
			// A full-screen transparent window whose callback draws the breadcrumb row inside it.
			GUI.Window(BREADCRUMB_WINDOW, WizardBackgroundRect, DoMyWindow, string.Empty, transparentStyle);
			// Keeps the step window above the backdrop and breadcrumb windows and gives it
			// keyboard focus.
			GUI.BringWindowToFront(wizardStep);
			GUI.FocusWindow(wizardStep);
			
			// The headset and account images are drawn outside the windows, in screen coordinates,
			// so they can extend past the step window.
			if (wizardStep == STEP2_DO_YOU_HAVE_MWM) {
				GUI.Label(ImageLabelRect, wizardHeadsetImage);
			}
			
			if (wizardStep == STEP4_BUY_PREMIUM_ACCOUNT) {
				GUI.Label(ImageLabelRect, wizardAccountHead);
			}
			
			// While an account request runs, the breadcrumb buttons below are disabled so the step
			// cannot change; GUI.enabled is restored afterwards so the testimonial draws normally.
			if (createAccountStarted || buyAccountStarted) {
				GUI.enabled = false;
			}
			
			// BREADCRUMB
			if (wizardStep >= STEP1_HELLO && GUI.Button(breadcrumbStep1Rect, Translation.getTr("intro_wizard.breadcrumb_step1_name"), wizardBreadcrumbStartPassedStyle)) {
				wizardStep = STEP1_HELLO;
				UpdateResolution();
			}
			
			// A segment is a clickable button once wizardStep has reached it and a plain label
			// before that; at step 2, for example, the step 4 and 5 segments are labels.
			if (wizardStep >= STEP2_DO_YOU_HAVE_MWM) {
				if (GUI.Button(breadcrumbStep2Rect, Translation.getTr("intro_wizard.breadcrumb_step2_name"), wizardBreadcrumbStepPassedStyle)) {
					wizardStep = STEP2_DO_YOU_HAVE_MWM;
					UpdateResolution();
				}
			} else {
				GUI.Label(breadcrumbStep2Rect, Translation.getTr("intro_wizard.breadcrumb_step2_name"), wizardBreadcrumbStepNotPassedStyle);
			}
			
			if (wizardStep >= STEP4_BUY_PREMIUM_ACCOUNT) {
				if (GUI.Button(breadcrumbStep4Rect, Translation.getTr("intro_wizard.breadcrumb_step4_name"), wizardBreadcrumbStepPassedStyle)) {
					wizardStep = STEP4_BUY_PREMIUM_ACCOUNT;
					UpdateResolution();
				}
			} else {
				GUI.Label(breadcrumbStep4Rect, Translation.getTr("intro_wizard.breadcrumb_step4_name"), wizardBreadcrumbStepNotPassedStyle);
			}
			
			if (wizardStep >= STEP5_WIZARD_FINISHED) {
				if (GUI.Button(breadcrumbStep5Rect, Translation.getTr("intro_wizard.breadcrumb_step5_name"), wizardBreadcrumbStepPassedStyle)) {
					wizardStep = STEP5_WIZARD_FINISHED;
					UpdateResolution();
				}
			} else {
				GUI.Label(breadcrumbStep5Rect, Translation.getTr("intro_wizard.breadcrumb_step5_name"), wizardBreadcrumbStepNotPassedStyle);
			}
			
			if (createAccountStarted || buyAccountStarted) {
				GUI.enabled = true;
			}
			
			// TESTIMONIAL
			if (wizardStep != STEP5_WIZARD_FINISHED) {
				GUI.Label(testimonialLabelRect, string.Empty, testimonialBackgroundStyle);
				Color preColor = GUI.color;
				GUI.color = new Color(0x62/255f, 0x92/255f, 0xa4/255f);
				GUI.Label(testimonialLabelRect, testimonialText, testimonialStyle);
				GUI.color = preColor;
				GUI.Label(testimonialUpperQuotesRect, wizardTestimonialUpperQuotes);
				GUI.Label(testimonialLowerQuotesRect, wizardTestimonialLowerQuotes);
			}
			
		}
	
	} // OnGUI()
	
	///////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////// DO MY WINDOW //////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////////
	
	void DoMyWindow (int windowID) {
		
		// Switches on the id Unity passes back: the step number for the main window or
		// BREADCRUMB_WINDOW; any other id, such as the backdrop's -1, draws nothing.
		switch (windowID) {
			
			///////////////////////////////////////////////////////////////////////
			///////// WIZARD STEP 1 - Hello message			///////////
			///////////////////////////////////////////////////////////////////////
			
			case STEP1_HELLO:
				GUI.Label(TitleLabelRect, Translation.getTr("intro_wizard.step1_title"), titleLabelStyle);
				GUI.Label(messageLabelRect, Translation.getTr("intro_wizard.hello_message"), messageLabelStyle);
				// Advances by increment, from step 1 to step 2, which relies on the step constants
				// being consecutive.
				if (GUI.Button(OKButtonRect, Translation.getTr("intro_wizard.step1_ok_button"), OKButtonStyle)) {
					wizardStep++;
					UpdateResolution();
				}
				break;
				
			///////////////////////////////////////////////////////////////////////
			///////// WIZARD STEP 2 - Do you have MWM?   //////////////
			///////////////////////////////////////////////////////////////////////
				
			case STEP2_DO_YOU_HAVE_MWM:
				GUI.Label(TitleLabelRect, Translation.getTr("intro_wizard.step2_title"), titleLabelStyle);
				GUI.Label(messageLabelRect, Translation.getTr("intro_wizard.get_headset_message"), messageLabelStyle);
				if (GUI.Button(OKButtonRect, Translation.getTr("intro_wizard.step2_ok_button"), OKButtonStyle)) {
					// Opens the purchase link and leaves the wizard on step 2.
					Application.OpenURL(ApplicationManager.BUY_LINK_MWM);
				}
				// Skips step 3 and goes straight to step 4.
				if (GUI.Button(functionButtonRect, Translation.getTr("intro_wizard.step2_function_button"), functionButtonStyle)) {
					wizardStep = STEP4_BUY_PREMIUM_ACCOUNT;
					UpdateResolution();
				}
				break;
				
			///////////////////////////////////////////////////////////////////////
			///////// WIZARD STEP 3 - Do you have account?   //////////////
			///////////////////////////////////////////////////////////////////////
			
			case STEP3_DO_YOU_HAVE_ACCOUNT:
				// Drawing step 3 resets the account-creation flag, so step 5 shows its return
				// button again.
				createAccountFlag = false;
				GUI.Label(messageLabelRect, Translation.getTr("intro_wizard.get_account_message"), messageLabelStyle);
				// The OK button jumps two steps, from 3 to 5, while the function button moves one,
				// from 3 to 4.
				if (GUI.Button(OKButtonRect, Translation.getTr("intro_wizard.get_account_message_next"), OKButtonStyle)) {
					// Skip Step 4 - Create a new account
					wizardStep += 2;
					UpdateResolution();
				}
				if (GUI.Button(functionButtonRect, Translation.getTr("intro_wizard.get_account_message_function"), OKButtonStyle)) {
					wizardStep += 1; UpdateResolution();
				}
				break;
			
			///////////////////////////////////////////////////////////////////////
			///////// WIZARD STEP 4 - Create free account    //////////////
			///////////////////////////////////////////////////////////////////////
				
			case STEP4_BUY_PREMIUM_ACCOUNT:
				GUI.Label(TitleLabelRect, Translation.getTr("intro_wizard.step4_title"), titleLabelStyle);
				GUI.Label(messageLabelRect, Translation.getTr("intro_wizard.buy_premium_account_message_desktop"), messageLabelStyle);
				
				// Disabled while a request runs; the unconditional reset after the buttons
				// re-enables GUI for whatever is drawn next.
				if (createAccountStarted || buyAccountStarted) {
					GUI.enabled = false;	
				}
				
				// createAccountFlag is set even if a coroutine is already running; the
				// createAccountStarted check prevents a second one from starting.
				if (GUI.Button(OKButtonRect, Translation.getTr("intro_wizard.step4_ok_button"), OKButtonStyle)) {
					createAccountFlag = true;
					if (!createAccountStarted)
						StartCoroutine(CreateLimitedAccount());
				}
				// GUI.Button runs first, so the button is always drawn and a click acts only when
				// WizardFinished is not already running.
				if (GUI.Button(functionButtonRect, Translation.getTr("intro_wizard.step4_function_button"), functionButtonStyle) && wizardFinishedStarted == false) {
					WizardFinished();
				}
				
				GUI.enabled = true;
				break;
			
			///////////////////////////////////////////////////////////////////////
			///////// WIZARD STEP 5 - Wizard Finished		//////////
			///////////////////////////////////////////////////////////////////////
				
			case STEP5_WIZARD_FINISHED:
				GUI.Label(TitleLabelRect, Translation.getTr("intro_wizard.step5_title"), titleLabelStyle);
				GUI.Label(messageLabelRect, Translation.getTr("intro_wizard.finished_message"), messageLabelStyle);
				if (GUI.Button(OKButtonRect, Translation.getTr("intro_wizard.step5_ok_button"), OKButtonStyle) && wizardFinishedStarted == false) {
					WizardFinished();
				}
				// Because createAccountFlag is tested first, the return button is not drawn at all
				// after an account was requested; step 5 does not recompute functionButtonRect, so
				// the button uses the rect left by the last step that set it.
				if (createAccountFlag == false && GUI.Button(functionButtonRect, Translation.getTr("intro_wizard.step5_function_button"), OKButtonStyle)) {
					wizardStep = STEP4_BUY_PREMIUM_ACCOUNT;
					UpdateResolution();
				}
				break;
			
			///////////////////////////////////////////////////////////////////////
			///////// BREADCRUMB WINDOW			/////////////////////
			///////////////////////////////////////////////////////////////////////
			
			case BREADCRUMB_WINDOW:
				// Same breadcrumb rules as in OnGUI, drawn inside the full-screen transparent
				// window; that window starts at 0,0, so its local coordinates equal screen
				// coordinates.
				if (wizardStep >= STEP1_HELLO && GUI.Button(breadcrumbStep1Rect, Translation.getTr("intro_wizard.breadcrumb_step1_name"), wizardBreadcrumbStartPassedStyle)) {
					wizardStep = STEP1_HELLO;
					UpdateResolution();
				}
			
				if (wizardStep >= STEP2_DO_YOU_HAVE_MWM) {
					if (GUI.Button(breadcrumbStep2Rect, Translation.getTr("intro_wizard.breadcrumb_step2_name"), wizardBreadcrumbStepPassedStyle)) {
						wizardStep = STEP2_DO_YOU_HAVE_MWM;
						UpdateResolution();
					}
				} else {
					GUI.Label(breadcrumbStep2Rect, Translation.getTr("intro_wizard.breadcrumb_step2_name"), wizardBreadcrumbStepNotPassedStyle);
				}
			
				if (wizardStep >= STEP4_BUY_PREMIUM_ACCOUNT) {
					if (GUI.Button(breadcrumbStep4Rect, Translation.getTr("intro_wizard.breadcrumb_step4_name"), wizardBreadcrumbStepPassedStyle)) {
						wizardStep = STEP4_BUY_PREMIUM_ACCOUNT;
						UpdateResolution();
					}
				} else {
					GUI.Label(breadcrumbStep4Rect, Translation.getTr("intro_wizard.breadcrumb_step4_name"), wizardBreadcrumbStepNotPassedStyle);
				}
			
				if (wizardStep >= STEP5_WIZARD_FINISHED) {
					if (GUI.Button(breadcrumbStep5Rect, Translation.getTr("intro_wizard.breadcrumb_step5_name"), wizardBreadcrumbStepPassedStyle)) {
						wizardStep = STEP5_WIZARD_FINISHED;
						UpdateResolution();
					}
				} else {
					GUI.Label(breadcrumbStep5Rect, Translation.getTr("intro_wizard.breadcrumb_step5_name"), wizardBreadcrumbStepNotPassedStyle);
				}
				break;
		
		} // switch
		
	
	} // DoMyWindow ()
	
	/// <summary>
	/// Coroutine that asks the FrameManager to open the registration URL from CollectAndSendData
	/// and moves the wizard to step 5 at once. It then waits one frame before clearing
	/// createAccountStarted, so the step 4 buttons stay disabled through the click's frame.
	/// </summary>
	IEnumerator CreateLimitedAccount() {
		createAccountStarted = true;
		
		FrameManagerScript frm = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
		CollectAndSendData casd = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
		// If either component is missing, no URL is opened but the wizard still moves to step 5.
		if (frm != null && casd != null) {
			frm.RequestWindowedAndOpenURL(casd.GetRegisterAccountURL());
		}
		
		wizardStep = STEP5_WIZARD_FINISHED;
		UpdateResolution();
		
		// yield return null resumes on the next frame.
		yield return null;
		
		createAccountStarted = false;
	}
	
	/// <summary>
	/// Marks a purchase in progress, clears allowPeriodExpired, asks ApplicationManager to update
	/// the account, and hands off to WaitBuyingComplete.
	/// </summary>
	void BuyPremiumAccount() {
		print("Buy Account");
		buyAccountStarted = true;
		
		allowPeriodExpired = false;
		applicationManagerScript.UpdateAccount();
		
		StartCoroutine(WaitBuyingComplete());
	}
	
	IEnumerator WaitBuyingComplete() {
		// Checks ten times a second; while updatingAccount stays true, the coroutine keeps waiting
		// and buyAccountStarted stays set.
		while (applicationManagerScript.updatingAccount == true) {
			yield return new WaitForSeconds (0.1f);
		}
		
		// On a failed transaction the wizard stays on its current step and only the controls are
		// re-enabled.
		if (transactionOK == true) {
			wizardStep = STEP5_WIZARD_FINISHED;
			UpdateResolution();
		}
		
		buyAccountStarted = false;
	}
	
	/// <summary>
	/// Records in FrameManager that the wizard was shown, so Update takes the finish path next
	/// time, then destroys the object. Destroy takes effect only after the current update loop, so
	/// the lines after it still run.
	/// </summary>
	void WizardFinished() {
		wizardFinishedStarted = true;
		FrameManagerScript frm = GameObject.Find("FrameManager").GetComponent<FrameManagerScript>();
		frm.setWizardHasBeenDisplayed();
		// With an empty userID the GUI is switched off before getUsername is set, because OnGUI
		// clears that flag through HideTheOtherWindows only while enableGUI is true.
		if (applicationManagerScript.userID != string.Empty) {
			live = false;
			Destroy(gameObject);
		} else {
			enableGUI = false;
			collectAndSendDataScript.getUsername = true;
			live = false;
			Destroy(gameObject);
		}
		wizardFinishedStarted = false;
		
	}

	/// <summary>
	/// Looks up CollectAndSendData by name on each call and clears its getUsername flag if set,
	/// holding that request off while the wizard is on screen.
	/// </summary>
	void HideTheOtherWindows() {
		// Get Username?
		collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
		if (collectAndSendDataScript != null && collectAndSendDataScript.getUsername == true) {
			collectAndSendDataScript.getUsername = false;
		}
	}
	
	///////////////////////////////////////// UPDATE RESOLUTION //////////////////////////////////
	
	public void UpdateResolution() {
		
		if (canStart) {
			
			WizardBackgroundRect = new Rect (0, 0, Screen.width, Screen.height);
			
			// BREADCRUMB and TESTIMONIAL
			
			int extra_overlap = 21;
			int breadcrumb_y = 20;
			// The row is centred as if steps 2, 4 and 5 all had the step 2 texture width. With a
			// 1280-px screen, a step 1 width of 200 and a step 2 width of 180, the row spans 200 +
			// 3 × (180 − 21) = 677 px, so step 1 starts at (1280 − 677) / 2 = 301.5. Each later
			// segment starts 21 px before the previous one ends.
			breadcrumbStep1Rect = new Rect((Screen.width - wizardBreadcrumbStep1Passed.width - 3 * (wizardBreadcrumbStep2Passed.width - extra_overlap)) * 0.5f, breadcrumb_y, wizardBreadcrumbStep1Passed.width, wizardBreadcrumbStep1Passed.height);
			breadcrumbStep2Rect = new Rect(breadcrumbStep1Rect.xMax - extra_overlap, breadcrumb_y, wizardBreadcrumbStep2Passed.width, wizardBreadcrumbStep2Passed.height);
			breadcrumbStep4Rect = new Rect(breadcrumbStep2Rect.xMax - extra_overlap, breadcrumb_y, wizardBreadcrumbStep4Passed.width, wizardBreadcrumbStep4Passed.height);
			breadcrumbStep5Rect = new Rect(breadcrumbStep4Rect.xMax - extra_overlap, breadcrumb_y, wizardBreadcrumbStep5Passed.width, wizardBreadcrumbStep5Passed.height);

			// SET DEFAULT SKIN
			builtInSkin = applicationManagerScript.builtinSkin;
			builtInSkin.font = applicationManagerScript.normalFont;
			
			// CHANGE STYLE
			builtInSkin.GetStyle("Label").font = applicationManagerScript.normalFont;
			builtInSkin.GetStyle("Label").alignment = TextAnchor.MiddleCenter;
			builtInSkin.GetStyle("Label").wordWrap = true;
			
			// TESTIMONIAL BACKGROUND
			testimonialStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			testimonialStyle.fontSize = 15;
			testimonialStyle.fontStyle = FontStyle.Italic;
			testimonialStyle.alignment = TextAnchor.MiddleLeft;
			testimonialStyle.padding = new RectOffset(10, 10, 10, 10);
			
			// These Window-based styles use one texture in every state, so their background does
			// not change on hover or focus.
			testimonialBackgroundStyle = new GUIStyle(builtInSkin.GetStyle("Window"));
			testimonialBackgroundStyle.onNormal.background = wizardTestimonialBackground;
			testimonialBackgroundStyle.onHover.background = wizardTestimonialBackground;
			testimonialBackgroundStyle.onFocused.background = wizardTestimonialBackground;
			testimonialBackgroundStyle.normal.background = wizardTestimonialBackground;
			testimonialBackgroundStyle.hover.background = wizardTestimonialBackground;
			testimonialBackgroundStyle.focused.background = wizardTestimonialBackground;
			
			// WIZARD BACKGROUND
			wizardBackgroundStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			wizardBackgroundStyle.onNormal.background = windowBackTexture;
			wizardBackgroundStyle.onHover.background = windowBackTexture;
			wizardBackgroundStyle.onFocused.background = windowBackTexture;
			wizardBackgroundStyle.normal.background = windowBackTexture;
			wizardBackgroundStyle.hover.background = windowBackTexture;
			wizardBackgroundStyle.focused.background = windowBackTexture;
			
			// WIZARD MAIN WINDOW
			windowWizardStyle = new GUIStyle(builtInSkin.GetStyle("Window"));
			windowWizardStyle.onNormal.background = wizardBackground;
			windowWizardStyle.onHover.background = wizardBackground;
			windowWizardStyle.onFocused.background = wizardBackground;
			windowWizardStyle.normal.background = wizardBackground;
			windowWizardStyle.hover.background = wizardBackground;
			windowWizardStyle.focused.background = wizardBackground;
			
			// Paints the zero-alpha texture, so the breadcrumb window shows no visible frame.
			transparentStyle = new GUIStyle(builtInSkin.GetStyle("Window"));
			transparentStyle.onNormal.background = windowTransparentTexture;
			transparentStyle.onHover.background = windowTransparentTexture;
			transparentStyle.onFocused.background = windowTransparentTexture;
			transparentStyle.normal.background = windowTransparentTexture;
			transparentStyle.hover.background = windowTransparentTexture;
			transparentStyle.focused.background = windowTransparentTexture;
			
			// BREADCRUMB STYLES
			wizardBreadcrumbStartPassedStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
			wizardBreadcrumbStartPassedStyle.fontSize = 20;
			wizardBreadcrumbStartPassedStyle.onNormal.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.onHover.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.onFocused.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.onActive.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.normal.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.hover.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.focused.background = wizardBreadcrumbStep1Passed;
			wizardBreadcrumbStartPassedStyle.active.background = wizardBreadcrumbStep1Passed;
			
			wizardBreadcrumbStepPassedStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
			wizardBreadcrumbStepPassedStyle.fontSize = 20;
			wizardBreadcrumbStepPassedStyle.onNormal.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.onHover.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.onFocused.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.onActive.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.normal.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.hover.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.focused.background = wizardBreadcrumbStep2Passed;
			wizardBreadcrumbStepPassedStyle.active.background = wizardBreadcrumbStep2Passed;
			
			// Label-based, so steps not yet reached cannot be clicked.
			wizardBreadcrumbStepNotPassedStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			wizardBreadcrumbStepNotPassedStyle.onNormal.background = wizardBreadcrumbStep2NotPassed;
			wizardBreadcrumbStepNotPassedStyle.onHover.background = wizardBreadcrumbStep2NotPassed;
			wizardBreadcrumbStepNotPassedStyle.onFocused.background = wizardBreadcrumbStep2NotPassed;
			wizardBreadcrumbStepNotPassedStyle.normal.background = wizardBreadcrumbStep2NotPassed;
			wizardBreadcrumbStepNotPassedStyle.hover.background = wizardBreadcrumbStep2NotPassed;
			wizardBreadcrumbStepNotPassedStyle.focused.background = wizardBreadcrumbStep2NotPassed;
			
			// LABEL STYLES
			centeredStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			centeredStyle.alignment = TextAnchor.MiddleCenter;
			
			messageLabelStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			messageLabelStyle.alignment = TextAnchor.MiddleLeft;
			
			// BUTTON STYLES
			OKButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
			OKButtonStyle.font = applicationManagerScript.normalFont;
			OKButtonStyle.fontSize = 20;
			
			// FORM STYLES
			formLabelStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			formLabelStyle.alignment = TextAnchor.MiddleLeft;
			formLabelStyle.fontSize = 18;
			
			titleLabelStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
			titleLabelStyle.font = applicationManagerScript.normalFont;
			titleLabelStyle.fontSize = 30;
			titleLabelStyle.alignment = TextAnchor.MiddleLeft;
			titleLabelStyle.fontStyle = FontStyle.Bold;
			
			// WINDOW SIZE AND SHAPE
		
			int pixel = 0;
			float height = 0.0f;
		
			switch (wizardStep) {
				case STEP1_HELLO:
					// WINDOW MAIN
					windowRect = new Rect( (Screen.width - 512) * 0.5f, (Screen.height - 270) * 0.5f, 512.0f, 270.0f);

					// WINDOW ELEMENTS
					pixel = 10;
					// pixel is a 10-px margin inside the window, and the title takes a 60-px band
					// at the top.
					TitleLabelRect = new Rect(pixel, pixel, windowRect.width - 2 * pixel, 60);
					// The button gets 8 px more than its text needs in each direction.
					Vector2 buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step1_ok_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					OKButtonRect = new Rect( pixel, windowRect.height - pixel - buttonSize.y, buttonSize.x, buttonSize.y);
					// The message fills the space between title and button. If the button is 40 px
					// high, it sits at y = 270 − 10 − 40 = 220, and the message spans y = 80 to
					// 210, a height of 220 − 70 − 20 = 130.
					messageLabelRect = new Rect( pixel, TitleLabelRect.yMax + pixel, windowRect.width - 2 * pixel, OKButtonRect.y - TitleLabelRect.yMax - 2 * pixel);
					
					// TESTIMONIAL
					testimonialText = Translation.getTr("intro_wizard.testimonial1");
					// Top padding of half the upper-quote height keeps the text clear of the quote
					// image, which straddles the top edge.
					testimonialStyle.padding = new RectOffset(10, 10, (int)(wizardTestimonialUpperQuotes.height * 0.5f), 10);
					height = testimonialStyle.CalcHeight(new GUIContent(testimonialText), windowRect.width);
					// Centres the testimonial in the gap below the window. On a 720-px screen the
					// 270-px window ends at 495, so an 80-px testimonial starts at 495 + (720 −
					// 495 − 80) / 2 = 567.5.
					testimonialLabelRect = new Rect( windowRect.x, windowRect.yMax + (Screen.height - windowRect.yMax - height) * 0.5f, windowRect.width, height);
					// The upper quote sits 15 px left of the label, centred on its top edge; the
					// lower quote extends 15 px past the right edge and 15 px below the bottom
					// edge.
					testimonialUpperQuotesRect = new Rect( testimonialLabelRect.x - 15.0f, testimonialLabelRect.y - wizardTestimonialUpperQuotes.height * 0.5f, wizardTestimonialUpperQuotes.width, wizardTestimonialUpperQuotes.height);
					testimonialLowerQuotesRect = new Rect( testimonialLabelRect.xMax + 15.0f - wizardTestimonialLowerQuotes.width, testimonialLabelRect.yMax - wizardTestimonialLowerQuotes.height + 15.0f, wizardTestimonialLowerQuotes.width, wizardTestimonialLowerQuotes.height);
			
					// Replaces the OK style only after the button size was measured with the
					// earlier one; this one sets textures but no font.
					OKButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					OKButtonStyle.normal.background = wizardOKNormal;
					OKButtonStyle.active.background = wizardOKPressed;
					OKButtonStyle.focused.background = wizardOKNormal;
					OKButtonStyle.hover.background = wizardOKNormal;
					OKButtonStyle.fontSize = 20;
				
					functionButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					functionButtonStyle.normal.background = wizardFunctionNormal;
					functionButtonStyle.active.background = wizardFunctionPressed;
					functionButtonStyle.focused.background = wizardFunctionNormal;
					functionButtonStyle.hover.background = wizardFunctionNormal;
					functionButtonStyle.fontSize = 20;
					functionButtonStyle.normal.textColor = Color.black;
					functionButtonStyle.active.textColor = Color.black;
					functionButtonStyle.focused.textColor = Color.black;
					functionButtonStyle.hover.textColor = Color.black;
					break;
					
				case STEP2_DO_YOU_HAVE_MWM:
					// WINDOW MAIN
					windowRect = new Rect( (Screen.width - 512) * 0.5f, (Screen.height - 270) * 0.5f, 512.0f, 270.0f);

					// WINDOW ELEMENTS
					pixel = 10;
					TitleLabelRect = new Rect(pixel, pixel, windowRect.width - 2 * pixel, 60);
					// The function button is also measured with the OK style and placed 10 px
					// right of the OK button on the same row.
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step2_ok_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					OKButtonRect = new Rect( pixel, windowRect.height - pixel - buttonSize.y, buttonSize.x, buttonSize.y);
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step2_function_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					functionButtonRect = new Rect( OKButtonRect.xMax + pixel, OKButtonRect.y, buttonSize.x, buttonSize.y);
					// The message is 70% of the window wide minus margins, 512 × 0.7 − 20 = 338.4
					// px, leaving the right side for the headset image.
					messageLabelRect = new Rect( pixel, TitleLabelRect.yMax + pixel, windowRect.width * 0.7f - 2 * pixel, OKButtonRect.y - TitleLabelRect.yMax - 2 * pixel);
					// The headset's right edge sits 40 px past the window's right edge and its top
					// 15 px above the window.
					ImageLabelRect = new Rect(windowRect.xMax + 40.0f - wizardHeadsetImage.width, windowRect.y - 15.0f, wizardHeadsetImage.width, wizardHeadsetImage.height);
			
					// TESTIMONIAL
					testimonialText = Translation.getTr("intro_wizard.testimonial2");
					testimonialStyle.padding = new RectOffset(10, 10, (int)(wizardTestimonialUpperQuotes.height * 0.5f), 10);
					height = testimonialStyle.CalcHeight(new GUIContent(testimonialText), windowRect.width);
					testimonialLabelRect = new Rect( windowRect.x, windowRect.yMax + (Screen.height - windowRect.yMax - height) * 0.5f, windowRect.width, height);
					testimonialUpperQuotesRect = new Rect( testimonialLabelRect.x - 15.0f, testimonialLabelRect.y - wizardTestimonialUpperQuotes.height * 0.5f, wizardTestimonialUpperQuotes.width, wizardTestimonialUpperQuotes.height);
					testimonialLowerQuotesRect = new Rect( testimonialLabelRect.xMax + 15.0f - wizardTestimonialLowerQuotes.width, testimonialLabelRect.yMax - wizardTestimonialLowerQuotes.height + 15.0f, wizardTestimonialLowerQuotes.width, wizardTestimonialLowerQuotes.height);
			
					functionButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					functionButtonStyle.normal.background = wizardFunctionNormal;
					functionButtonStyle.active.background = wizardFunctionPressed;
					functionButtonStyle.focused.background = wizardFunctionNormal;
					functionButtonStyle.hover.background = wizardFunctionNormal;
					functionButtonStyle.fontSize = 20;
					functionButtonStyle.normal.textColor = Color.black;
					functionButtonStyle.active.textColor = Color.black;
					functionButtonStyle.focused.textColor = Color.black;
					functionButtonStyle.hover.textColor = Color.black;
					
					OKButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					OKButtonStyle.normal.background = wizardOKNormal;
					OKButtonStyle.active.background = wizardOKPressed;
					OKButtonStyle.focused.background = wizardOKNormal;
					OKButtonStyle.hover.background = wizardOKNormal;
					OKButtonStyle.fontSize = 20;
					break;
					
				case STEP3_DO_YOU_HAVE_ACCOUNT:
					// Step 3 does not set windowRect; it places its controls at fractions of the
					// current windowRect, including its x and y, with a 6-px height margin instead
					// of 8.
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.get_account_message_next")));
					OKButtonRect = new Rect(windowRect.x + 0.52f * windowRect.width, windowRect.y + 0.75f * windowRect.height, buttonSize.x + 10.0f, buttonSize.y + 6.0f);
					
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.get_account_message_function")));
					// The x is chosen so that this button ends at 48% of the window width, while
					// the OK button starts at 52%, leaving a gap around the centre.
					functionButtonRect = new Rect( windowRect.x + 0.48f * windowRect.width - buttonSize.x - 10.0f, windowRect.y + 0.75f * windowRect.height, buttonSize.x + 10.0f, buttonSize.y + 6.0f);
					
					// The message spans the middle half of the width, starting 15% down, at half
					// the window's height.
					messageLabelRect = new Rect(windowRect.x + 0.25f * windowRect.width, windowRect.y + 0.15f * windowRect.height, windowRect.width * 0.5f, 0.5f * windowRect.height);
					break;
				
				case STEP4_BUY_PREMIUM_ACCOUNT:
					// WINDOW MAIN
					windowRect = new Rect( (Screen.width - 512) * 0.5f, (Screen.height - 270) * 0.5f, 512.0f, 270.0f);

					// WINDOW ELEMENTS
					pixel = 10;
					TitleLabelRect = new Rect(pixel, pixel, windowRect.width - 2 * pixel, 60);
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step4_ok_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					OKButtonRect = new Rect( pixel, windowRect.height - pixel - buttonSize.y, buttonSize.x, buttonSize.y);
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step4_function_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					functionButtonRect = new Rect( OKButtonRect.xMax + pixel, OKButtonRect.y, buttonSize.x, buttonSize.y);
					messageLabelRect = new Rect( pixel, TitleLabelRect.yMax + pixel, windowRect.width * 0.7f - 2 * pixel, OKButtonRect.y - TitleLabelRect.yMax - 2 * pixel);
			
					// The account image's right edge sits 50 px past the window's right edge and
					// its bottom 20 px below the window.
					ImageLabelRect = new Rect(windowRect.xMax + 50.0f - wizardAccountHead.width, windowRect.yMax + 20.0f - wizardAccountHead.height, wizardAccountHead.width, wizardAccountHead.height);
			
					// TESTIMONIAL
					testimonialText = Translation.getTr("intro_wizard.testimonial3");
					testimonialStyle.padding = new RectOffset(10, 10, (int)(wizardTestimonialUpperQuotes.height * 0.5f), 10);
					height = testimonialStyle.CalcHeight(new GUIContent(testimonialText), windowRect.width);
					testimonialLabelRect = new Rect( windowRect.x, windowRect.yMax + (Screen.height - windowRect.yMax - height) * 0.5f, windowRect.width, height);
					testimonialUpperQuotesRect = new Rect( testimonialLabelRect.x - 15.0f, testimonialLabelRect.y - wizardTestimonialUpperQuotes.height * 0.5f, wizardTestimonialUpperQuotes.width, wizardTestimonialUpperQuotes.height);
					testimonialLowerQuotesRect = new Rect( testimonialLabelRect.xMax + 15.0f - wizardTestimonialLowerQuotes.width, testimonialLabelRect.yMax - wizardTestimonialLowerQuotes.height + 15.0f, wizardTestimonialLowerQuotes.width, wizardTestimonialLowerQuotes.height);
			
					functionButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					functionButtonStyle.normal.background = wizardFunctionNormal;
					functionButtonStyle.active.background = wizardFunctionPressed;
					functionButtonStyle.focused.background = wizardFunctionNormal;
					functionButtonStyle.hover.background = wizardFunctionNormal;
					functionButtonStyle.fontSize = 20;
					functionButtonStyle.normal.textColor = Color.black;
					functionButtonStyle.active.textColor = Color.black;
					functionButtonStyle.focused.textColor = Color.black;
					functionButtonStyle.hover.textColor = Color.black;
					
					OKButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					OKButtonStyle.normal.background = wizardOKNormal;
					OKButtonStyle.active.background = wizardOKPressed;
					OKButtonStyle.focused.background = wizardOKNormal;
					OKButtonStyle.hover.background = wizardOKNormal;
					OKButtonStyle.fontSize = 20;
			
					// Step 4 also builds the payment and text-field styles; the text field uses
					// the active texture when focused and black text in all four states set.
					paymentFieldStyle = new GUIStyle(builtInSkin.GetStyle("Label"));
					paymentFieldStyle.normal.background = wizardAccountPayment;
					paymentFieldStyle.active.background = wizardAccountPayment;
					paymentFieldStyle.focused.background = wizardAccountPayment;
					paymentFieldStyle.hover.background = wizardAccountPayment;
			
					textFieldStyle = new GUIStyle(builtInSkin.GetStyle("TextField"));
					textFieldStyle.normal.background = wizardTextFieldNormal;
					textFieldStyle.active.background = wizardTextFieldActive;
					textFieldStyle.focused.background = wizardTextFieldActive;
					textFieldStyle.hover.background = wizardTextFieldNormal;
					textFieldStyle.normal.textColor = Color.black;
					textFieldStyle.active.textColor = Color.black;
					textFieldStyle.focused.textColor = Color.black;
					textFieldStyle.hover.textColor = Color.black;
					textFieldStyle.fontSize = 20;
			
					messageLabelStyle.alignment = TextAnchor.MiddleLeft;
					break;
				
				case STEP5_WIZARD_FINISHED:
					// WINDOW MAIN
					windowRect = new Rect( (Screen.width - 512) * 0.5f, (Screen.height - 256) * 0.5f, 512.0f, 256.0f);

					// WINDOW ELEMENTS
					pixel = 10;
					// Step 5 uses a 256-px-high window and sets only the title, OK and message
					// rects.
					TitleLabelRect = new Rect(pixel, pixel, windowRect.width - 2 * pixel, 60);
					buttonSize = OKButtonStyle.CalcSize(new GUIContent(Translation.getTr("intro_wizard.step5_ok_button")));
					buttonSize.y += 8.0f; buttonSize.x += 8.0f;
					OKButtonRect = new Rect( pixel, windowRect.height - pixel - buttonSize.y, buttonSize.x, buttonSize.y);
					messageLabelRect = new Rect( pixel, TitleLabelRect.yMax + pixel, windowRect.width - 2 * pixel, OKButtonRect.y - TitleLabelRect.yMax - 2 * pixel);
			
					OKButtonStyle = new GUIStyle(builtInSkin.GetStyle("Button"));
					OKButtonStyle.normal.background = wizardOKNormal;
					OKButtonStyle.active.background = wizardOKPressed;
					OKButtonStyle.focused.background = wizardOKNormal;
					OKButtonStyle.hover.background = wizardOKNormal;
					OKButtonStyle.fontSize = 20;
					break;
					
		} // switch
		
	} // if can start
		} // UpdateResolution()
	
	/// <summary>
	/// Clears live and destroys the wizard object when the application quits.
	/// </summary>
	void OnApplicationQuit () {
		live = false;
		Destroy(gameObject);
	}

	public bool IsValidEmail( string s )
	{
		Regex rEMail = new Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);
		return rEMail.IsMatch(s);
	}

} // Class IntroWizard
