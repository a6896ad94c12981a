using System;

namespace IspFramework.Exceptions
{
	/// <summary>
	/// Summary description for BaseDataExceptions.
	/// </summary>
	public class BaseDataException : BaseException
	{
		/// <summary>
		/// Constructor. 
		/// Initializes a new instance of the BaseDataException class.
		/// </summary>
		/// <param name="sMessage"></param>
		public BaseDataException(string sMessage) : base (sMessage)
		{
		}

		/// <summary>
		/// Constructor. 
		/// Initializes a new instance of the BaseDataException class.
		/// </summary>
		/// <param name="sMesage"></param>
		/// <param name="oSource"></param>
		public BaseDataException(object oSource, string sMessage) : base (oSource, sMessage)
		{
		}
      
		/// <summary>
		/// Constructor. 
		/// Initializes a new instance of the BaseDataException class.
		/// </summary>
		/// <param name="sMessage"></param>
		/// <param name="oInnerException"></param>
		public BaseDataException(string sMessage, Exception oInnerException) : base (sMessage, oInnerException)
		{
		}
    
		/// <summary>
		/// Constructor. 
		/// Initializes a new instance of the BaseDataException class.
		/// </summary>
		/// <param name="oSource"></param>
		/// <param name="nCode"></param>
		/// <param name="sMessage"></param>
		public BaseDataException(object oSource, int nCode, string sMessage) : base (oSource, nCode, sMessage)
		{
		}
      
		/// <summary>
		/// Constructor. 
		/// Initializes a new instance of the BaseDataException class.
		/// </summary>
		/// <param name="oSource"></param>
		/// <param name="nCode"></param>
		/// <param name="sMessage"></param>
		/// <param name="oInnerException"></param>
		public BaseDataException(object oSource, int nCode, string sMessage, Exception oInnerException) : base (oSource, nCode, sMessage, oInnerException)
		{
		}
	}    
}
