// Stand-in for the Clipper 6 library's integer point (ClipperLib.IntPoint), which 004's ClipperLib/ files use; the
// library is a source file compiled into the add-in, so this one is too. Only the members 004 calls.
namespace ClipperLib
{
  struct IntPoint
  {
    public long X;
    public long Y;

    public IntPoint(long x, long y)
    {
      X = x;
      Y = y;
    }
  }
}
