using System;
using System.IO;

namespace Toolbox
{
	/// <summary>
	/// Path helpers that treat only the backslash as a separator and ':' as the drive mark.
	/// </summary>
	public class CFile
	{
		#region Constants

		private const char PathDelim  = '\\';
		private const char DriveDelim = ':';
		private const char PathSep    = ';';
		#endregion


		public static string IncludeTrailingPathDelimiter(string sPath)
		{
			// Throws on an empty or whitespace path, because Substring gets a start of -1.
			string sReturn = sPath.Trim();
			if(sReturn.Substring(sReturn.Length - 1, 1) != "\\")
			{
				 sReturn = sReturn + "\\";
			}
			return sReturn;
		}

		public static string ExcludeTrailingPathDelimiter(string sPath)
		{
			string sReturn = sPath.Trim();
			if(sReturn.Substring(sReturn.Length - 1, 1) == "\\")
			{
				sReturn = sReturn.Remove(sReturn.Length - 1, 1);
			}
			return sReturn;
		}

		public static string IncludeStartingPathDelimiter(string sPath)
		{
			string sReturn = sPath.Trim();
			// Throws on an empty or whitespace path, because there is no first character.
			if(sReturn.Substring(0, 1) != "\\")
			{
				sReturn = "\\" + sReturn;
			}
			return sReturn;
		}

		public static string ExcludeStartingPathDelimiter(string sPath)
		{
			string sReturn = sPath.Trim();
			if(sReturn.Substring(0, 1) == "\\")
			{
				sReturn = sReturn.Remove(0, 1);
			}
			return sReturn;
		}


		public static string ChangeFileExt(string sFile, string sExt)
		{
			string sReturn = sFile.Trim();
			// The path is taken from the untrimmed name while the removal acts on the trimmed one,
			// so leading spaces shift the cut.
			string sPath = CFile.ExtractFilePath(sFile);
			sReturn = sReturn.Remove(0,sPath.Length);
			// The first dot of the name is used, so "a.tar.gz" with ".zip" gives "a.zip"; a
			// leading dot at index 0 counts as no extension.
			if(sReturn.IndexOf(".") > 0)
			{
				sReturn = sReturn.Remove(sReturn.IndexOf(".") , sReturn.Length - sReturn.IndexOf("."));
			}
			sReturn = sReturn + sExt;
			sReturn = sPath + sReturn;
			return sReturn;
		}

		public static string GetFileExt(string sFile)
		{
			string sReturn = sFile.Trim();
			string sPath = CFile.ExtractFilePath(sFile);
			sReturn = sReturn.Remove(0,sPath.Length);
			if(sReturn.IndexOf(".") > 0)
			{
				// Reversing the name makes the first dot of the reversed text the last dot of the
				// name, so "a.tar.gz" gives ".gz".
				sReturn = CStrFunc.reverseStr(sReturn);
				sReturn = sReturn.Substring(0, sReturn.IndexOf("."));
				sReturn = "." + CStrFunc.reverseStr(sReturn);
			}
			else
			{
				sReturn = "";
			}
			return sReturn;
		}
		
		/// <summary>
		/// The path is returned with its trailing delimiter, "C:\x\f.txt" giving "C:\x\"; a
		/// delimiter at index 0 is not counted, so "\f.txt" gives an empty string.
		/// </summary>
		public static string ExtractFilePath(string FileName)
		{
			int nPosition = 0;
			string sReturn = FileName;

				// suchen und ausschneiden
			if((nPosition = sReturn.LastIndexOf(PathDelim)) > 0)
			{
				sReturn = sReturn.Substring(0, nPosition + 1);
			}
				// wenn nicht, dann probieren Laufwerksangabe zu entfernen
			else if((nPosition = sReturn.LastIndexOf(DriveDelim)) > 0)
			{
				sReturn = sReturn.Substring(0, nPosition+1);
			}
				// wenn immer noch nichts gefunden, dann alles löschen da evtl.
				// String als Filname gedacht
			else
			{
				sReturn = "";
			}
			return sReturn;
		}

		public static string ExtractFileName(string sFile)
		{
			string sReturn = sFile.Trim();
			string sPath = CFile.ExtractFilePath(sReturn);
			// When the path is the whole input, the text is returned unchanged instead of emptied.
			if(sPath.Length < sReturn.Length)
			{
				sReturn = sReturn.Remove(0, sPath.Length);
			}
			return sReturn;
		}

		  /// <summary>
		  ///  Delete all files in a directory
		  /// </summary>
		  /// <param name="sDir">the path of the directory </param>
  		public static void DeleteAllFiles(string sDir)
		{
			// Subfolders are not touched; files that fail to delete are skipped silently.
			string[] sFiles = Directory.GetFiles(sDir); 
			for (int k = 0;k<sFiles.Length;k++)
			{
				try
				{
					File.Delete(sFiles[k]);
				} 
				catch{}
			}
		}
		public static void DeleteAllFiles(string sDir, FileAttributes exceptfileswithattribut)
		{
			string[] sFiles = Directory.GetFiles(sDir); 
			for (int k = 0; k < sFiles.Length; k++)
			{
				FileInfo newInfo = new FileInfo(sFiles[k]);

				// A file carrying any of the given attribute flags is kept; a failed delete throws
				// and stops the loop.
				if((exceptfileswithattribut & newInfo.Attributes) == 0)
				{
					File.Delete(sFiles[k]);
				}
			}
		}
		public static void DeleteAllFiles(string directory, string pattern)
		{
			foreach(string f in Directory.GetFiles(directory, pattern))
			File.Delete(f);
		}

		public static string ExtractPrevPath(string sFile)
		{
			string sReturn = sFile.Trim();
			int nPosition = sReturn.LastIndexOf(PathDelim);
			if (nPosition > -1)
			{
				sReturn = sReturn.Substring(0, nPosition);
			}
			return sReturn;
		}

		public static string ExtractLastPath(string sFile)
		{
			string sReturn = sFile.Trim();
			int nPosition = sReturn.LastIndexOf(PathDelim);
			if (nPosition > -1)
			{
				// The delimiter is kept, so "C:\a\b" gives "\b".
				sReturn = sReturn.Remove(0, nPosition);
			}
			return sReturn;
		}
		public static string ExtractDrive(string sFile)
		{
			string sReturn = sFile.Trim();
			// The first colon is used, and the colon is kept: "C:\x" gives "C:".
			int nPosition = sReturn.IndexOf(DriveDelim);
			if (nPosition > -1)
			{
				sReturn = sReturn.Substring(0, nPosition+1);
			}
			return sReturn;
		}

		#region Enums and Constants for BytesToBestFitSize

		/// <summary>
		/// BytesToBestFitSize always divides by powers of 1024, whatever system is chosen here.
		/// </summary>
		public enum BYTESYSTEM// System for converting bytes
		{
			SYSTEM = 0,	//default 1024 Bytes -> 1 KByte
			SI = 1		//SI 1000 Bytes -> 1 kByte
		}
		public enum UNITBYTES
		{
			B  = 0,
			KB = 1,
			MB = 2,
			GB = 3,
			TB = 4,
			PB = 5,
			EB = 6,
			ZB = 7,
			YB = 8
		}
		/// <summary>
		/// Both arrays must match the order and count of UNITBYTES, since they are indexed by its
		/// value.
		/// </summary>
		static string[] nameOfByteUnitShort = new string[]{"B","KB","MB","GB","TB","PB","EB","ZB","YB"};
		static string[] nameOfByteUnitLong = new string[]{"Byte","Kilob","Megab","Gigab","Terab","Petab","Exab", "Zettab", "Yottab"};
		#endregion
		
		public static long KilobyteToByte(long size)
		{
			return size*1024;
		}
		public static long MegabyteToByte(long size)
		{
			// 1048576 is 1024 squared; the products are not overflow-checked and wrap for very
			// large sizes.
			return size*1048576;
			
		}
		public static long GigabyteToByte(long size)
		{
			return size*1073741824;
		}

		/// <summary>
		/// Convert Bytes into the smallest Unit Byte/kB/...
		/// </summary>
		/// <param name="size"> bytes to convert in a kleinste Einheit </param>
		/// <param name="unit"> returns the unit in one of the UNITBYTES-Units</param>
		/// <returns> the size of bytes per unit </returns>
		public static double BytesToBestFitSize(long size, out CFile.UNITBYTES unit)
		{
			if(size <= 0)
			{
				unit = UNITBYTES.B;
				return size;
			}
			// The unit index is floor(log2(size) / 10), so each step is a factor of 1024; the
			// small offset pulls log values that land a little below a whole number back up.
			double ValueOfLogBaseTwoForHalfAUnit = 1/1024.0d;
			int Unitvalue = (int)((Math.Log10(size)/Math.Log10(2.0d)/10.0d + ValueOfLogBaseTwoForHalfAUnit));
			unit = (UNITBYTES)Unitvalue;
			// Example: 1536 gives log2 about 10.58, unit KB, value 1536 / 1024 = 1.5.
			return (double)(size)/(double)(1L<<(Unitvalue*10));
		}
		
		/// <summary>
		/// get the str of the unit
		/// </summary>
		/// <param name="unit"> a UNIT of UNITBYTES</param>
		/// <returns> returns the unit as text eg. unit = UNITBYTES.KB returns KB</returns>
		public static string getunitastextshort(UNITBYTES unit)
		{
			return nameOfByteUnitShort[(int)unit];
		}
		/// <summary>
		/// get the str of the unit
		/// </summary>
		/// <param name="unit"> a UNIT of UNITBYTES</param>
		/// <returns> returns the unit as text eg. unit = UNITBYTES.KB returns Kilob</returns>
		public static string getunitastextlong(UNITBYTES unit) 
		{
			return nameOfByteUnitLong[(int)unit];
		}

	}
}
