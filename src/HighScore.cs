/*
 * Keeps a ranked score table in memory and persists it as one ';'-separated text file. The
 * constructor sizes the table with one extra row for an entry that misses the list, adds a rank
 * column in front and gives that column whatever width percentage the others leave. Read loads
 * cells only when the file starts with versionMark, and deletes the file otherwise. Add inserts a
 * row by comparing the integer part of the sort column, then renumbers ranks; Save writes back
 * only ranked rows. DisplayHighScore reads the same arrays through the getters, and SetUsername
 * writes the name of the current entry.
 */
using UnityEngine;

public class HighScore {
	
	string versionMark;
	string[,] table;										// file reading outpu and table sent to DisplayHighScore
	string[] tableHead;										// column headers
	/// <summary>
	/// Width percentages, with the rank column first.
	/// </summary>
	int[] columnsWidth;										// column width
	string fileName;
	int nrCols, nrRows;
	
	/// <summary>
	/// Row of the last added entry; nrRows means the extra row.
	/// </summary>
	int currentRank;

	// constructor variables: 
	// tableHead: strings of the column headers
	// columnsWidth: width of columns
	// pSize: max number of lines in the list
	// pFileName: file name to save and open
	public HighScore(string[] pTableHead, int[] pColumnsWidth, int pSize, string pFileName, string pVersionMark)
	{
		versionMark = pVersionMark;
		
		// Row nrRows is the overflow row for an entry that misses the list; column 0 holds the
		// rank.
		table = new string[pSize + 1, pTableHead.Length + 1];
		tableHead = new string[pTableHead.Length + 1];
		
		tableHead[0] = Translation.getTr("highscore.rank");
		
		for(int i = 1; i < pTableHead.Length + 1; i++)
		{
			tableHead[i] = pTableHead[i - 1];
		}
		if(System.IO.Path.IsPathRooted(pFileName)){
			fileName = pFileName;
		}else{
			// Relative names are placed under the persistent data folder.
			fileName = Application.persistentDataPath + "/" + pFileName;
		}
		
		int totColumnWidth = 0;
		///-------------- Column width section ------------
		columnsWidth = new int[pColumnsWidth.Length + 1];
		
		for(int i = 1; i < pColumnsWidth.Length + 1; i++)
		{
			columnsWidth[i] = pColumnsWidth[i - 1];
			totColumnWidth += columnsWidth[i];
		}
		// The rank column takes what remains of 100; e.g. widths {40, 30} leave it 30.
		columnsWidth[0] = 100 - totColumnWidth;
		///-------------------------------------
		
		nrCols = tableHead.Length;
		nrRows = pSize;
		
		//table init
		for(int i = 0 ; i < nrRows + 1; i++)
		{
			for(int j = 0 ; j < nrCols; j++)
			{
				table[i , j] = string.Empty; 
			}
		}
		
	}
	
	public void Read()  	// read from file
	{
		if(UsefulFunctions.FileExist(fileName))
		{
			string fileString = UsefulFunctions.FileToString(fileName);
			if(fileString.Length > 0)
			{
				// Layout: versionMark, then cells row by row, nrCols per row, so cell (i, j) is at
				// index nrCols * i + j + 1; cells past the end stay empty.
				string[] strArr = fileString.Split(';');
				
				// check at start the version mark is appealing to the present game
				if(strArr[0] == versionMark)
				{
					for(int i = 0 ; i < nrRows; i++)
					{
						for(int j = 0 ; j < nrCols; j++)
						{
							if(nrCols*i + j < strArr.Length -1)
								table[i , j] = strArr[nrCols*i + j +1];
						}
					}
				}else{
					UsefulFunctions.DeleteFile(fileName);
					Debug.Log("File deleted");
				}
			}
			
		}
		currentRank = 100;
	}
	
	
	public int Add(string[] pValues, int sortingKey) // add element to score
	{
		// pValues has no rank, so its index k maps to table column k + 1.
		string pScore = pValues[sortingKey];
		currentRank = -100;
		for(int i = 0 ; i < nrRows ; i++)
		{
			// Finds the first row whose score the new one matches or beats; empty cells count as
			// 0, so a non-negative score lands no lower than the first blank row.
			if(ScoreCompare(pScore, table[i, sortingKey + 1]) >= 0)
			{									
				// Shifting from the bottom moves row nrRows - 1 into the extra row nrRows, so the
				// displaced last entry lands there.
				for(int j = nrRows - 1 ; j >= i; j--) //move down
				{	
					for(int w = 0 ; w < nrCols ; w++)
					{
						table[j+1, w] = table[j,w];
					}
				}
				
				currentRank = i;
				table[i, 0] = currentRank.ToString();
				for(int j = 1; j < nrCols; j++)
				{
					table[i,j] = pValues[j-1];
				}
				break;
			}
		}
		
		// Calculate the rankings:
		for(int i = 0 ; i < nrRows ; i++)
		{
			// Renumbers filled rows from 1, replacing the 0-based index written above.
			if(table[i, 0].Length > 0)
				table[i, 0] = (i + 1).ToString();
		}
		
		// This happens when no row accepted the score, e.g. it is below every listed score or not
		// an integer; the entry then goes in the extra row, marked "...".
		if(currentRank == -100)  	// not yet settled , has to be the last !
		{
			currentRank = nrRows;
			
			table[currentRank, 0] = "...";
			
			for(int j = 1 ; j < nrCols; j++)
			{
				table[nrRows, j] = pValues[j - 1];
			}
		}
		
		return currentRank;
	}
	
	public void Save()
	{
		string tempFileString = string.Empty;
		// Only rows 0..nrRows-1 are written, so an entry in the extra row is not stored.
		for(int i = 0 ; i < nrRows ; i++)
		{
			for(int j = 0 ; j < nrCols ; j++)
			{
				if(table[i,0] != string.Empty)		// a ranked row, blank cells kept in their place
					tempFileString += table[i,j] + ";";
			}
		}
		
		if(tempFileString.Length > 0 && tempFileString[tempFileString.Length - 1] == ';')
			tempFileString = tempFileString.Substring(0, tempFileString.Length - 1);
		
		UsefulFunctions.StringToFile(fileName, versionMark + ";" + tempFileString);		
	}
	
	public void Print()				// just for debuing
	{
		Debug.Log("Table");
		
		string tempString = string.Empty;
		
		for(int i = 0 ; i < nrRows + 1; i++)
		{
			tempString = i + ": -> ";
			for(int j = 0 ; j < nrCols; j++)
			{
				if(table[i , j] != null)
					tempString += table[i , j] + " ;";
			}
			
			Debug.Log(tempString);
		}
	}
	
	// Return variables:
	public int GetNrRows()
	{
		return nrRows;
	}
	public int GetNrCols()
	{
		return nrCols;
	} 
	public string[] GetTableHead()
	{
		return tableHead;
	}
	public int[] GetColumnsWidth()
	{
		return columnsWidth;
	}
	public int GetCurrentRank()
	{
		return currentRank;
	}
	public string[,] GetTable()
	{
		return table;
	}
	public void		SetUsername(string pUsername)
	{
		// currentRank must point at a valid row, so Add has to run first.
		table[currentRank, 1] = pUsername;
	}
	
	/// <summary>
	/// Compares the integer part before any '/', e.g. "12/20" as 12, and counts empty strings as 0.
	/// Returns 1, 0 or -1, or -10 when either side fails to parse, which Add treats as not placed.
	/// </summary>
	private int ScoreCompare(string scoreA , string scoreB) 
	{
		if(scoreA.Length == 0)
			scoreA = "0";
		if(scoreB.Length == 0)
			scoreB = "0";
			
	    int index = scoreA.IndexOf('/');
		
		if(index > 0)
			scoreA = scoreA.Substring(0, index);
		
		index = scoreB.IndexOf('/');
		
		if(index > 0)
			scoreB = scoreB.Substring(0, index);
		
		
		
		int a, b;
		
		bool parsePassA = int.TryParse(scoreA, out a);
		bool parsePassB = int.TryParse(scoreB, out b);
		if(parsePassA && parsePassB)
		{
			if(a > b){
				return 1;
			}else if(a == b){
				return 0;
			}else if(a < b){
				return -1;
			}
			return -11;
		}
		return -10;
	}
}
