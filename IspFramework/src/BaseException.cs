using System;
using System.Text;
using System.Collections.Generic;

using log4net;
using log4net.Appender;

namespace IspFramework.Exceptions
{
	/// <summary>
	/// Summary description for BaseException.
	/// </summary>
	public class BaseException : System.ApplicationException
	{
		/// <summary>
		/// Stays 0 unless a constructor that takes nCode is used.
		/// </summary>
		private int m_nCode;
		/// <summary>
		/// Shared by every BaseException subclass, and entries are logged under BaseException
		/// because DeclaringType is resolved here rather than from the subclass.
		/// </summary>
		private static readonly ILog _logManager =
		LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      
		/// <summary>
		/// Initializes a new instance of the BaseException class.
		/// </summary>
		/// <param name="sMessage">Description of the exception.</param>
		public BaseException(string sMessage) : this (sMessage, null) 
		{

		}

		/// <summary>
		/// Initializes a new instance of the BaseException class.
		/// </summary>
		/// <param name="oSource">Owner of this Exception.</param>
		/// <param name="sMessage">description of the exception</param>
		public BaseException (object oSource, string sMessage) : this (oSource, 0, sMessage)
		{
		}
      
		/// <summary>
		/// Initializes a new instance of the BaseException class.
		/// </summary>
		/// <param name="sMessage"></param>
		/// <param name="oInnerException"></param>
		public BaseException (string sMessage, Exception oInnerException) : this(null, 0,  sMessage, oInnerException)
		{
		}
      
		/// <summary>
		/// Initializes a new instance of the BaseException class.
		/// </summary>
		/// <param name="oSource"></param>
		/// <param name="nCode"></param>
		/// <param name="sMessage"></param>
		public BaseException (object oSource, int nCode, string sMessage) : this(oSource, nCode , sMessage, null)
		{
			
		}
      
		/// <summary>
		/// Initializes a new instance of the BaseException class.
		/// </summary>
		/// <param name="oSource"></param>
		/// <param name="nCode"></param>
		/// <param name="sMessage"></param>
		/// <param name="oInnerException"></param>
		public BaseException(object oSource, int nCode, string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
		{
			// hold onto the owner
			//
			if(oSource != null)
                Source = oSource.ToString();
			
			// set the user defined code
			//
            Code = nCode;
			
			// log the error with any defined loggers
			//
            _logManager.Error(sMessage, oInnerException);
		}

		/// <summary>
		/// Formats the exception message.
		/// </summary>
		/// <param name="oSource"></param>
		/// <param name="nCode"></param>
		/// <param name="sMessage"></param>
		/// <param name="oInnerException"></param>
		/// <returns> A string representation of the exception message.</returns>
		public static string Format(object oSource, int nCode, string sMessage, Exception oInnerException)
		{
		   StringBuilder oBuilder = new StringBuilder();
		   string sMsg = null;

		   // build the error stack
		   //
		   sMsg = BuildErrorStack(oInnerException);

		   // format the exception message
		   //
           oBuilder.Append("Exception Summary \n").
                       Append("-------------------------------\n").
                       Append (DateTime.Now.ToShortDateString()).
					Append(":").
                       Append(DateTime.Now.ToShortTimeString()).
                       Append(" - ").
                       Append(sMessage).
                       Append("\n\n").
                       Append(sMsg);

			// return message
		   //
		   return oBuilder.ToString();
		}

      /// <summary>
      /// Lists the chain outermost first, numbered from 1; an error wrapping one inner error gives
      /// "1) outer" then "2) inner".
      /// </summary>
      private static string BuildErrorStack(Exception oChainedException)
      {
         string sMessage = null;
         StringBuilder oBuilder = new StringBuilder();
         Int32 nCount = 1;
         Exception oException = null;

         if(oChainedException != null)
         {
            oBuilder.Append("Error Stack \n").Append("------------------------\n");

            oException = oChainedException;

            while(oException != null)
            {
               oBuilder.Append(nCount).Append(") ").Append(oException.Message).Append("\n");
               // The loop ends when an exception has no InnerException.
               oException = oException.InnerException;
               nCount ++;
            }

            // Only the outermost exception's stack is shown. If that exception was never thrown,
            // StackTrace is null and nothing is appended after the header.
            oBuilder.Append("\n").Append("----------------------\n").Append("Call Stack\n").Append(oChainedException.StackTrace);

            sMessage = oBuilder.ToString();
         }
         else
         {
            // A null input gives this fixed line, with no Error Stack or Call Stack header.
            sMessage = "exception was not chained";
         }

         return sMessage;
      }

		/// <summary>
		/// User defined code representing the encapsulated Exception
		/// </summary>
		public int Code
		{
			// Code is not part of the log entry written in the constructor, so setting it later
			// changes only this object.
			set { m_nCode = value; }
			get { return m_nCode; }
		}
	}
}
