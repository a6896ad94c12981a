/*
 * Marks whether a property holds one value (1) or several (2).
 */
namespace MimeRo
{
    public enum PropertyCardinality
    {
        SINGLE = 1,
        MULTIPLE = 2
    }
}
