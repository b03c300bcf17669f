/*
 * Defines a void callback that takes one language string.
 */
namespace MelviZa.Language
{
    public delegate void LanguageUpdatedHandler( string language );
}
