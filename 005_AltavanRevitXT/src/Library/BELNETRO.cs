/*
 * Declares BELNETRO, an empty internal class with no members.
 */
namespace Altavan.RevitXT.Library
{
    internal class BELNETRO
    {
    }
}
