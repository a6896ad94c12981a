namespace MimeRo
{
    /// <summary>
    /// Has no members and is never referenced here.
    /// </summary>
    public class Indentification
    {
        public Indentification()
        {
            
        }
    }
}
