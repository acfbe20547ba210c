using System;
using System.IO;
using melrorio;
using Xunit;

namespace melrorio.Tests
{
    public class CoreTests
    {
        [Fact]
        public void FindFileSearchesSubfoldersOnlyWhenAsked()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string sub = Path.Combine(root, "sub");
            Directory.CreateDirectory(sub);
            string found = Path.Combine(sub, "a.docx");
            File.WriteAllText(found, "");
            try
            {
                string name = Path.Combine(root, "a.docx");
                Assert.False(xx_Path.FindFile(ref name, SearchOption.TopDirectoryOnly));
                Assert.Equal(Path.Combine(root, "a.docx"), name);

                Assert.True(xx_Path.FindFile(ref name, SearchOption.AllDirectories));
                Assert.Equal(found, name);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // 003 writes Values column by column; 001 reads the 16 values row by row into an AutoCAD
        // Matrix3d that maps column vectors.
        private static double[] Apply003To001(xx_GeMatrix3d mat, double x, double y, double z)
        {
            double[] trafo = new double[16];
            for (int col = 0; col < 4; col++)
                for (int row = 0; row < 4; row++)
                    trafo[col * 4 + row] = mat.Values[row][col];
            double[] p = { x, y, z, 1 };
            double[] result = new double[3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                    result[r] += trafo[r * 4 + c] * p[c];
            return result;
        }

        private static void AssertPoint(double x, double y, double z, double[] p)
        {
            Assert.Equal(x, p[0], 9);
            Assert.Equal(y, p[1], 9);
            Assert.Equal(z, p[2], 9);
        }

        [Fact]
        public void RotationWrittenBy003TurnsTheSameWayIn001()
        {
            // 003: an element facing +X gets rot = -angle(Y about Z) = -pi/2.
            xx_GeVector3d facing = new xx_GeVector3d(1, 0, 0);
            double rot = -facing.AngleTo(xx_GeVector3d.kYAxis, xx_GeVector3d.kZAxis);
            Assert.Equal(-Math.PI / 2, rot, 9);

            // So the block's own Y (its facing) must end up along +X in AutoCAD.
            xx_GeMatrix3d mat = xx_GeMatrix3d.Rotation(rot, xx_GeVector3d.kZAxis, xx_GePoint3d.kOrigin);
            AssertPoint(1, 0, 0, Apply003To001(mat, 0, 1, 0));

            // A rotation about another center keeps that center: the translation lands in the
            // last column of 001's matrix.
            mat = xx_GeMatrix3d.Rotation(Math.PI, xx_GeVector3d.kZAxis, new xx_GePoint3d { X = 1 });
            AssertPoint(2, 0, 0, Apply003To001(mat, 0, 0, 0));

            // SetCoordSystem(origin, x, z, y) as 003 calls it: the second axis becomes the image of Y.
            mat.SetCoordSystem(xx_GePoint3d.kOrigin, new xx_GeVector3d(0, 1, 0), new xx_GeVector3d(-1, 0, 0), new xx_GeVector3d(0, 0, 1));
            AssertPoint(0, 1, 0, Apply003To001(mat, 1, 0, 0));
            AssertPoint(-1, 0, 0, Apply003To001(mat, 0, 1, 0));
        }

        [Fact]
        public void ResourceTextsOfARegisteredAssemblyElseTheKey()
        {
            // The core library registers its own texts, as 007 formats them.
            Assert.Contains("{0}", xx_Translate.ExcelFileExists_AskOverwrite);
            Assert.Equal("Missing", xx_Resource.GetString("Missing", typeof(xx_Translate).Assembly));
            Assert.Equal("Error", xx_Resource.GetString("Error", typeof(CoreTests).Assembly));
        }
    }
}
