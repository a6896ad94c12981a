/*
 * Defines the MimeRo ApplicationException, a thin BaseException subclass whose five constructors
 * each pass their arguments unchanged to the matching base constructor. Inside MimeRo.Exceptions
 * this name is found before System.ApplicationException, since a namespace's own types take
 * precedence over using directives.
 */
using System;
using IspFramework.Exceptions;

namespace MimeRo.Exceptions
{
    /// <summary>
    /// Summary description for ApplicationException.
    /// </summary>
    internal class ApplicationException : BaseException
    {
        public ApplicationException(string sMessage) : base(sMessage)
        {
        }

        public ApplicationException(object oSource, string sMessage) : base(oSource, sMessage)
        {
        }

        public ApplicationException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
        {
        }

        public ApplicationException(object oSource, int nCode, string sMessage) : base(oSource, nCode, sMessage)
        {
        }

        public ApplicationException(object oSource, int nCode, string sMessage, Exception oInnerException) : base(
            oSource, nCode, sMessage, oInnerException)
        {
        }
    }
}
