/*
 * Enumerates file extensions, each with a Description attribute holding its text, dotted except
 * Default.
 */
using System.ComponentModel;

namespace MELRATEC.Enums
{
    public enum FileExtension
    {
        [Description("Default")]
        Default,
        [Description(".xml")]
        Xml,
        [Description(".json")]
        Json
    }
}
