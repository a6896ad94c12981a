using System;

namespace MimeRo
{
	/// <summary>
	/// Wrapper for the files that will be scanned.
	/// </summary>
	public class ScannedFile
	{
		/// <summary>
		/// File Object Construction
		/// </summary>
		/// <param name="strFileName"></param>
		/// <param name="strFullPath"></param>
		/// <param name="strFormat"></param>
		public ScannedFile(string strFileName, string strFullPath, string strFormat)
		{
			_strFileName	= strFileName;
			_strFullPath	= strFullPath; 
			_strFormat		= strFormat;
		}

		/// <summary>
		/// All three values come from the caller and are stored as given, with no check that the
		/// path exists or matches the file name.
		/// </summary>
		private string _strFileName = "";
		private string _strFullPath = "";
		private string _strFormat = "";

		/// <summary>
		/// Retrieve the file name.
		/// </summary>
		public string FileName 
		{
			set { _strFileName = value; }
			get { return _strFileName; }
		}

		/// <summary>
		/// Retrieve the full path of the file.
		/// </summary>
		public string FullPath 
		{
			set { _strFullPath = value; }
			get { return _strFullPath; }
		}

		/// <summary>
		/// Retrieve the format.
		/// </summary>
		public string Format 
		{
			set { _strFormat = value; }
			get { return _strFormat; }
		}
	}
}
