/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Altavan.RevitXT
{
    internal class ObfuscationSettings { }
}
