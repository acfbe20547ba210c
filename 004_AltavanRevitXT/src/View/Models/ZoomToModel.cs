using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Newtonsoft.Json;
using System.IO;

namespace Altavan.RevitXT.View.Models
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    internal class ZoomToModel
    {
        /// <summary>
        /// These strings equal the property names below, so renaming a property means updating its
        /// constant to match.
        /// </summary>
        public const string LEVEL_PROPERTY = "Level";
        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string CATEGORY_PROPERTY = "Category";
        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        public Element RvtElement { get; set; }

        public string Level { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Description
        {
            get
            {
                // Joins Number and Name with a space, e.g. "101" and "Lobby" give "101 Lobby"; for
                // elements that are not rooms or spaces, Number stays null and the result starts
                // with a space.
                return $"{Number} {Name}";
            }
        }
        public string Category { get; set; }
        public string PathName { get; set; }
        public string FileName { get; set; }
        public bool IsUnplacedRoom { get; set; }

        public ZoomToModel(Element element)
        {
            RvtElement = element;

            // if this is a room or a space element then try to get the name and number
            if (RvtElement is Room || RvtElement is Space)
            {
                Name = (string)RvtElement.ParseParameter(BuiltInParameter.ROOM_NAME);
                Number = (string)RvtElement.ParseParameter(BuiltInParameter.ROOM_NUMBER);
                // Category, Number and IsUnplacedRoom are only filled for rooms and spaces; other
                // elements leave them at their defaults.
                this.Category = RvtElement.Category.Name;
                IsUnplacedRoom = RvtElement.IsUnplacedRoomOrSpace();
            }
            else
            {
                // everybody has a name, right?
                Name = Locale._T("UNDEFINED NAME");
            }

            // get the level
            var rvtLevel = RvtElement.GetLevel();
            // GetLevel can give null, so a localized placeholder stands in for the level name.
            if (rvtLevel != null)
            {
                Level = rvtLevel.Name;
            }
            else
            {
                Level = Locale._T("UNDEFINED LEVEL");
            }

            // get the names for the document...we will use these to locate the correct item
            PathName = RvtElement.Document.PathName;
            FileName = Path.GetFileName(PathName);
        }

        /// <summary>
        /// An empty constructor is needed to xform back from JSON
        /// </summary>
        public ZoomToModel()
        {

        }

        /// <summary>
        /// For an element in a linked document, applies that link's transform to the box; grid
        /// elements get their box from the grid's own method instead.
        /// </summary>
        internal BoundingBoxXYZ GetBoundingBox(UIApplication uiapp)
        {
            BoundingBoxXYZ rvtBB = null;
            Transform rvtTransform = null;

            // make sure this BB has the correct xform (not sure why you need this but you do)
            var uidoc = uiapp.ActiveUIDocument;
            var doc = RvtElement.Document;
            if (doc.IsLinked)
            {
                var rvtLinks = Selection.GetFromModel(uidoc.Document, BuiltInCategory.OST_RvtLinks);
                foreach (var rvtLink in rvtLinks)
                {
                    // Links are matched by type name against the document title; if several match,
                    // the last one found supplies the transform.
                    if (rvtLink is RevitLinkInstance link &&
                        link.GetRevitLinkType().Name.IsEqualTo(doc.Title))
                    {
                        rvtTransform = link.GetTransform();
                    }
                }
            }

            // get the bounding box (the view parameter is just a process improvement to avoid model geometry)
            rvtBB = RvtElement.get_BoundingBox(null);

            // assign the transform to the BB
            if (rvtTransform != null && rvtBB != null)
            {
                // don't forget to put the link xform
                rvtBB.Transform = rvtTransform;
                uidoc.Document.RegenerateDocument();
            }

            // handle grids because for some reason they always appear short
            if (RvtElement is MultiSegmentGrid msg)
            {
                // For grids this replaces the box built above, so the link transform set earlier
                // is not carried over.
                rvtBB = msg.GetBoundingBox();
            }
            if (RvtElement is Grid grid)
            {
                rvtBB = grid.GetBoundingBox();
            }

            return rvtBB;
        }
    }
}
