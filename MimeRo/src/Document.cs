using System.Windows.Forms;

namespace MimeRo
{
	/// <summary>
	/// Summary description for Document.
	/// </summary>
	public class Document
	{
		public Document()
		{}
	}
}
