/*
 * Holds the two file-extension strings as constants, each with its leading dot.
 */
namespace MELRATEC.Constants
{
    public static class FileExtensionConstant
    {
        public const string XML_FORMAT = ".xml";
        public const string JSON_FORMAT = ".json";
    }
}
