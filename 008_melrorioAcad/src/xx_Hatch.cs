/*
 * Maps a System.Drawing HatchStyle onto an AutoCAD predefined hatch pattern on an existing Hatch.
 * Each supported style is paired with a pattern name, a multiplier applied to the caller's scale
 * and, for some, an angle. Styles without their own case fall back to DOTS at the plain scale, and
 * a null hatch is left untouched. The hatch must be open for write, because every branch assigns
 * its properties.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Drawing.Drawing2D;
using HatchStyle = System.Drawing.Drawing2D.HatchStyle;

namespace melrorio.Acad
{
    public class xx_Hatch
    {
        /// <summary>
        /// Sets AutoCAD predefined hatch patterns based upon Windows hatch patterns.
        /// </summary>
        /// <param name="Hatch">The hatch to set the pattern on</param>
        /// <param name="HatchStyle">The Windows hatch style to use for a base</param>
        /// <param name="ScaleFactor">A user defined scale factor that is applied at the end</param>
        public static void SetWindowsHatchPattern(ref Hatch Hatch, HatchStyle HatchStyle, double ScaleFactor)
        {
            if (Hatch != null)
            {
                // Each branch assigns PatternScale before SetHatchPattern, so the pattern is
                // generated at that scale. Only the multiplier and the pattern name differ from
                // style to style.
                switch (HatchStyle)
                {
                    case HatchStyle.Horizontal:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "LINE");
                        break;

                    case HatchStyle.Vertical:
                        Hatch.PatternScale = ScaleFactor;
                        // PatternAngle is given in radians: 90 × π / 180 = π/2, about 1.5708.
                        Hatch.PatternAngle = 90.0 * (System.Math.PI / 180.0); // 90 degrees
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "LINE");
                        break;

                    case HatchStyle.ForwardDiagonal:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI31");
                        Hatch.PatternAngle = 90.0 * (System.Math.PI / 180.0); // 90 degrees
                        break;

                    case HatchStyle.BackwardDiagonal:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI31");
                        break;

                    // Cross, Percent05 and the default branch all produce the same DOTS pattern at
                    // the unscaled factor, so they cannot be told apart in the drawing.
                    case HatchStyle.Cross:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DOTS");
                        break;

                    case HatchStyle.DiagonalCross:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI37");
                        break;

                    case HatchStyle.Percent05:
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DOTS");
                        break;

                    case HatchStyle.Percent10:
                        // Twice the Percent05 scale; with ScaleFactor 1.5 the pattern scale
                        // becomes 3.0.
                        Hatch.PatternScale = ScaleFactor * 2;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DOTS");
                        break;

                    case HatchStyle.Percent75:
                        // Swaps the foreground and background colors before the pattern is set. A
                        // red hatch on a white background ends up drawing white dots on red.
                        Color color = Hatch.Color;
                        Hatch.Color = Hatch.BackgroundColor;
                        Hatch.BackgroundColor = color;
                        Hatch.PatternScale = ScaleFactor * .5;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DOTS");
                        break;

                    case HatchStyle.DashedDownwardDiagonal:
                        Hatch.PatternScale = ScaleFactor * .5;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DASH");
                        // -45 × π / 180 = -π/4, about -0.7854 radians.
                        Hatch.PatternAngle = -45.0 * (System.Math.PI / 180.0); // -45 degrees
                        break;

                    case HatchStyle.SmallConfetti:
                        // The sand pattern is scaled to 0.3 of the factor, so ScaleFactor 2 yields
                        // 0.6.
                        Hatch.PatternScale = ScaleFactor * .3;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "AR-SAND");
                        break;

                    case HatchStyle.LargeConfetti:
                        Hatch.PatternScale = ScaleFactor * .3;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "AR-CONC");
                        break;

                    case HatchStyle.HorizontalBrick:
                        Hatch.PatternScale = ScaleFactor * .2;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "AR-B816C");
                        break;

                    case HatchStyle.Divot:
                        // This is the smallest multiplier in the table; ScaleFactor 5 yields a
                        // pattern scale of 0.5.
                        Hatch.PatternScale = ScaleFactor * .1;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "GRASS");
                        break;

                    // assume dots
                    default:
                        // Any style not listed above, such as Percent50, reaches this branch and
                        // gets DOTS at the caller's scale.
                        Hatch.PatternScale = ScaleFactor;
                        Hatch.SetHatchPattern(HatchPatternType.PreDefined, "DOTS");
                        break;
                }
            }
        }

    }
}
