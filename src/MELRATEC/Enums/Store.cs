/*
 * Store identifiers, with None as zero, the enum's default value.
 */
namespace MELRATEC.Enums
{
    public enum Store
    {
        None = 0,
        Itunes = 1,
        Amazon = 2,
        GooglePlay = 3
    }
}
