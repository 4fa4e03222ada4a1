/*
 * Ad sizes; TrainController passes Square when it requests an advert.
 */
namespace MELRATEC.Enums
{
    public enum AdSize
    {
        None = -1,
        Banner = 0,
        Square = 4
    }
}
