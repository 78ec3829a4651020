/*
 * Holds one active language's texts in a static dictionary, loaded from a ".wlf" file named by
 * language code inside translation_resources_folder. Languages are identified by code or by
 * display name through two arrays indexed like the language enum, so the enum, languageCodes and
 * languageNames must stay in the same order. loadLanguage fills the table and picks a font code;
 * getTr then looks texts up by key, fills numbered placeholders and falls back to the key itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public static class Translation
{
	public const int FONT_EUROPEAN = 1;
	public const int FONT_JAPANESE = 2;

	
	


		public static string translation_resources_folder = string.Empty;

		/// <summary>
		/// Index i of each array and enum value i all describe the same language.
		/// </summary>
		static string[] languageCodes 	= {  "CZ",     "EN_UK",   "EN_US", "FR",   "DE",   "IT",   "JP",     "PL",     "PT", "RO", "ES"};
		static string[] languageNames 	= { "Czech CZ", "English UK", "English US", "French FR","German DE","Italian IT","Japanese JP","Polish PL","Portuguese PT", "Romanian RO","Spanish ES"};
		static string currentLanguage = "EN_US";
		static int currentLanguageID = (int)language.EN_US;
		
		const string fileExtension = ".wlf";
		
		/// <summary>
		/// A language file line reads as key, this separator, then text; lines that start with the
		/// comment marker are skipped.
		/// </summary>
		static string separator = "*=#";
		static string comment = ";";
	
		/// <summary>
		/// Placeholders look like "%$1;", "%$2;" and so on, numbered from 1.
		/// </summary>
		static string varPreffix = "%$";
		static string varSuffix = ";";	
			
		// Default English (US) language index
		static int defaultLanguageIndex = -1;
		
		static Dictionary<string, string> tr = new Dictionary<string, string>();
	
		public enum language {CZ, EN_UK, EN_US, FR, DE, IT, JP, PL, PT, RO, ES};
		
		
		/// <summary>
		/// Lists display names only for languages whose file exists in the folder, in enum order,
		/// and records where English US landed in that list; if it is absent, defaultLanguageIndex
		/// keeps its earlier value.
		/// </summary>
		public static string[] getSupportedLanguages()
		{
			ArrayList lang = new ArrayList();
			// Set Language enum to array
			int [] numbers = (int[])System.Enum.GetValues(typeof(language));
			
			foreach (int value in numbers)
			{
				// Check if language file is present
				if (UsefulFunctions.FileExist(translation_resources_folder+"/"+languageCodes[value]+fileExtension))
				{
					lang.Add(languageNames[value]);
				}
			}
			
			
			string[] languageNamesGenerated = (string[])lang.ToArray(typeof(string));
			
			for (int i = 0; i < languageNamesGenerated.Length; i++)
			{
				if (languageNamesGenerated[i] == languageNames[(int)language.EN_US])
				{
					defaultLanguageIndex = i;
					break;
				}
				
			}
			
			return languageNamesGenerated;
		}

		public static void setCurrentLanguage(string _language)
		{
			int languageID = -1;
			// Accepts either a code such as "FR" or a display name such as "French FR".
			for(int i = 0; i < languageCodes.Length; i++)
			{
				if (_language == languageCodes[i] || _language == languageNames[i])
				{
					languageID = i;
				}
			}
			currentLanguage = languageCodes[languageID];
			currentLanguageID = languageID;
		}

		public static string getCurrentLanguage()
		{
			return currentLanguage;
		}

		public static string getCurrentLanguageName()
		{
			return languageNames[currentLanguageID];
		}
		
		public static int getCurrentLanguageID()
		{
			return currentLanguageID;
		}
		
		public static int getDefaultLanguageIndex()
		{
			return defaultLanguageIndex;
		}
		
		public static bool isCurrentLanguage(string _language)
		{
			int languageID = -1;
			for(int i = 0; i < languageCodes.Length; i++)
			{
				if (_language == languageCodes[i] || _language == languageNames[i])
				{
					languageID = i;
				}
			}
			return (languageID == currentLanguageID);
		}
	

	public static bool loadLanguage(string _language, out int fontCode)
	{
			int languageID = -1;
			for(int i = 0; i < languageCodes.Length; i++)
			{
				if (_language == languageCodes[i] || _language == languageNames[i])
				{
					languageID = i;
				}
			}
			return loadLanguage(languageID, out fontCode);
	}

	
	public static bool loadLanguage(int languageID, out int fontCode)
	{
		

			string _language = languageCodes[languageID];

			//loads the texts from file
			string filename = translation_resources_folder+"/" + _language + fileExtension;
			if(UsefulFunctions.FileExist(filename))
			{
				// The current language and the table change only when the file exists; a missing
				// file leaves both as they were and returns false.
				currentLanguageID = languageID;
				currentLanguage = _language;
				tr.Clear();

				string line; 
				using StreamReader file =  new StreamReader(filename);
				// A line counts only if it does not start with ";" and the separator appears after
				// at least one character.
				while((line = file.ReadLine()) != null)
				{
					//checks that the line is not a comment and has at least one separator: *=#
					if (line.StartsWith(comment) == false && line.IndexOf(separator) > 0)
					{

						// Example: "TITLE *=# Main menu" gives key "TITLE" and text "Main menu"; a
						// key repeated later in the file overwrites the earlier text.
						string[] variables = line.Split( new string[]{separator}, StringSplitOptions.None );
						
						tr[variables[0].Trim()] = variables[1].Trim();
					}
				}

				file.Close();

				// English US and UK map to the European font and Japanese to the Japanese font;
				// every other language returns -1 even when loading succeeds.
				fontCode = -1;
				if(currentLanguageID == (int)language.EN_US || currentLanguageID == (int)language.EN_UK)
				{
					fontCode = FONT_EUROPEAN;
				}
				else if(currentLanguageID == (int)language.JP)
				{
					fontCode = FONT_JAPANESE;
				}
				return true;
			}
					
			fontCode = -1; //error loading
			return false;
	}

	//calls the function with null variables array
	public static string getTr(string _key)
	{
		return getTr(_key, null);
	}
	
	//alternative with variables
	public static string getTr(string _key, string[] variables)
	{
		string textToReturn = string.Empty;
		// Unknown keys come back unchanged, so a missing entry shows its key as the text.
		if(tr.TryGetValue(_key, out textToReturn))
		{
			//replace all the variables to their values
			if(variables != null)
			{
				for(int i = 0; i < variables.Length; i++)
				{
					// Element i fills placeholder i+1: the text "Level %$1; of %$2;" with
					// {"3","10"} becomes "Level 3 of 10".
					textToReturn = textToReturn.Replace((varPreffix+(i+1)) + varSuffix, variables[i]);
				}
			}
			
			//replace \n character with jumpy line
			textToReturn = textToReturn.Replace("\\n", "\n");
			
			return textToReturn;
		}
		else
		{
			return _key;
		}
	}
	
	//Generates a "|" separated lines with all the texts that are loaded at the moment
	public static void SaveLanguageToCSV(string _language)
	{
		// Writes every loaded key and text as one "key|text" line to a text file named after the
		// given language on the D drive.
		string saveToDir = "d:\\" + _language + ".txt";
		
		string outputstring = string.Empty;
		//key|text
		string text = string.Empty;
		foreach(string key in tr.Keys)
		{
			if(tr.TryGetValue(key, out text))
			{
				outputstring += key + "|" + text + "\n";
			}
			else
			{
				outputstring = "Error on key " + key;
				break;
			}
				
		}
		
		UsefulFunctions.StringToFile(saveToDir, outputstring);
		
	}
}
