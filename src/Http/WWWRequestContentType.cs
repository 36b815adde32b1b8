/*
 * Content types for a WWW request; Text is the only one.
 */
namespace TeltaNix.Http
{
    public enum WWWRequestContentType
    {
        Text
    }
}
