/*
 * Holds a type code string and a dirty flag that callers set with MarkDirty and reset with
 * MarkClean.
 */
using System.Windows.Forms;

namespace MimeRo
{
  public class icObject
  {
    private string _strType = "U";
    private bool _ObjDirty = false;

    public icObject(string strType)
    {
      _strType = strType;
    }

    public string GetObjType()
    {
      return _strType;
    }

    public bool IsDirty()
    {
      return _ObjDirty;
    }
    
    public void MarkDirty()
    {
      _ObjDirty = true;
    }
    
    public void MarkClean()
    {
      _ObjDirty = false;
    }
  }
}
