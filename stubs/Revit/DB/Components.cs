// Stand-in for the Revit API (Autodesk.Revit.DB): filter rules, adaptive components (a reference point's "Host"
// parameter names the instance it places), pinned and nested elements, project information, the room at a point,
// similar types, detail lines and pipes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A rule of a view filter: the element's parameter of the name shows the value (as text, ignoring case).</summary>
    public class FilterRule
    {
        readonly string _name, _value;
        internal FilterRule(string name, string value) { _name = name; _value = value; }
        public bool ElementPasses(Element element)
        {
            var p = element.LookupParameter(_name);
            return p != null && string.Equals(p.StorageType == StorageType.String ? p.AsString() : p.AsValueString(), _value, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A point of an adaptive component: its location point, the instance it places in its "Host" parameter.</summary>
    public class ReferencePoint : Element
    {
        public XYZ Position => (Location as LocationPoint)?.Point ?? XYZ.Zero;
    }

    public static class AdaptiveComponentInstanceUtils
    {
        public static IList<ElementId> GetInstancePlacementPointElementRefIds(FamilyInstance famInst) =>
            famInst.Document.Elements.OfType<ReferencePoint>().Where(p => p.IdParameter("Host") == famInst.Id).Select(p => p.Id).ToList();
    }

    public static class AdaptiveComponentFamilyUtils
    {
        /// <summary>A family is adaptive when reference points place its instances.</summary>
        public static bool IsAdaptiveComponentFamily(Family family) => family.Document.Elements.OfType<ReferencePoint>()
            .Any(p => (family.Document.GetElement(p.IdParameter("Host")) as FamilyInstance)?.Symbol?.Family == family);
    }

    /// <summary>The project's information (title, client, ...) as its parameters.</summary>
    public class ProjectInfo : Element { }

    public partial class Document
    {
        public ProjectInfo ProjectInformation => Elements.OfType<ProjectInfo>().FirstOrDefault();
        /// <summary>The room whose box holds the point.</summary>
        public Architecture.Room GetRoomAtPoint(XYZ point) => Elements.OfType<Architecture.Room>().FirstOrDefault(r => r.Contains(point));
    }

    public partial class Element
    {
        /// <summary>Pinned: its "Pinned" parameter is 1 (true).</summary>
        public bool Pinned => LookupParameter("Pinned")?.AsInteger() == 1;
    }

    public partial class FamilyInstance
    {
        /// <summary>The instance this one is nested in (its "SuperComponent" parameter).</summary>
        public Element SuperComponent => Document?.GetElement(IdParameter("SuperComponent"));
    }

    public partial class ElementType
    {
        /// <summary>The types an element of this type can take: of its class and category (and family, for a family's types).</summary>
        public ICollection<ElementId> GetSimilarTypes() => Document.Elements.OfType<ElementType>()
            .Where(t => t.GetType() == GetType() && t.Category == Category && (t as FamilySymbol)?.Family == (this as FamilySymbol)?.Family && t.FamilyName == FamilyName)
            .Select(t => t.Id).ToList();
    }

    /// <summary>A line drawn in a view.</summary>
    public class DetailLine : DetailCurve { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : ElementType { }
    public class PipingSystemType : ElementType { }

    /// <summary>A pipe of a type and system along a line.</summary>
    public class Pipe : Element
    {
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            var pipe = new Pipe { Category = Category.Get(BuiltInCategory.OST_PipeCurves), TypeId = pipeTypeId, LevelId = levelId, Location = new LocationCurve(new Line(startPoint, endPoint)) };
            pipe.AddParameter("SystemType", systemTypeId);
            document.Add(pipe);
            return pipe;
        }
    }
}
