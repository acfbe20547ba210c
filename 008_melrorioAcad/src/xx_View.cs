/*
 * View directions, each a distinct power of two from 1 to 1024, so each occupies its own bit.
 */
namespace melrorio.Acad
{
    public enum xx_View
    {
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Front = 16,
        Back = 32,
        SW = 64,
        SE = 128,
        NE = 256,
        NW = 512,
        CV = 1024,
    }
}
