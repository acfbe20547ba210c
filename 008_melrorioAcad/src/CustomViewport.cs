/*
 * Implements an AutoCAD Viewport whose view follows the parent PreviewControl's
 * WorldToEyeTransform. Camera location, target, up vector, eye-to-world transform and view
 * direction are all derived by inverting that matrix, while model-to-eye combines it with the
 * control geometry's model-to-world transform. Every value is recomputed from the parent on each
 * read, so the viewport follows view changes without caching. The projection is parallel,
 * perspective mapping passes points through unchanged, clipping is off and device corners are a
 * fixed square.
 */
using System;
using System.Linq;
//
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace melrorio.Acad
{
    /// <summary>
    /// Custom viewport class that is derived from the AutoCAD Viewport class. 
    /// </summary>
    /// <remarks>
    /// This custom viewport class takes its view transform from a preview control.
    /// The ViewportId is not set 
    /// </remarks>
    public class CustomViewport : Viewport
    {
        /// <summary>
        /// Source of all view matrices; the camera getters return default values when this is null.
        /// </summary>
        private PreviewControl mParent = null;

        public CustomViewport(PreviewControl parent)
        {
            mParent = parent;
        }
        public override int AcadWindowId
        {
            get
            {
                return 0;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Point3d CameraLocation
        {
            get
            {
                Autodesk.AutoCAD.Geometry.Point3d point3d = new Autodesk.AutoCAD.Geometry.Point3d();
                if(mParent!=null)
                {
                    // Maps the eye-space point (0,0,-1000) back to world space; with an identity
                    // world-to-eye matrix the camera sits at (0,0,-1000).
                    Autodesk.AutoCAD.Geometry.Matrix3d eyeToWorldMatrix = mParent.WorldToEyeTransform.Inverse();
                    point3d = eyeToWorldMatrix * new Autodesk.AutoCAD.Geometry.Point3d(0, 0, -1000);
                }

                return point3d;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Point3d CameraTarget
        {
            get
            {
                Autodesk.AutoCAD.Geometry.Point3d point3d = new Autodesk.AutoCAD.Geometry.Point3d();
                if (mParent != null)
                {
                    Autodesk.AutoCAD.Geometry.Matrix3d eyeToWorldMatrix = mParent.WorldToEyeTransform.Inverse();
                    // The eye-space origin mapped to world space; with an identity matrix the
                    // target is the world origin.
                    point3d = eyeToWorldMatrix * Autodesk.AutoCAD.Geometry.Point3d.Origin;
                }

                return point3d;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Vector3d CameraUpVector
        {
            get
            {
                Autodesk.AutoCAD.Geometry.Vector3d vector3d = new Autodesk.AutoCAD.Geometry.Vector3d();
                if (mParent != null)
                {
                    Autodesk.AutoCAD.Geometry.Matrix3d eyeToWorldMatrix = mParent.WorldToEyeTransform.Inverse();
                    // The eye Y axis expressed in world space; as a vector it ignores the matrix's
                    // translation.
                    vector3d = eyeToWorldMatrix * Autodesk.AutoCAD.Geometry.Vector3d.YAxis;
                }

                return vector3d;
            }
        }

        public override Extents2d DeviceContextViewportCorners
        {
            get
            {
                // A fixed square of 2000 by 2000 centred on zero, not tied to the control's pixel
                // size.
                return new Extents2d(-1000, -1000, 1000, 1000);
            }
        }

        public override Autodesk.AutoCAD.Geometry.Point3d DoInversePerspective(Autodesk.AutoCAD.Geometry.Point3d value)
        {
            // Identity mapping, matching the parallel projection reported by IsPerspective.
            return value;
        }

        public override Autodesk.AutoCAD.Geometry.Point3d DoPerspective(Autodesk.AutoCAD.Geometry.Point3d value)
        {
            return value;
        }


        public override Autodesk.AutoCAD.Geometry.Matrix3d EyeToModelTransform
        {
            get
            {
                // Recomputed from ModelToEyeTransform on each read by inverting it.
                return ModelToEyeTransform.Inverse();
            }
        }

        public override Autodesk.AutoCAD.Geometry.Matrix3d EyeToWorldTransform
        {
            get
            {
                // Falls back to the default Matrix3d value when there is no parent.
                Autodesk.AutoCAD.Geometry.Matrix3d matrix = new Autodesk.AutoCAD.Geometry.Matrix3d();
                if (mParent != null)
                {
                    matrix = mParent.WorldToEyeTransform.Inverse();
                }

                return matrix;
            }
        }

        public override FrontAndBackClipping FrontAndBackClipping
        {
            get
            {
                // Neither front nor back clipping is enabled, and both distances are zero.
                return new FrontAndBackClipping(false, false, 0, 0);
            }
        }

        public override Point2d GetNumPixelsInUnitSquare(Point3d givenWorldPoint)
        {
            // Reports one pixel per unit in each direction for any given point.
            return new Point2d(1.0, 1.0); 
        }

        public override bool IsPerspective
        {
            get
            {
                return false;
            }
        }

        public override double LinetypeGenerationCriteria
        {
            get
            {
                return 0.001;
            }
        }

        public override double LinetypeScaleMultiplier
        {
            get
            {
                return 1.0;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Matrix3d ModelToEyeTransform
        {
            get
            {

               // Matrices apply right to left: a model point is first moved by the geometry's
               // ModelToWorldTransform and then by the control's world-to-eye matrix.
               Matrix3d mat = this.WorldToEyeTransform * mParent.Geometry.ModelToWorldTransform;
                return mat;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Vector3d ViewDirection
        {
            get
            {
                // The eye Z axis turned into world space; with an identity matrix this is (0,0,1).
                return this.EyeToWorldTransform * Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
            }
        }

        public override IntPtr ViewportId
        {
            get
            {
                return IntPtr.Zero;
            }
        }

        public override Autodesk.AutoCAD.Geometry.Matrix3d WorldToEyeTransform
        {
            get
            {
                // Returns the control's matrix as it is now; the camera getters above invert this
                // same value.
                return mParent.WorldToEyeTransform;
            }
        }
    }
}
