using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using melrorio.Acad;
using Xunit;

namespace melrorio_acad_hlr.Tests
{
    public class HlrTests
    {
        // Looking from the front and above at a box from (0,0,0) to (10,20,30): its front and top faces are seen.
        private static readonly Vector3d s_view = new Vector3d(0, 1, -1);

        private static DBObjectCollection Box()
        {
            var box = new Solid3d();
            box.CreateBox(10, 20, 30);
            box.TransformBy(Matrix3d.Displacement(new Vector3d(5, 10, 15)));
            var solids = new DBObjectCollection();
            solids.Add(box);
            return solids;
        }

        [Fact]
        public void GetHiddenLines_returns_the_edges_of_a_solid_projected_along_the_view_direction()
        {
            DBObjectCollection visible = new DBObjectCollection(), hidden = new DBObjectCollection();
            xx_Hlr.GetHiddenLines(Box(), s_view, ref visible, ref hidden);

            Assert.Equal(7, visible.Count);
            Assert.Equal(5, hidden.Count);
            var lines = visible.Cast<Line>().Concat(hidden.Cast<Line>()).ToList();
            Assert.All(lines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }), p => Assert.Equal(0, p.GetAsVector().DotProduct(s_view), 9));
            // The top front edge, at Y 0 and Z 30, lands half way on the plane through the origin.
            Assert.Contains(visible.Cast<Line>(), l => l.StartPoint.IsEqualTo(new Point3d(0, 15, 15)) && l.EndPoint.IsEqualTo(new Point3d(10, 15, 15)));
        }

        [Fact]
        public void SetDrawHiddenLines_false_leaves_the_hidden_lines_out_until_a_new_xx_Hlr()
        {
            DBObjectCollection visible = new DBObjectCollection(), hidden = new DBObjectCollection();
            xx_Hlr.SetDrawHiddenLines(false);
            xx_Hlr.GetHiddenLines(Box(), s_view, ref visible, ref hidden);
            Assert.Equal(new[] { 7, 0 }, new[] { visible.Count, hidden.Count });

            using (new xx_Hlr())
                xx_Hlr.GetHiddenLines(Box(), s_view, ref visible, ref hidden);
            Assert.Equal(5, hidden.Count);
        }
    }
}
