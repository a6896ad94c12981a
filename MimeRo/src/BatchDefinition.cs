/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using IspFramework;

namespace MimeRo
{
    public class BatchDefinition
    {
        public BatchDefinition()
        {

        }
    }
}
