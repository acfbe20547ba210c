using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using melrorio.Acad;
using Xunit;

namespace melrorio_acad_hlr.Tests
{
    public class PreviewTests
    {
        private static Database Drawing(string json, params Entity[] added)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, json);
            var db = new Database(false, true);
            db.ReadDwgFile(file, FileOpenMode.OpenForReadAndAllShare, false, null);
            File.Delete(file);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (Entity e in added)
                    ms.AppendEntity(e);
                tr.Commit();
            }
            return db;
        }

        private static bool Painted(Bitmap bmp, Point3d world, Matrix3d toEye, Func<Color, bool> colour)
        {
            Point3d p = world.TransformBy(toEye);
            return Enumerable.Range(-1, 3).Any(dx => Enumerable.Range(-1, 3).Any(dy => colour(bmp.GetPixel((int)p.X + dx, (int)p.Y + dy))));
        }

        [Fact]
        public void Preview_shows_the_entities_of_a_drawing()
        {
            var box = new Solid3d { ColorIndex = 3 };
            box.CreateBox(30, 20, 40);
            box.TransformBy(Matrix3d.Displacement(new Vector3d(80, 30, 20)));
            using (var preview = new xx_PreviewCtrlHlr { Size = new Size(400, 300), BackColor = Color.White, ForeColor = Color.Black })
            using (var bmp = new Bitmap(400, 300))
            {
                preview.Database = Drawing(@"{ ""entities"": [ {""class"":""Line"",""start"":[0,0,0],""end"":[100,0,0],""color"":1},
                    {""class"":""Polyline"",""points"":[[0,10],[40,10,1],[60,10],[60,40]],""color"":5},
                    {""class"":""Text"",""position"":[0,50,0],""text"":""PREVIEW"",""height"":8} ] }", box);
                preview.DrawToBitmap(bmp, preview.ClientRectangle);
                Matrix3d toEye = preview.WorldToEyeTransform;
                Assert.True(Painted(bmp, new Point3d(20, 0, 0), toEye, c => c.R - c.G > 60 && c.R - c.B > 60));
                Assert.True(Painted(bmp, new Point3d(60, 25, 0), toEye, c => c.B - c.R > 60 && c.B - c.G > 60));
                Assert.True(Painted(bmp, new Point3d(65, 25, 0), toEye, c => c.G - c.R > 60 && c.G - c.B > 60));
                Assert.Contains(Enumerable.Range(0, 400 * 300).Select(i => bmp.GetPixel(i % 400, i / 400)), c => c.R < 50 && c.G < 50 && c.B < 50);
            }
        }

        [Fact]
        public void A_view_button_turns_the_preview_to_its_view()
        {
            using (var form = new Form())
            using (var preview = new xx_PreviewCtrlHlr { Size = new Size(200, 100) })
            {
                var strip = new xx_ViewToolStrip();
                form.Controls.Add(strip);
                form.Controls.Add(preview);
                form.Show();
                strip.PreviewControl = preview;
                preview.Database = Drawing(@"{ ""entities"": [ {""class"":""Line"",""start"":[0,0,0],""end"":[10,0,10]} ] }");
                ToolStripItem front = strip.Items["ButtonFront"];
                var at = new MouseEventArgs(MouseButtons.Left, 1, front.Bounds.X + 2, front.Bounds.Y + 2, 0);
                foreach (string handler in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(strip, new object[] { at });

                Assert.Equal(xx_View.Front, strip.View);
                // Front: X to the right, Z up; 10 units fill nine tenths of the 100 pixels high.
                Point3d a = new Point3d(0, 0, 0).TransformBy(preview.WorldToEyeTransform), b = new Point3d(10, 0, 10).TransformBy(preview.WorldToEyeTransform);
                Assert.Equal(new[] { 55.0, 95.0, 145.0, 5.0 }, new[] { a.X, a.Y, b.X, b.Y }.Select(v => Math.Round(v, 9)));
            }
        }

        [Theory]
        [InlineData(xx_View.Top, 0, 0, -1, 0, 1, 0)]
        [InlineData(xx_View.Bottom, 0, 0, 1, 0, -1, 0)]
        [InlineData(xx_View.Front, 0, 1, 0, 0, 0, 1)]
        [InlineData(xx_View.Back, 0, -1, 0, 0, 0, 1)]
        [InlineData(xx_View.Left, 1, 0, 0, 0, 0, 1)]
        [InlineData(xx_View.Right, -1, 0, 0, 0, 0, 1)]
        [InlineData(xx_View.SE, -0.408248, 0.57735, -0.707107, -0.408248, 0.57735, 0.707107)]
        public void Each_standard_view_button_looks_along_its_direction_with_its_up_on_top(xx_View view, double dx, double dy, double dz, double ux, double uy, double uz)
        {
            Matrix3d m = new xx_ViewToolStripButton(view).ViewMatrix;
            Vector3d into = new Vector3d(dx, dy, dz).TransformBy(m), up = new Vector3d(ux, uy, uz).TransformBy(m);
            Assert.Equal(new[] { 0.0, 0, 1, 0, -1, 0 }, new[] { into.X, into.Y, into.Z, up.X, up.Y, up.Z }.Select(v => Math.Round(v, 5)));
        }
    }
}
