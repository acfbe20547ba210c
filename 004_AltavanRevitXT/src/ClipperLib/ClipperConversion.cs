namespace ClipperLib
{
  using System;

  using Autodesk.Revit.DB;

  using Point = Autodesk.Revit.DB.XYZ;

  /// <summary>
  /// Clipper polygon clipping library uses signed integers for the
  /// polygon coordinates.
  /// Since ClipperAdapter relies on Revit architecture elements
  /// measured in floating point feet instead, we need to convert the
  /// precise feet to sufficiently coarse millimetres.
  /// This clipper conversion class converts XYZ double precision coordinate
  /// point structure into Int64 coordinate miillimetres and back.
  /// All points on the Z plane must be on the same level because of the
  /// flattening of the 3D coordinates to 2D applied here.
  /// </summary>
  class ClipperConversion
  {
    #region Methods

    const double _eps = 1.0e-9;

    /// <summary>
    /// Millimetres per foot, used in both directions so a round trip stays within half a
    /// millimetre.
    /// </summary>
    const double _feet_to_mm = 304.79999999999995;

    internal static long ConvertFeetToMillimetres(
      double d)
    {
      // Values within 1e-9 of zero map to 0; others round half away from zero, e.g. 1.0 ft gives
      // 304.8 + 0.5 = 305.3, truncated to 305 mm.
      return 0.0 < d
        ? _eps > d
          ? 0
          : (long)(_feet_to_mm * d + 0.5)
        : _eps > -d
          ? 0
          : (long)(_feet_to_mm * d - 0.5);
    }

    internal static double ConvertMillimetresToFeet( 
      long d )
    {
      // Plain division; no rounding is applied on the way back to feet.
      return d / _feet_to_mm;  
    }

    internal static IntPoint GetIntPoint( Point p )
    {
      return new IntPoint( 
        ConvertFeetToMillimetres( p.X ), 
        ConvertFeetToMillimetres( p.Y ) );
    }

    /// <summary>
    /// Z is always set to 0, so any elevation of the original point is lost.
    /// </summary>
    internal static Point GetXyzPoint( IntPoint p )
    {
      return new Point( 
        ConvertMillimetresToFeet( p.X ),
        ConvertMillimetresToFeet( p.Y ),
        0 );
    }
    #endregion // Methods
  }
}
