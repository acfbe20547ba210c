// Stand-in for the Revit API (Autodesk.Revit.DB): assembly views and sheets. A view or sheet made for an assembly
// belongs to it (its "Assembly" parameter); a detail view looks at the assembly's box from one side, its crop box
// being the box seen from there.
namespace Autodesk.Revit.DB
{
    public enum AssemblyDetailViewOrientation { ElevationTop, ElevationBottom, ElevationLeft, ElevationRight, ElevationFront, ElevationBack, DetailSectionA, DetailSectionB, HorizontalDetail }

    public static class AssemblyViewUtils
    {
        public static ViewSheet CreateSheet(Document doc, ElementId assemblyInstanceId, ElementId titleBlockId)
        {
            var sheet = ViewSheet.Create(doc, titleBlockId);
            sheet.AddParameter("Assembly", assemblyInstanceId);
            return sheet;
        }

        public static View3D Create3DOrthographic(Document doc, ElementId assemblyInstanceId) =>
            For(doc, assemblyInstanceId, new View3D(), "3D Ortho", null);

        public static ViewSection CreateDetailSection(Document doc, ElementId assemblyInstanceId, AssemblyDetailViewOrientation direction) =>
            For(doc, assemblyInstanceId, new ViewSection(), direction.ToString(), direction);

        static T For<T>(Document doc, ElementId assemblyInstanceId, T view, string name, AssemblyDetailViewOrientation? direction) where T : View
        {
            var assembly = doc.GetElement(assemblyInstanceId);
            view.Category = Category.Get(BuiltInCategory.OST_Views);
            view.AddParameter("Assembly", assemblyInstanceId);
            var b = assembly.Box;
            if (b != null && direction != null)
            {
                // The side seen: across (x) and up (y) on the view, with the depth left out.
                var d = direction.Value;
                var top = d == AssemblyDetailViewOrientation.ElevationTop || d == AssemblyDetailViewOrientation.ElevationBottom || d == AssemblyDetailViewOrientation.HorizontalDetail;
                var side = d == AssemblyDetailViewOrientation.ElevationLeft || d == AssemblyDetailViewOrientation.ElevationRight || d == AssemblyDetailViewOrientation.DetailSectionB;
                var size = new XYZ(side ? b.Max.Y - b.Min.Y : b.Max.X - b.Min.X, top ? b.Max.Y - b.Min.Y : b.Max.Z - b.Min.Z, 0);
                view.Box = new BoundingBoxXYZ { Min = size * -0.5, Max = size * 0.5 };
            }
            doc.Add(view);
            view.Name = assembly.Name + " - " + name + " " + view.Id.IntegerValue;
            return view;
        }
    }
}
