using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class UsefulFunctions 
{
	public static string CodeMD5 (string pString)
	{
		byte[] retVal;
		MD5 md5CryptoService = System.Security.Cryptography.MD5.Create();
		retVal = md5CryptoService.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pString));
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < retVal.Length; i++)
		{
			// "x2" writes each byte as two lowercase hex digits, so the 16-byte hash gives a
			// 32-character string.
			sb.Append(retVal[i].ToString("x2"));
		}
		return sb.ToString();
	}
	
	/*! @brief Saves byte array to file.
   */ 
	public static bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
	{
		// Any failure is logged and reported as false rather than thrown.
		try
		{
			// Check if directory exist (a bare file name has none to make)
			if (System.IO.Path.GetDirectoryName(_FileName).Length > 0 && !System.IO.Directory.Exists( System.IO.Path.GetDirectoryName(_FileName)))
			{
				System.IO.Directory.CreateDirectory( System.IO.Path.GetDirectoryName(_FileName));
			}
		 
			using System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			
			// Writes a block of bytes to this stream using data from a byte array.
			_FileStream.Write(_ByteArray, 0, _ByteArray.Length);
			 
			// close file stream
			_FileStream.Close();
		 
			return true;
		}
		catch (Exception _Exception)
		{
			// Error
			Debug.Log("Exception caught in process: {0}" + _Exception.ToString());
		}
	 
		// error occured, return false
		return false;
	}
	
	
	public static void StringToFile(string _FileName, string pString) {
		
		ByteArrayToFile(_FileName, System.Text.Encoding.UTF8.GetBytes(pString));
		
	}
	
	public static string FileToString(string _FileName)
	{
		// A missing file yields an empty string rather than an exception.
		return System.Text.Encoding.UTF8.GetString(UsefulFunctions.FileToByteArray(_FileName));
	}
	
	/*! @brief Reads data from a file into a byte array.
		Logs a message when the file cannot be found. 
		The file name is given as the parameter _FileName. 
   */ 
	public static byte[] FileToByteArray(string _FileName)
	{
		// Only a missing file is caught and turned into an empty array; other I/O errors reach the
		// caller.
		try
		{
			// Open file for reading
			using System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			 
			byte[] _ByteArray = new byte[_FileStream.Length];
			int i = (int) _FileStream.Length;
			// read entire file into buffer
			_FileStream.Read(_ByteArray, 0, i);
			 
			// close file stream
			_FileStream.Close();
			 
			return _ByteArray;
		}
		catch (FileNotFoundException _FileNotFoundException)
		{
			// Error
			Debug.Log("FileNotFoundException: {0}" + _FileNotFoundException);
		}
	 
		// error occured, return empty byte array
		return new byte[] {};
	}
	
	public static bool FileExist(string _FileName)
	{
		return File.Exists(_FileName);
	}
	
	public static void DeleteFile(string _FileName)
	{
		File.Delete(_FileName);
	}
	
	public static bool DirectoryExist(string _DirectoryName)
	{
		return Directory.Exists(_DirectoryName);
	}
	
	public static bool MakeDirectory(string _DirectoryName)
	{
		// False means the directory was already there; true means this call created it.
		if (Directory.Exists(_DirectoryName))
		{
			Console.WriteLine("That path exists already.");
			return false;
		}

		// Try to create the directory.
		Directory.CreateDirectory(_DirectoryName);
		return true;
	}
	
	public static void DeleteDirectory(string _DirectoryName, bool recursive)
	{
		Directory.Delete(_DirectoryName, recursive);
	}
	
	public string HTMLDecodeCustom(string pText)
	{
		return pText;
	}
	
	//
	// Returns a new array where the time values from input are converted into the format "mm:ss"
	//
	public static string[] SanitizeTime(string[] timeArray){

		string[] temp = new string[timeArray.Length];
		int	ss;

		for(int i = 0; i < timeArray.Length; i++){
				if(int.TryParse(timeArray[i], out ss)){
					// Whole seconds become minutes and seconds, e.g. 125 gives "02:05"; minutes
					// are not wrapped into hours, so 3725 gives "62:05".
					temp[i] = (ss/60).ToString("00") + ":" + (ss%60).ToString("00");
				}else{
						// Entries that are not whole numbers, such as "02:05" or null, are copied
						// as they are.
						temp[i] = timeArray[i];
				}
		}
		return temp;
	}
}
