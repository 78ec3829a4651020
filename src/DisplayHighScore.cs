/*
 * Draws a centred high-score table with Unity's immediate-mode GUI and, when interactive, lets the
 * player type a name into the row of the new entry. Init copies the table, headers, width
 * percentages and current rank from a HighScore object. It then calls UpdateResolutionCall, which
 * turns the percentages into pixel widths, builds the styles and their textures, and sets
 * showGameHighScore so OnGUI starts drawing. OnGUI redraws every frame from that shared state. Its
 * OK button hands the name, or a menu return, back to the BuoyScript3O1 passed in and destroys
 * this game object.
 */
using UnityEngine;

public class DisplayHighScore : MonoBehaviour
{
	private Texture2D						textureTable;
	private GUITexture						tableBoard;
	
	private int								nrCols;
	private int								nrRows;
	private string[]						tableHead;					// column headers
	/// <summary>
	/// Pixel widths rebuilt from the tempColsWidth percentages by UpdateResolutionCall; column 0 is
	/// the rank column.
	/// </summary>
	private float[]							columnsWidth;				// column width
	/// <summary>
	/// Row of the new entry in highScoreTable; it equals nrRows - 1 when the entry missed the list
	/// and sits in the extra row.
	/// </summary>
	private int								currentRank;
												
	private int								tableHeight;
	private int								tableWidth;
	/// <summary>
	/// Height of the header row, in multiples of cellRowHeight.
	/// </summary>
	private int								tableHeadHeightRatio;
	private int[]							tempColsWidth;
	
	private Rect							highScoreBackgroundRect;
	private Rect							highScoreTitleRect;
	private GUIStyle						tableCellStyle;
	private GUIStyle						selectedTableCellStyle;
	private GUIStyle						labelStyle;
	private GUIStyle						textFieldStyle;
	private GUIStyle						buttonStyle;
	private GUISkin							tableSkin;
	private float							verticalOffset;
	
	private string[,]						highScoreTable;			// table
	
	private string 							username = string.Empty;
	private ApplicationManager applicationManagerScript;
	
	private bool							showGameHighScore;
	
	private float 							tempY;
	private int								lineCnt;
	
	private float							horizontalOffset;
	private float							cellRowHeight;
	private Rect							okButtonRect;
	
	private bool							tableInteractive;
	private BuoyScript3O1					returnTo;
	
	private Font defaultFont;
	private int defaultFontSize;
	
	// function to receive and init player specific variables
	public void Init(HighScore hscObj, int width, int height, bool interactive, BuoyScript3O1 pReturnTo)
	{
		showGameHighScore = false;
		tableHeadHeightRatio = 2;
		
		returnTo						= pReturnTo;
		tableInteractive 				= interactive;
		
		horizontalOffset				= 10.0f;
		verticalOffset					= 10.0f;
		tableWidth						= width;
		tableHeight 					= height;
		nrCols							= hscObj.GetNrCols();
		// The last index, nrRows - 1, is the HighScore extra row, which OnGUI draws only when it
		// holds the current entry.
		nrRows							= hscObj.GetNrRows() + 1;								// attention here!!! 1 more row for the insert element
		tempColsWidth					= hscObj.GetColumnsWidth();
		tableHead 						= hscObj.GetTableHead();
		highScoreTable					= hscObj.GetTable();
		currentRank						= hscObj.GetCurrentRank();

		// Only an interactive table reads a name here, so currentRank must already be a valid row
		// index, as set by HighScore.Add.
		if(interactive){
			username					= highScoreTable[currentRank, 1];
		}
		
		applicationManagerScript = GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>();
		
		defaultFont = applicationManagerScript.normalFont;
		
		// Builds the layout and styles and turns on drawing; OnGUI shows nothing before this runs.
		UpdateResolutionCall(tableHeight, tableWidth);
	}
	
	// --------------------------------------------------------------------------------------------------
	void OnGUI()
	{
		if(showGameHighScore)
		{   // hsTable iteration
			
			GUI.color = Color.white;
			GUI.Label(highScoreBackgroundRect, "", GUI.skin.GetStyle("TextArea"));
			
			GUI.Label(highScoreTitleRect, Translation.getTr("highscore.top_highscore"), labelStyle);
			// The header starts 30 px below the title; with lineCnt at -1, the header offset
			// (lineCnt + 1) * cellRowHeight is zero.
			tempY = highScoreTitleRect.yMax + 30.0f;
			
			lineCnt = -1;
			
			for(int i = 0 ; i < nrCols; i++)
			{
				float tempX ;
				// Sum with length i adds widths 0..i-1, giving column i's left edge; e.g. widths
				// {96, 192, 192} put column 2 at 288. The i > 0 guard matters because Sum treats
				// length 0 as the whole array.
				if (i> 0)
					tempX = Sum(columnsWidth, 0, i);
				else
					tempX = 0;
				GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + (lineCnt + 1) * cellRowHeight, columnsWidth[i], 1.0f * cellRowHeight * tableHeadHeightRatio), tableHead[i],tableCellStyle); 
			}
			
			// Data rows start after the header, which is tableHeadHeightRatio rows tall.
			tempY +=  1.0f * cellRowHeight * tableHeadHeightRatio;
			
			lineCnt = 0;
			
			while(lineCnt < nrRows)
			{
				// A row counts as filled when its name column (index 1) is non-empty.
				if(highScoreTable[lineCnt, 1].Length > 0)
				{
					// Sum with length 0 spans the full table width, drawing the blue highlight
					// strip behind the current row before its cells.
					if (lineCnt == currentRank)
						GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset, tempY + lineCnt * cellRowHeight, Sum(columnsWidth, 0, 0), cellRowHeight),"", selectedTableCellStyle); 
				
					// Regular rows; the extra last row is drawn below only when it holds the
					// current entry.
					if(lineCnt < nrRows - 1)
					{
						for(int i = 0; i < nrCols; i++)
						{
							float tempX ;
							if (i>0)
								tempX = Sum(columnsWidth, 0, i);
							else
								tempX = 0;
							// The name cell of the player's row is left blank so the text field
							// drawn afterwards sits over it.
							if(lineCnt == currentRank && i == 1 && tableInteractive){
								GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[i], cellRowHeight), "",tableCellStyle); 
							}else{
								GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[i], cellRowHeight), highScoreTable[lineCnt, i],tableCellStyle); 
							}
						}
					}
					
					// An entry that missed the list is shown in the extra row, whose rank cell
					// holds "...".
					if(lineCnt == nrRows - 1 && lineCnt == currentRank)
					{
						for(int i = 0; i < nrCols; i++)
						{
							float tempX;
							if (i>0)
								tempX = Sum(columnsWidth, 0, i);
							else
								tempX = 0;
							if(lineCnt == currentRank && i == 1 && tableInteractive){
								GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[i], cellRowHeight), "",tableCellStyle); 
							}else{
								GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[i], cellRowHeight), highScoreTable[lineCnt, i],tableCellStyle); 
							}
						}
					}
					
					// Sum(columnsWidth, 0, 1) is columnsWidth[0], the x offset of the name column.
					if(lineCnt == currentRank && tableInteractive) 
					{
						float tempX = Sum(columnsWidth, 0, 1);
						GUI.SetNextControlName("UserNameField");
						username = GUI.TextField(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[1], cellRowHeight), username, textFieldStyle);
						// Keeps keyboard focus in the field while the name is empty or still the
						// "name" placeholder.
						if(username == "name" || username.Length == 0)
							GUI.FocusControl("UserNameField");
					}
				}else{
					
					// Empty rows keep the grid visible as blank cells; an empty extra row is not
					// drawn.
					if(lineCnt < nrRows - 1)
					{
						for(int i = 0; i < nrCols; i++)
						{
							float tempX ;
							if (i>0)
								tempX = Sum(columnsWidth, 0, i);
							else
								tempX = 0;
						
							GUI.Label(new Rect(highScoreBackgroundRect.x + horizontalOffset + tempX, tempY + lineCnt * cellRowHeight, columnsWidth[i], cellRowHeight), "",tableCellStyle); 
						}
					}
				}
				lineCnt++;
			}
			
			// The button follows the last row, lineCnt being nrRows here, plus a 10 px gap.
			okButtonRect.y = tempY + lineCnt * cellRowHeight + 10f;
			
			if(GUI.Button(okButtonRect, Translation.getTr("general.ok") + ". " + Translation.getTr("general.back_to_menu"), buttonStyle))
			{
				if(tableInteractive){
					// An empty name becomes the "name" placeholder; ';' is replaced because
					// HighScore.Read splits the saved file on ';', where it would shift every
					// later cell.
					if(username.Length == 0)
					{
						username = "name";
					}else{
						username = username.Replace(";", ".,");
					}

					returnTo.savedUsername = username;
					returnTo.highscoreDone = true;
				}else{
					returnTo.HighScoreMenuReturn();
				}
				// Destroying the game object also triggers OnDestroy, which releases this table's
				// textures.
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Releases the two 1x1 background textures made by UpdateResolutionCall; the null check skips
	/// the first layout, when no styles exist yet.
	/// </summary>
	void OnDestroy()
	{
		if(selectedTableCellStyle != null)
		{
			Destroy(selectedTableCellStyle.normal.background);
			Destroy(textFieldStyle.normal.background);
		}
	}
	
	/// <summary>
	/// Adds pArray[0] through pArray[length - 1]; length 0 means the whole array.
	/// </summary>
	private float Sum(float[] pArray, int startIndex, int length)
	{
		if(length == 0)
			length = pArray.Length;
		
		float tempSum = 0.0f;
		for(int i = 0 ; i < length; i++)
		{
			tempSum += pArray[i];
		}
		
		return tempSum;
	} 
	
	public void UpdateResolutionCall(int pHeight, int pWidth)
	{
		// Drawing pauses while the layout is rebuilt and is turned back on at the end.
		showGameHighScore = false;

		tableWidth = pWidth;
		tableHeight = pHeight;
		
		columnsWidth = new float[tempColsWidth.Length];
		
		for(int i = 0; i < tempColsWidth.Length; i++){
			// Percentages scale to the width inside both side margins; e.g. width 500 and 30% give
			// (500 - 20) * 0.3 = 144 px.
			columnsWidth[i] = (tableWidth - 2.0f * horizontalOffset) * tempColsWidth[i] * 0.01f;
		}
		
		highScoreBackgroundRect = new Rect(0.5f * (Screen.width - tableWidth), 0.5f * (Screen.height - tableHeight), tableWidth, tableHeight);
		highScoreTitleRect = new Rect(highScoreBackgroundRect.x, highScoreBackgroundRect.y + verticalOffset, highScoreBackgroundRect.width, 30);
		// Subtracts both vertical margins plus 100 px for the title and button, then splits the
		// rest among nrRows data rows and a header of tableHeadHeightRatio rows; e.g. height 600
		// and 11 rows give 480 / 13 ≈ 36.9 px.
		cellRowHeight = (tableHeight - 2 * verticalOffset - 40 - 60) / (float)(nrRows + tableHeadHeightRatio);
		
		// Freeing the previous textures before creating new ones keeps repeated relayouts from
		// piling them up.
		OnDestroy();	// the last layout's textures
		Texture2D SelectedTextBackground = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		SelectedTextBackground.SetPixel(1,1, Color.blue);
		SelectedTextBackground.Apply();
		
		Texture2D transparentBackground = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		transparentBackground.SetPixel(1,1, new Color(0,0,0,0));
		transparentBackground.Apply();
		
		// The font size steps down with camera height: 22 px, 20 px below 800, 18 px below 720.
		defaultFontSize = 22;
		
		if(Camera.main.pixelHeight < 800)
			defaultFontSize = 20;
	
		if(Camera.main.pixelHeight < 720)
			defaultFontSize = 18;
		
		tableSkin = applicationManagerScript.tableSkin;
		
		tableCellStyle = new GUIStyle(tableSkin.GetStyle("TextField"));
		
		tableCellStyle.font = defaultFont;
		tableCellStyle.fontSize = defaultFontSize;
		
		tableCellStyle.alignment = TextAnchor.MiddleCenter;
		tableCellStyle.wordWrap = false;
		
		selectedTableCellStyle = new GUIStyle(tableSkin.GetStyle("Label"));
		selectedTableCellStyle.normal.background = SelectedTextBackground;
		
		labelStyle = new GUIStyle(tableSkin.GetStyle("Label"));
		labelStyle.alignment = TextAnchor.MiddleCenter;
		
		labelStyle.font = defaultFont;
		labelStyle.fontSize = defaultFontSize;
		
		textFieldStyle = new GUIStyle(tableSkin.GetStyle("TextField"));
		textFieldStyle.normal.background = transparentBackground;
		textFieldStyle.alignment = TextAnchor.MiddleCenter;
		
		textFieldStyle.font = defaultFont;
		textFieldStyle.fontSize = defaultFontSize;


		buttonStyle = new GUIStyle(tableSkin.GetStyle("Button"));
		
		buttonStyle.font = defaultFont;
		// The button text is 5 px smaller than the table text.
		buttonStyle.fontSize = defaultFontSize - 5;
		
		// A horizontally centred 250 x 32 button; its y is set each frame in OnGUI, below the last
		// row.
		okButtonRect = new Rect(0.5f * (Screen.width - 250), 0.0f, 250, 32);
	
		showGameHighScore = true;
	}
}
