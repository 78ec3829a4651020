/*
 * Draws a tabbed panel with Unity's immediate-mode GUI: a row or column of tab buttons beside a
 * bordered, scrollable content area that shows the selected tab's HTMLText. SetRectangles must be
 * called first, because LoadTabContent lays out each tab's text against the inner content
 * rectangle and places its button through AddTabToGUI relative to the container. Tabs live in five
 * parallel ArrayLists kept aligned by index, with indexTabSelected pointing into them. Display is
 * meant to run on every OnGUI pass; it handles one-finger drag scrolling, draws the current
 * content and switches tabs when a button is clicked.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This Class is used to create menus with differents tabs, when selecting
//  a tab, a new content will appear at the editable zone
/// </summary>
public class MenuWithTabs
{
	#region Enums
	
	/// <summary>
	/// Location of tabs relative to content rectangle
	/// </summary>
	public enum TabsPosition
	{
		UP = 1,
		LEFT = 2,
		DOWN = 3,
		RIGHT = 4,
	}
	
	public enum ShiftDirection
	{
		TO_TOP = 1,
		TO_LEFT = 2,
		TO_BOTTOM = 3,
		TO_RIGHT = 4,
	}
	
	
	#endregion
	
	
	/// <summary>
	/// Read in AddTabToGUI to decide where the buttons go; UP and DOWN share one branch, while LEFT
	/// and RIGHT each have their own.
	/// </summary>
	private TabsPosition tabPosition;
	 
	
	private Rect containerRectangle;
	
	private Rect tabContentRectangle;
	private Rect tabContentInnerRectangle;
	/// <summary>
	/// The inner rectangle narrowed further so laid-out text leaves room for the vertical
	/// scrollbar; HTMLText uses it as its layout area.
	/// </summary>
	private Rect tabContentInnerEffectiveRectangle;
	
	/// <summary>
	/// Thickness of the tab strip, computed in AddTabToGUI from the gap between container and
	/// content and reused by resizeTabRects.
	/// </summary>
	private float tabRectangleSize;
	private GUIStyle tabSelectedStyle;
	private GUIStyle tabUnselectedStyle;
	private GUIStyle tabContentStyle; // Style of the tab's content rectangle
	private GUIStyle containerStyle;
	
	/// <summary>
	/// Parallel lists indexed alike: names, raw texts, button rectangles (boxed Rect values),
	/// selected flags and HTMLText objects. Every add, remove or clear must touch all of them at
	/// the same index.
	/// </summary>
	private ArrayList tabNames = new ArrayList();
	private ArrayList tabContents = new ArrayList();
	private ArrayList tabNamesRect = new ArrayList();
	private ArrayList tabSelected = new ArrayList();
	private ArrayList tabHTMLContents = new ArrayList();
	
	/// <summary>
	/// Set while a tab is loaded or removed; Display draws nothing while it is true.
	/// </summary>
	private bool loadingContent = false;
	
	private int indexTabSelected = 0; // Selected tab
	
	private GUISkin templateSkin;
	private LinkOnClick linkOnClick;
	
	// Tab skin styles
	private int textInContentRectPadding = 1;
	/// <summary>
	/// Subtracted, together with 4 more pixels, from the inner width to get the text layout width.
	/// </summary>
	private int scrollbarThumbWidth = 14;
	

	
	/// <summary>
	/// Create the basic elements of the MenuWithTabs, you must set
	/// the rectangles to define where all elements are located.
	/// SCROLLBARS ARE NOT SET BY DEFAULT
	/// </summary>
	public MenuWithTabs(TabsPosition tabPositionRelativeToContent,
	                    GUISkin referenceSkin, int textInContentRectPadd, LinkOnClick linkOnClickCallback,
	                    Font smallUnselected, Font largeSelected)
	{
		linkOnClick = linkOnClickCallback;
	
		
		textInContentRectPadding = textInContentRectPadd;
		
		templateSkin = referenceSkin;
	
		tabPosition = tabPositionRelativeToContent;
		
		
		// construct selected tab texture
		Color fillColor = new Color(0.0f, 0.0f, 0.0f, 0.30f);
		Color borderColor = new Color(0.7f, 0.7f, 0.7f, 0.70f);
		
		// Builds a 12x12 texture: every pixel gets the fill, then rows y=0 and y=11 and column x=0
		// get the border color, so the right edge keeps the fill. Apply uploads the pixels;
		// without it the SetPixel changes would not be shown.
		Texture2D tabFondSelected = new Texture2D(12, 12, TextureFormat.RGBA32, false);
		
		// Fill the texture with the color
		for (int i=0; i<12;i++)
		{
			for (int j=0; j<12;j++)
			{
				tabFondSelected.SetPixel(i,j,fillColor);
			}
		}
		
		// Color the border
		for (int i=0; i<12;i++)
		{
		
			tabFondSelected.SetPixel(i,0,borderColor);
			tabFondSelected.SetPixel(i,11,borderColor);
		
			tabFondSelected.SetPixel(0,i,borderColor);
			
		}
		tabFondSelected.Apply();
		
		
		// construct unselected tab texture
		fillColor = new Color(0.3f,0.3f,0.3f,0.3f);
		// Unselected tabs get a lighter grey fill and a fainter border than selected ones, built
		// the same way.
		borderColor = new Color(0.6f,0.6f,0.6f,0.3f);
		 
		Texture2D tabFondUnselected = new Texture2D(12, 12, TextureFormat.RGBA32, false);
		
		// Fill the texture with the color
		for (int i=0; i<12;i++)
		{
			for (int j=0; j<12;j++)
			{
				tabFondUnselected.SetPixel(i,j,fillColor);
			}
		}
		
		// Color the border
		for (int i=0; i<12;i++)
		{
		
			tabFondUnselected.SetPixel(i,0,borderColor);
			tabFondUnselected.SetPixel(i,11,borderColor);
		
			tabFondUnselected.SetPixel(0,i,borderColor);
			
		}
		tabFondUnselected.Apply(); 
		 
		 	
		// Styles are copied from the skin, so changing backgrounds or fonts here leaves the skin's
		// own TextField and Button styles untouched.
		tabContentStyle = new GUIStyle(referenceSkin.GetStyle("TextField"));
		containerStyle = new GUIStyle(referenceSkin.GetStyle("TextField"));
		
		tabUnselectedStyle = new GUIStyle(referenceSkin.GetStyle("Button"));
		// The same texture for normal, hover and active, so an unselected tab keeps its look when
		// hovered or pressed.
		tabUnselectedStyle.normal.background = tabFondUnselected;
		tabUnselectedStyle.hover.background = tabFondUnselected;
		tabUnselectedStyle.active.background = tabFondUnselected;
		
		tabSelectedStyle = new GUIStyle(referenceSkin.GetStyle("Button"));
		tabSelectedStyle.normal.background = tabFondSelected;
		tabSelectedStyle.hover.background = tabFondSelected;
		tabSelectedStyle.active.background = tabFondSelected;
		// Selected tab text is two sizes larger than the unselected size taken from the skin's
		// Button style.
		tabSelectedStyle.fontSize = tabUnselectedStyle.fontSize + 2;
		
		// A null font keeps the skin's Button font for that state.
		if (smallUnselected != null)
			tabUnselectedStyle.font = smallUnselected;
		if (largeSelected != null)
			tabSelectedStyle.font = largeSelected;
	}
	
	/// <summary>
	/// Set a rectangle that contains the three elements:
	/// Container, Tabs rectangles, Content rectangle
	/// </summary>
	public bool SetRectangles(Rect containerRect, Rect tabContentRect)
	{
		// Accepts the layout only if the content rectangle lies fully inside the container;
		// otherwise it logs both and returns false, leaving the earlier rectangles unchanged.
		if (tabContentRect.x >= containerRect.x && tabContentRect.y >= containerRect.y
			&& tabContentRect.xMax <= containerRect.xMax && tabContentRect.yMax <= containerRect.yMax)
		{
			
			// Sets common Rectangles
			containerRectangle = containerRect;
				
			tabContentRectangle = tabContentRect;
			// Worked example: padding 1 and a 300x200 content rectangle at (10,10) give an inner
			// rectangle at (11,11) of 297x198; the effective layout width below is then 297 - 14 -
			// 4 = 279.
			tabContentInnerRectangle = new Rect(tabContentRectangle.x + textInContentRectPadding, tabContentRectangle.y + textInContentRectPadding,
					tabContentRectangle.width - 1 *  textInContentRectPadding - 2, tabContentRectangle.height - 2 * textInContentRectPadding);
									 
			tabContentInnerEffectiveRectangle = tabContentInnerRectangle;
			tabContentInnerEffectiveRectangle.width = tabContentInnerRectangle.width - scrollbarThumbWidth - 4;
			return true;
		}
		
		Debug.Log("Error rectangles containerRect " + containerRect.ToString());
		Debug.Log("Error rectangles tabContentRect " + tabContentRect.ToString());
		return false;
	}
	
	
	// Shifts the rectangles by the specified distance
	public void ShiftRectangle (float distance, ShiftDirection direction)
	{	
		// Only TO_BOTTOM and TO_TOP move anything; TO_LEFT and TO_RIGHT match no case and change
		// nothing.
		switch (direction)
		{
		case ShiftDirection.TO_BOTTOM:
			
			containerRectangle.y += distance;
				
			tabContentRectangle.y += distance;
			
			tabContentInnerRectangle.y += distance;
			
			tabContentInnerEffectiveRectangle.y += distance;
									 
			Rect tab = new Rect();
			for (int i = 0; i < tabNamesRect.Count; i++) {
				
				// Rect is a struct, so the unboxed copy is changed and then stored back; without
				// the write-back the list would keep the old position.
				tab = (Rect)tabNamesRect[i];
				tab.y += distance;
				tabNamesRect[i] = tab;
				
			}
			
			break;
			
			
		case ShiftDirection.TO_TOP:
			
			containerRectangle.y -= distance;
				
			tabContentRectangle.y -= distance;
			
			tabContentInnerRectangle.y -= distance;
			
			tabContentInnerEffectiveRectangle.y -= distance;
		
			for (int i = 0; i < tabNamesRect.Count; i++) {
				
				
				// Reuses the tab variable declared in the TO_BOTTOM case, since all cases of a
				// switch share one scope.
				tab = (Rect)tabNamesRect[i];
				tab.y -= distance;
				tabNamesRect[i] = tab;
			}
			
			break;

			
		}
		
	}
	
	
	/// <summary>
	/// Load a tab and its header
	/// </summary>
	public bool LoadTabContent(string tabName, string tabContentText, GUIStyle plainTextStyle, GUIStyle linkTextStyle)
	{	
		loadingContent = true;
		// A name that already exists gets its text and HTMLText replaced in place and its button
		// rectangle recomputed at the same index, keeping the selection; a new name is appended.
		if (tabNames.Contains(tabName))
		{
			int index = tabNames.IndexOf(tabName);
			tabContents[index] = tabContentText;
			
			HTMLText htmlTab = new HTMLText(templateSkin, linkOnClick);
			htmlTab.LoadText(tabContentInnerEffectiveRectangle, tabContentText, plainTextStyle, linkTextStyle);
			
			htmlTab.LoadText(tabContentInnerEffectiveRectangle, tabContentText);
			
			tabHTMLContents[index] = htmlTab;
			
			// Passing the existing index makes AddTabToGUI overwrite that rectangle instead of
			// appending one.
			AddTabToGUI(tabName, index);
		}
		else
		{
			tabNames.Add(tabName);
			tabContents.Add(tabContentText);
			
			HTMLText htmlTab = new HTMLText(templateSkin, linkOnClick);
			htmlTab.LoadText(tabContentInnerEffectiveRectangle, tabContentText, plainTextStyle, linkTextStyle);
			tabHTMLContents.Add(htmlTab);
			
			// -1 tells AddTabToGUI to append both a rectangle and a selected flag.
			AddTabToGUI(tabName, -1);
		}
		loadingContent = false;
		
		
		return true;
	}
	
	private Vector2 scrollPosition;
	
	private bool touchDragActive = false;
	private Touch touch;
	private int touchCount = 0;
	
	
	/// <summary>
	/// Display tabs columns (non editable) and content (editable)
	/// </summary>
	public void Display()
	{
		
		if (!loadingContent)
		{
		
		touchCount = Input.touchCount;
			if (touchCount > 0)
			{
				touch = Input.touches[0];
				
				// Touch positions count y upward from the bottom of the screen while GUI
				// rectangles count down from the top, so y is flipped with the main camera's pixel
				// height before the hit test.
				if (tabContentInnerRectangle.Contains(new Vector2(touch.position.x, Camera.main.pixelHeight-touch.position.y)))
				{
					touchDragActive = true;
				}
				else touchDragActive = false;
				
				 
			} 
			else
			{
				touchDragActive = false;
			}
			
			if (touchDragActive && touch.phase == TouchPhase.Moved)
			{
				// Dragging adds the finger's vertical movement for this frame to the scroll
				// offset; a 12-pixel move upward raises scrollPosition.y by 12.
				scrollPosition.y += touch.deltaPosition.y;
			}
			
	        GUI.Label(tabContentRectangle, string.Empty, tabContentStyle);
	        // The viewport is the inner rectangle and the scrollable area is the selected
	        // HTMLText's own rectangle, so scrollbars appear when its text is larger than the
	        // viewport.
	        scrollPosition = GUI.BeginScrollView(tabContentInnerRectangle,
                scrollPosition, ((HTMLText)tabHTMLContents[indexTabSelected]).GetRect());
       		((HTMLText)tabHTMLContents[indexTabSelected]).Display();
	        GUI.EndScrollView();
			
	#region Render tabs title buttons
			
		if (tabNamesRect!=null && tabNamesRect.Count > 0)
		{   

	#region Render tabs headers (title) buttons
				for (int i = 0; i < tabNamesRect.Count; i++)
				{
					
					if (GUI.Button((Rect)tabNamesRect[i], tabNames[i].ToString(),
								getTabStyle((bool)tabSelected[i])))
					{
						// Runs before indexTabSelected changes, because resizeTabRects narrows the
						// tab at the old index and widens the clicked one.
						resizeTabRects(i);
							
						// Select the tab
						tabSelected[indexTabSelected] = false;
						tabSelected[i] = true;
						indexTabSelected = i;
						// Each switch shows the new tab from the top of its content.
						scrollPosition = Vector2.zero;
					}
				}
	#endregion
			
		//  END IF (tabNamesRect!=null~)
		}
		#endregion
		
		// END IF (!loadingContent)
		}
	// END DISPLAY	
	}
	
	public void ClearContent ()
	{
		tabNames.Clear();
		tabContents.Clear();
		tabNamesRect.Clear();
		tabSelected.Clear();
		tabHTMLContents.Clear();
		// The first tab loaded afterwards lands at index 0 and is flagged selected by AddTabToGUI,
		// matching this index.
		indexTabSelected = 0;
	}
	
	public bool RemoveTab (string tabName)
	{
		loadingContent = true;
		if (tabNames.Contains(tabName))
		{
			int index = tabNames.IndexOf(tabName);
			// Removed at the same index from all five lists so they stay aligned.
			tabNames.RemoveAt(index);
			tabContents.RemoveAt(index);
			tabNamesRect.RemoveAt(index);
			tabSelected.RemoveAt(index);
			tabHTMLContents.RemoveAt(index);
			
			// The selected tab stays selected; if it went, the one now in its place (or the last) is
			if (index < indexTabSelected || (indexTabSelected == tabNames.Count && indexTabSelected > 0))
				indexTabSelected--;
			// Skipped when the last tab has gone, since no flag is left to set.
			if (tabSelected.Count > 0)
				tabSelected[indexTabSelected] = true;
			
			RemoveTabFromGUI(tabName);
			loadingContent = false;
			return true;
		}
		loadingContent = false;
		return false;
	}
		
	
	/// <summary>
	/// A null argument keeps the current style; a non-null one is used as given, replacing the
	/// style built in the constructor.
	/// </summary>
	public void SetTabStyles(GUIStyle tabSelected, GUIStyle tabUnselected)
	{
		if (tabSelected != null)
			tabSelectedStyle = tabSelected;
		if (tabUnselected != null)
			tabUnselectedStyle = tabUnselected;
	}
	#region Private functions
	/// <summary>
	/// Auto set size and location of tabs and scrollbars depending
	/// on the location of content section
	/// </summary>
	private void AddTabToGUI(string tabName, int indexToReplace)
	{
		// Margin to the container Rect
		int marginTabs = 1;
		int verticalMarginBetweenTabs = 3;
		int tabTitleMargin = 10;
		Rect rectangle;
		switch (tabPosition)
		{
			
			case TabsPosition.LEFT:
				
				// Tab width spans from the container's left edge to the content's left edge, less
				// the margin, plus 1. Buttons are 40 high and stacked 43 apart below a 13-pixel
				// offset: with container.y at 0, the tab at index 2 sits at y = 3 + 10 + 43 * 2 =
				// 99.
				tabRectangleSize = tabContentRectangle.x - containerRectangle.x - 1 *  marginTabs + 1;
				
				if (indexToReplace < 0)
				{
					rectangle = new Rect(containerRectangle.x + marginTabs, 
							containerRectangle.y + verticalMarginBetweenTabs + tabTitleMargin+(40 + verticalMarginBetweenTabs) * (tabNamesRect.Count),
								tabRectangleSize, 40);
				}
			
				else
				{
					rectangle = new Rect(containerRectangle.x + marginTabs, 
							containerRectangle.y + verticalMarginBetweenTabs + tabTitleMargin +(40 + verticalMarginBetweenTabs) *indexToReplace,
								tabRectangleSize, 40);
				}
			break;
			
			case TabsPosition.RIGHT:
				
				tabRectangleSize = containerRectangle.xMax - tabContentRectangle.xMax - 1 *  marginTabs + 1;
				
				// RIGHT tabs start one pixel inside the content's right edge, so the two borders
				// overlap; the slot is chosen from the index as for LEFT.
				rectangle = new Rect(tabContentRectangle.xMax - 1,
						containerRectangle.y + verticalMarginBetweenTabs + tabTitleMargin + (40 + verticalMarginBetweenTabs) * ((indexToReplace < 0) ? tabNamesRect.Count : indexToReplace),
							tabRectangleSize, 40);
			break;
			
			default:
				// UP or DOWN: the tabs side by side, each as wide as its name
				if (tabPosition == TabsPosition.UP)
				{
					tabRectangleSize = tabContentRectangle.y - containerRectangle.y - 1 *  marginTabs + 1;
					rectangle = new Rect(0, containerRectangle.y + marginTabs, 0, tabRectangleSize);
				}
				else
				{
					tabRectangleSize = containerRectangle.yMax - tabContentRectangle.yMax - 1 *  marginTabs + 1;
					rectangle = new Rect(0, tabContentRectangle.yMax - 1, 0, tabRectangleSize);
				}
				
				// Width is the name's size in the selected style plus 10 pixels on each side, so a
				// name measuring 60 gives an 80-pixel tab.
				rectangle.width = tabSelectedStyle.CalcSize(new GUIContent(tabName)).x + 2 * tabTitleMargin;
				
				// A replaced tab keeps its x. A new tab starts 3 pixels after the last tab's right
				// edge, and the first starts 11 pixels in from the container's left edge (margin 1
				// plus title margin 10).
				if (indexToReplace >= 0)
					rectangle.x = ((Rect)tabNamesRect[indexToReplace]).x;
				else if (tabNamesRect.Count > 0)
					rectangle.x = ((Rect)tabNamesRect[tabNamesRect.Count - 1]).xMax + verticalMarginBetweenTabs;
				else
					rectangle.x = containerRectangle.x + marginTabs + tabTitleMargin;
			break;
		}
		
		if (indexToReplace < 0)
		{
		
			tabNamesRect.Add(rectangle);
	
			// The first tab added to an empty list starts out selected.
			if (tabNamesRect.Count == 1)
			{
				tabSelected.Add(true);
			}
			else
			{
				tabSelected.Add(false);
			}
		}
		else
		{
			tabNamesRect[indexToReplace] = rectangle;
		}
	}
	
	private void RemoveTabFromGUI (string tabName)
	{
	}
	
	
	private GUIStyle getTabStyle (bool _selected)
	{
		if (_selected)
			return tabSelectedStyle;
		else
			return tabUnselectedStyle;
	}
	
	/// <summary>
	/// Only LEFT tabs change size: the previously selected tab is made 3 pixels narrower than the
	/// strip and the clicked one gets the full width, so the selected tab reaches the content edge.
	/// Other positions leave the rectangles unchanged.
	/// </summary>
	private void resizeTabRects(int clickedTabIndex)
	{
		Rect rectangle;
		switch (tabPosition)
		{
		
			case TabsPosition.LEFT:
				
				rectangle = (Rect)tabNamesRect[indexTabSelected];
		
				rectangle.width = tabRectangleSize - 3;
	
				tabNamesRect[indexTabSelected] = rectangle;
		
				rectangle = (Rect)tabNamesRect[clickedTabIndex];
	
				rectangle.width = tabRectangleSize;
			
				tabNamesRect[clickedTabIndex] = rectangle;
			
			break;
		
		}
	}
	
	#endregion
}
