/*
 * A button that shows the current value and, when clicked, opens a scrollable list of values below
 * it. A click on an entry sets it as the current value and reports the list id and entry index
 * through the callback. Moving the mouse away from the open list closes it. SetRect must be called
 * before Display, and LoadValues supplies the entries.
 */
using UnityEngine;

// a simple custom dropdown list
public class DropDownList : CustomGUIElement {
	
	private	Rect 	containerRect;
	private	string	currentValue	= string.Empty;
	private	GUIStyle	buttonStyle;
	private bool 	showValues;
	
	private Vector2 scrollPosition;
	
	private	Rect		visibleListRect;
	private	Rect		entireListRect;
	
	private	float		scrollbarFixedWidth	= 15f;
	private	int			numberOfDisplayedLines	= -1;
	private	int			textLineHeight;
	private	string[]	valueList;
	private	int			id				= -1;
	private	DropDownListEvent	callbackInstance;
	
	public	DropDownList(GUIStyle styleForText, int numberOfDisplayedValues, int  _id, DropDownListEvent _callbackInstance){
		buttonStyle   				= new GUIStyle(styleForText);
		numberOfDisplayedLines	 	= numberOfDisplayedValues;
		// Each row is the font size plus 6 px tall, for example 20 px for a 14 pt font.
		textLineHeight				= buttonStyle.fontSize + 6;
		callbackInstance			= _callbackInstance;
		id							= _id;
		
		Texture2D blackTexture		= new Texture2D(1,1);
		blackTexture.SetPixel(1,1,Color.black);
		blackTexture.Apply();
		
		Texture2D blueTexture		= new Texture2D(1,1);
		blueTexture.SetPixel(1,1,Color.blue);
		blueTexture.Apply();
		
        // Rows show black normally and blue when hovered or pressed.
        buttonStyle.normal.background = blackTexture;
        buttonStyle.onNormal.background = blackTexture;
        buttonStyle.hover.background = blueTexture;
        buttonStyle.onHover.background = blueTexture;
        buttonStyle.active.background = blueTexture;
        buttonStyle.onActive.background = blueTexture;

	}
	
	public bool Active{
		get{return showValues;}
	}
	
	public	void Display(){
		if(GUI.Button( containerRect, currentValue, GUI.skin.GetStyle("TextField"))){
			showValues	= true;
		}
		
		if(showValues){
			
			scrollPosition	= GUI.BeginScrollView(visibleListRect, scrollPosition	, entireListRect);
			
			entireListRect.height = 0;
			int i	= 0;
			foreach(string str in valueList){
				// The loop stops at the clicked entry, so i is that entry's index in valueList.
				if(GUI.Button(new Rect(0, i * textLineHeight, containerRect.width, textLineHeight), str, buttonStyle)){
					showValues	= false;
					
					currentValue	= str;
					
					if(callbackInstance != null){
						callbackInstance(id,i);
					}
					break;
					
				}
				
				i++;
			}
			
			entireListRect.height = i * textLineHeight ;
			GUI.EndScrollView();
			
			// Input.mousePosition counts y from the bottom, so the rect is flipped to match. Its
			// height of displayed lines plus 2 also covers the button above the list.
			if(!(new Rect(visibleListRect.x, Camera.main.pixelHeight - visibleListRect.yMax, visibleListRect.width, (numberOfDisplayedLines + 2) * textLineHeight).Contains(Input.mousePosition))){
				showValues	= false;
			}
			
		}//end  if(showValues)
	}
	
	public void LoadValues(string[] _values , int _currentState){
		if(_values == null || _values.Length == 0){  return; }
		
		valueList	= _values;
		
		// An index past the end falls back to the first value; null or empty lists are ignored and
		// keep the old values.
		if(_currentState > valueList.Length - 1){_currentState = 0;}
		currentValue = valueList[_currentState];
		
		// With fewer values than lines, the visible list shrinks to fit them, and SetRect rebuilds
		// visibleListRect.
		if(valueList.Length < numberOfDisplayedLines){
			numberOfDisplayedLines	= valueList.Length;
			
			SetRect(containerRect);
		}
		
	}
	
	public	void SetRect(Rect _containerRect){
		containerRect		= _containerRect;
		visibleListRect		= new Rect(containerRect.x, containerRect.yMax, containerRect.width + scrollbarFixedWidth, numberOfDisplayedLines * textLineHeight);
	}
	public	Rect GetRect(){
		return containerRect;
	}
	
}
