/*
 * Models element geometry, counts, document details and renumbering keys. PointModel is a named
 * XYZ. LocationModel gathers named points from an element: Insertion for a point location, Start
 * and End for a curve location, and one point per adaptive placement point, named after its
 * reference point. GetPoint finds a point by name and reads one coordinate from it.
 * DocumentParametersModel records the element's document path and file name. RenumberModel turns a
 * dash-separated axis order such as "Y-X-Z" into three sort values A, B and C, taken from the
 * element's bounding box.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Altavan.RevitXT.BELNETRO.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class PointModel
    {
        public XYZ Point { get; set; }
        public string Name { get; set; }

        public PointModel(XYZ point, string name)
        {
            this.Point = point;
            this.Name = name;
        }

        public PointModel()
        {
        }

        /// <summary>
        /// Maps the direction name to a coordinate of Point. Any name other than X, Y or Z falls
        /// through and returns 0.0.
        /// </summary>
        internal double GetValue(string p)
        {
            double value = 0.0;
            if(p.IsEqualTo("X"))
            {
                value = Point.X;
            }
            else if(p.IsEqualTo("Y"))
            {
                value = Point.Y;
            }
            else if( p.IsEqualTo("Z"))
            {
                value = Point.Z;
            }

            return value;
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class LocationModel
    {
        public Element RvtElement { get; set; }
        public FamilyInstance RvtInstance { get; set; }
        public bool IsAdaptive { get; set; }
        public List<PointModel> Points { get; set; }

        /// <summary>
        /// Points are added in a fixed order: location points first, then adaptive placement
        /// points. For example, a curve-based element yields Start and End. An adaptive family
        /// instance that also has a point location yields Insertion followed by its placement
        /// points.
        /// </summary>
        public LocationModel(Element element)
        {
            var doc = element.Document;
            RvtElement = element;
            RvtInstance = RvtElement as FamilyInstance;
            Points = new List<PointModel>();

            var location = RvtElement.Location;

            if (location != null)
            {
                var locationPoint = location as LocationPoint;
                if(locationPoint != null)
                {
                    var point = locationPoint.Point;
                    // Builds a new XYZ from the location's coordinates, so the model holds its own
                    // point value.
                    var pointModel = new PointModel(new XYZ(point.X, point.Y, point.Z), "Insertion");
                    Points.Add(pointModel);
                }

                var locationCurve = location as LocationCurve;
                if(locationCurve != null)
                {
                    var startpointModel = new PointModel(locationCurve.Curve.GetStartPoint(), "Start");
                    Points.Add(startpointModel);
                    var endpointModel = new PointModel(locationCurve.Curve.GetLastPoint(), "End");
                    Points.Add(endpointModel);
                }
            }

            // Only a FamilyInstance whose family is an adaptive component is checked for placement
            // points. Other elements keep IsAdaptive false.
            if(RvtInstance != null && AdaptiveComponentFamilyUtils.IsAdaptiveComponentFamily(RvtInstance.Symbol.Family))
            {
                IList<ElementId> ptIds = null;
                ptIds = AdaptiveComponentInstanceUtils.GetInstancePlacementPointElementRefIds(RvtInstance);

                if(ptIds != null)
                {
                    IsAdaptive = true;
                    foreach (ElementId id in ptIds)
                    {
                        Element pe = doc.GetElementFromDocument(id);
                        // Ids that resolve to no element, or to something other than a
                        // ReferencePoint, are skipped without adding a point.
                        if(pe != null)
                        {
                            var ptprm = pe as ReferencePoint;
                            if(ptprm != null)
                            {
                                var pointModel = new PointModel(ptprm.Position, ptprm.Name);
                                Points.Add(pointModel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs a point with the given name to exist, because the result of FirstOrDefault is used
        /// without a check. When names repeat, such as two placement points with the same name, the
        /// first one in list order is used.
        /// </summary>
        public double GetPoint(string pointName, string direction)
        {
            return Points.Where(p => p.Name.IsEqualTo(pointName)).FirstOrDefault().GetValue(direction);
        }

        public LocationModel()
        {
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class CountModel
    {
        public int Identifier { get; set; }
        public int Count { get; set; }
        public List<ElementHostModel> Elements { get; set; }
        public string Formula { get; set; }
        public string ParameterName { get; set; }

        public CountModel()
        {
            Elements = new List<ElementHostModel>();
        }
        public bool ApplyToHost { get; set; }
    }


    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class DocumentParametersModel
    {
        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        public Element RvtElement { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Level { get; set; }
        /// <summary>
        /// Joins Number and Name with a space. For example, Number "101" and Name "Office" give
        /// "101 Office".
        /// </summary>
        public string Description
        {
            get
            {
                return string.Format("{0} {1}", Number, Name);
            }
        }
        public string PathName { get; set; }
        public string FileName { get; set; }

        public DocumentParametersModel(Element element)
        {
            RvtElement = element;
            PathName = RvtElement.Document.PathName;
            // Takes the last segment of the document's full path as the file name.
            FileName = System.IO.Path.GetFileName(PathName);
        }

        public DocumentParametersModel()
        {
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementHostModel
    {
        public Element RvtHost { get; set; }
        public Element RvtElement { get; set; }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class RenumberModel
    {
        public Element RvtElement { get; set; }
        public int Id { get; set; }
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public Parameter Parameter { get; set; }

        private double _x;
        private double _y;
        private double _z;

        public RenumberModel(Element element, string method)
        {
            RvtElement = element;
            // The Id is the ElementId's hash code rather than the ElementId itself.
            Id = RvtElement.Id.GetHashCode();

            // Passing null requests the model bounding box. If there is none, A, B and C all stay
            // 0.
            var bb = RvtElement.get_BoundingBox(null);
            if(bb != null)
            {
                var xyz = bb.GetMidPoint();
                _x = xyz.X;
                _y = xyz.Y;
                // X and Y come from the box midpoint, but Z comes from the bottom of the box.
                _z = bb.Min.Z;

                // The method string gives the axis order. For "Y-X-Z", A takes the midpoint Y, B
                // the midpoint X, and C the bottom Z.
                string[] split = method.Split("-");
                if(split != null)
                {
                    A = GetValueFromMethod(0, split);
                    B = GetValueFromMethod(1, split);
                    C = GetValueFromMethod(2, split);
                }
            }
        }

        /// <summary>
        /// Returns 0.0 when the method string has too few parts or the part is not X, Y or Z. For
        /// example, "Y-X" leaves C at 0. X is rounded to 5 decimals, while Y and Z are rounded to
        /// 4.
        /// </summary>
        private double GetValueFromMethod(int index, string[] split)
        {
            if (split.Count() >= index + 1)
            {
                if (split[index].IsEqualTo("X"))
                {
                    return Math.Round(_x, 5);
                }
                else if (split[index].IsEqualTo("Y"))
                {
                    return Math.Round(_y, 4);
                }
                else if (split[index].IsEqualTo("Z"))
                {
                    return Math.Round(_z, 4);
                }
            }

            return 0.0;
        }

        public RenumberModel()
        {
        }
    }
}
