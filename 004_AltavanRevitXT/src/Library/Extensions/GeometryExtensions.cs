/*
 * Collects the non-empty solids of a Revit element's geometry and builds an axis-aligned box
 * around them. Both GetSolids overloads and GetBoundingBox walk the element's GeometryElement.
 * They keep top-level solids and the solids inside nested GeometryInstance objects, with IsEmpty
 * filtering out null or degenerate ones. The overload and the box method that take a transform
 * handle non-Instance elements differently: they move the element's world geometry by the inverse
 * transform and keep only its top-level solids. GetBoundingBox then merges the eight transformed
 * corners of each solid's own box.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Altavan.RevitXT.Library.Extensions
{
    /// <summary>
    /// GeometryExtensions
    /// </summary>
    internal static class GeometryExtensions
	{
        /// <summary>
        /// A solid counts as empty when it is null, which also covers objects that were not solids,
        /// or when it has no faces or no edges.
        /// </summary>
        public static bool IsEmpty(this Solid solid)
        {
            if (null == solid || solid.Faces.Size == 0 || solid.Edges.Size == 0)
            {
                return true;
            }

            return false;
        }

		public static List<Solid> GetSolids(this Element elementA, Options geOptions)
		{
			GeometryElement geomElemA = elementA.get_Geometry(geOptions);

			List<Solid> solidsA = new List<Solid>();
			// Each geometry object is tested both as a solid and as an instance; the as casts give
			// null for the other kind, and IsEmpty rejects null.
			foreach (GeometryObject geomObjA in geomElemA)
			{
				Solid solidA = geomObjA as Solid;
                if (!IsEmpty(solidA))
				{
					solidsA.Add(solidA);
				}

				GeometryInstance inst = geomObjA as GeometryInstance;
				if (null != inst)
				{
					// Nested geometry is expanded with GetTransformed(inst.Transform), so nested
					// solids come back in the same coordinates as top-level ones.
					foreach (GeometryObject geomObj in inst.SymbolGeometry.GetTransformed(inst.Transform))
					{
						Solid solidB = geomObj as Solid;
                        if (!IsEmpty(solidB))
                        {
                            solidsA.Add(solidB);
                        }
                    }
				}
			}

			return solidsA;
		}

		/// <summary>
		/// For an Instance, nested solids come from SymbolGeometry without applying the instance
		/// transform, so they stay in the symbol's own coordinates; the transform argument is used
		/// only for non-Instance elements.
		/// </summary>
		public static List<Solid> GetSolids(this Element elem, Options geOptions, Transform transform)
		{
			var geomElem = elem.get_Geometry(geOptions);
            var inst = elem as Instance;

			List<Solid> solids = new List<Solid>();

            if (inst != null)
            {
                foreach (GeometryObject geomObj in geomElem)
                {
                    Solid solidA = geomObj as Solid;
                    if (!IsEmpty(solidA))
                    {
                        solids.Add(solidA);
                    }

                    GeometryInstance geomInst = geomObj as GeometryInstance;
                    if (null != geomInst)
                    {
                        foreach (GeometryObject geomSym in geomInst.SymbolGeometry)
                        {
                            Solid solidB = geomSym as Solid;
                            if (!IsEmpty(solidB))
                            {
                                solids.Add(solidB);
                            }
                        }
                    }
                }
            }
            else
            {
                // GeometryElement can be returned from GetGeometry while GeometryInstance cannot
                // GeometryElement is in world coordinates, so we need to transform to Inverse of the Instance's Transform to get coordinates
                foreach (GeometryObject geomObj in geomElem.GetTransformed(transform.Inverse))
                {
                    Solid solidA = geomObj as Solid;
                    if (!IsEmpty(solidA))
                    {
                        solids.Add(solidA);
                    }
                }
            }

            return solids;
		}

        public static BoundingBoxXYZ GetBoundingBox(this Element elem, Options geOptions, Transform transform)
        {
            // Min starts at double.MaxValue and max at double.MinValue so the first corner
            // replaces them; with no non-empty solids the returned box keeps these values, Min
            // above Max.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            List<Solid> solids = new List<Solid>();

            Instance inst = elem as Instance;
            GeometryElement geomElem = elem.get_Geometry(geOptions);
            if (inst != null)
            {
                foreach (GeometryObject geomObj in geomElem)
                {
                    Solid solidA = geomObj as Solid;
                    if (!IsEmpty(solidA))
                    {
                        solids.Add(solidA);
                    }

                    GeometryInstance geomInst = geomObj as GeometryInstance;
                    if (null != geomInst)
                    {
                        foreach (GeometryObject geomSym in geomInst.SymbolGeometry)
                        {
                            Solid solidB = geomSym as Solid;
                            if (!IsEmpty(solidB))
                            {
                                solids.Add(solidB);
                            }
                        }
                    }
                }
            }
            else
            {
                // GeometryElement can be returned from GetGeometry while GeometryInstance cannot
                // GeometryElement is in world coordinates, so we need to transform to Inverse of the Instance's Transform to get coordinates
                foreach (GeometryObject geomObj in geomElem.GetTransformed(transform.Inverse))
                {
                    Solid solidA = geomObj as Solid;
                    if (!IsEmpty(solidA))
                    {
                        solids.Add(solidA);
                    }
                }
            }

            foreach (var solid in solids)
            {
                // The solid's box is merged using its eight corners moved by its own transform.
                BoundingBoxXYZ bb = solid.GetBoundingBox();
                if (bb != null)
                {
                    // The three low bits of i pick min or max on each axis, giving all eight
                    // corners; for i = 5 (binary 101) the corner is (Max.X, Min.Y, Max.Z). Each
                    // corner is mapped through bb.Transform because a solid's box is stored in its
                    // own frame.
                    for (int i = 0; i < 8; i++)
                    {
                        XYZ p = bb.Transform.OfPoint(new XYZ(
                            (i & 1) == 0 ? bb.Min.X : bb.Max.X,
                            (i & 2) == 0 ? bb.Min.Y : bb.Max.Y,
                            (i & 4) == 0 ? bb.Min.Z : bb.Max.Z));
                        if (p.X < minX)
                        {
                            minX = p.X;
                        }
                        if (p.Y < minY)
                        {
                            minY = p.Y;
                        }
                        if (p.Z < minZ)
                        {
                            minZ = p.Z;
                        }
                        if (p.X > maxX)
                        {
                            maxX = p.X;
                        }
                        if (p.Y > maxY)
                        {
                            maxY = p.Y;
                        }
                        if (p.Z > maxZ)
                        {
                            maxZ = p.Z;
                        }
                    }
                }
            }

            return new BoundingBoxXYZ()
            {
                Min = new XYZ(minX, minY, minZ),
                Max = new XYZ(maxX, maxY, maxZ),
            };
        }
    }
}
