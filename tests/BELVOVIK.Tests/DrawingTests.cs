/*
 * Tests the drawing maths: the view rotation from Matrix3.AzimuthElevation, the ColorMap colour
 * tables, Spline interpolation and ChromatogramData's spectrum map of a line. Points pass through
 * the matrix as homogeneous 4-vectors with w = 1, and colour rows are compared by their RGB
 * columns. The map test builds a CAppFile by hand instead of opening a file, and nothing here sets
 * App state.
 */
using System;
using OBDATEC.Draw;
using OBDATEC.Info;
using Xunit;

namespace OBDATEC.Tests
{
    public class DrawingTests
    {
        private static float[] Apply(Matrix3 m, float x, float y, float z)
        {
            // Appends w = 1 to make a homogeneous point. The asserts read result index 0 as
            // across, 1 as up the screen and 2 as depth.
            return m.VectorMultiply(new float[] { x, y, z, 1 });
        }

        [Fact]
        public void AzimuthElevation_TurnsTheBoxAsTheSpinnersSay()
        {
            // Draw3D: elevation 0, azimuth 0 looks along +Y: X stays across, Z points up the screen.
            Matrix3 front = Matrix3.AzimuthElevation(0, 0);
            // In these cases the first argument of AzimuthElevation plays the elevation and the
            // second the azimuth, as the test's comments describe them.
            float[] z = Apply(front, 0, 0, 1);
            Assert.Equal(0, z[0], 5);
            Assert.Equal(1, z[1], 5);
            float[] x = Apply(front, 1, 0, 0);
            Assert.Equal(1, x[0], 5);
            Assert.Equal(0, x[1], 5);

            // Elevation 90 looks from above: Z goes into depth, Y points up the screen.
            Matrix3 top = Matrix3.AzimuthElevation(90, 0);
            Assert.Equal(1, Apply(top, 0, 1, 0)[1], 5);
            Assert.Equal(1, Apply(top, 0, 0, 1)[2], 5);

            // Azimuth 90 turns X into depth; a rotation keeps lengths, and w passes through.
            Matrix3 side = Matrix3.AzimuthElevation(20, 90);
            // With elevation 20 and azimuth 90, X lands on screen y = -sin 20° = -0.34202. Adding
            // 0.34202 and expecting 0 checks this to 4 places.
            Assert.Equal(0, Apply(side, 1, 0, 0)[1] + 0.34202f, 4);
            float[] p = Apply(side, 0.5f, -0.5f, 0.5f);
            // The point (0.5, -0.5, 0.5) has a squared length of 3 × 0.25 = 0.75.
            Assert.Equal(0.75, p[0] * p[0] + p[1] * p[1] + p[2] * p[2], 4);
            Assert.Equal(1, p[3]);
        }

        [Fact]
        public void ColorMaps_CoverTheFieldmapWithArgbRows()
        {
            // Result2D3DView offers these; Draw2D/Draw3D/ColorSpectrumCard index rows 0..FieldmapLength-1 (512).
            ColorMap cm = new ColorMap();
            // Each table has 4 columns: alpha in column 0 and red, green and blue in columns 1 to
            // 3.
            int[][,] maps =
            {
                cm.Autumn(), cm.Cool(), cm.Gray(), cm.Hot(), cm.Jet(), cm.Spring(), cm.Summer(), cm.Winter(),
                cm.Mix1(), cm.Mix2(), cm.Mix3(), cm.Mix4(), cm.Rainbow(45), cm.FallGrYl(), cm.FallRdGr(),
                cm.Cool1(255), cm.Cool11(255), cm.Cool2(255), cm.Cool22(255),
                cm.DeltaRdGr(100, 0), cm.DeltaRdBl(100, 0), cm.DeltaGrBl(100, 0), cm.DeltaGrRd(100, 0),
                cm.Hot1(), cm.Hot2()
            };
            foreach (int[,] map in maps)
            {
                Assert.True(map.GetLength(0) >= 512);
                Assert.Equal(4, map.GetLength(1));
                for (int i = 0; i < map.GetLength(0); i++)
                {
                    // Every row must be fully opaque.
                    Assert.Equal(255, map[i, 0]);
                    for (int j = 1; j < 4; j++)
                    {
                        Assert.InRange(map[i, j], 0, 255);
                    }
                }
            }

            // Checks the endpoints: Gray and Hot run from black to white and Jet from dark blue to
            // dark red. Hot2 starts where Hot ends, and Cool11 ends where Cool1 starts.
            int last = cm.Gray().GetLength(0) - 1;
            Assert.Equal(new[] { 0, 0, 0 }, Rgb(cm.Gray(), 0));
            Assert.Equal(new[] { 255, 255, 255 }, Rgb(cm.Gray(), last));
            Assert.Equal(new[] { 0, 0, 128 }, Rgb(cm.Jet(), 0));
            Assert.Equal(new[] { 128, 0, 0 }, Rgb(cm.Jet(), last));
            Assert.Equal(new[] { 0, 0, 0 }, Rgb(cm.Hot(), 0));
            Assert.Equal(new[] { 255, 255, 255 }, Rgb(cm.Hot(), last));
            Assert.Equal(Rgb(cm.Hot(), last), Rgb(cm.Hot2(), 0));
            Assert.Equal(Rgb(cm.Cool1(255), 0), Rgb(cm.Cool11(255), last));
            // Rainbow's threshold is the floor of every channel.
            Assert.True(Rgb(cm.Rainbow(45), last)[1] >= 45 && Rgb(cm.Rainbow(45), last)[0] == 255);
            // Delta maps are white at zero: with the range 0..100 that is the first row.
            Assert.Equal(new[] { 255, 255, 255 }, Rgb(cm.DeltaRdGr(100, 0), 0));
            // With the range -100 to 100, zero sits mid-table; for 512 rows, last is 511 and the
            // row checked is 255 + 1 = 256. RowNear allows 2 per channel for rounding there.
            Assert.Equal(new[] { 255, 255, 255 }, Rgb(cm.DeltaGrRd(100, -100), last / 2 + 1), new RowNear());
        }

        private static int[] Rgb(int[,] map, int row)
        {
            return new[] { map[row, 1], map[row, 2], map[row, 3] };
        }

        /// <summary>
        /// Accepts two rows when each channel differs by at most 2.
        /// </summary>
        private class RowNear : System.Collections.Generic.IEqualityComparer<int[]>
        {
            public bool Equals(int[] a, int[] b)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (Math.Abs(a[i] - b[i]) > 2) return false;
                }
                return true;
            }

            public int GetHashCode(int[] a)
            {
                // A constant hash sends every pair on to Equals, which a tolerance comparison
                // needs, since near rows could otherwise hash apart.
                return 0;
            }
        }

        [Fact]
        public void Spline_SmoothingKeepsKnotsAndStraightLines()
        {
            // ChromatogramData.SpineChormatogramData: knots at distance*(1..n), natural end conditions.
            float[] x = { 50, 100, 150, 200, 250 };
            // y = 2x + 1 at each knot, e.g. 2 × 50 + 1 = 101.
            float[] line = { 101, 201, 301, 401, 501 };
            float[] bumpy = { 300, 280, 320, 290, 310 };

            // GivenSecondOrder with 0 and 0 sets zero second derivatives at both ends. A straight
            // line already has these, so the spline should reproduce the line, as the loop below
            // asserts.
            Spline straight = new Spline(x, line, 5, Spline.BoundaryCondition.GivenSecondOrder, 0, 0);
            float[] xi = new float[9];
            float[] yi = new float[9];
            // Nine points spread evenly from 50 to 250 give a step of 25, so knot k falls at
            // output index 2k.
            Assert.True(straight.AutoInterp(9, ref xi, ref yi));
            for (int i = 0; i < 9; i++)
            {
                Assert.Equal(50 + 25 * i, xi[i], 3);
                Assert.Equal(2 * xi[i] + 1, yi[i], 2);
            }

            Spline curve = new Spline(x, bumpy, 5, Spline.BoundaryCondition.GivenSecondOrder, 0, 0);
            Assert.True(curve.AutoInterp(9, ref xi, ref yi));
            for (int k = 0; k < 5; k++)
            {
                Assert.Equal(bumpy[k], yi[2 * k], 2);
            }
            // Between 280 and 320 the curve passes smoothly, not as the straight chord.
            Assert.NotEqual(300f, yi[3], 1);

            // Outside the knots nothing is extrapolated.
            float outside = 10, y = -7;
            // 10 lies below the first knot at 50, so the call returns false and leaves y at -7.
            Assert.False(curve.SinglePointInterp(ref outside, ref y));
            Assert.Equal(-7, y);

            // A line with one tested point gives a one-knot spline: nothing to interpolate, even at 0.
            Spline single = new Spline(new float[] { 50 }, new float[] { 300 }, 1);
            float zero = 0;
            // y still holds -7 from the call above, so its staying -7 shows that nothing was
            // written.
            Assert.False(single.SinglePointInterp(ref zero, ref y));
            Assert.Equal(-7, y);
        }

        [Fact]
        public void LineSpectrumMap_HoldsTheRecordedPointsOfTheLine()
        {
            // Line 1 of three points, the middle one untested; each spectrum peaks at a different bin.
            CAppFile app = new CAppFile { LastLine = 0, LastPoint = 0, Direction = 0 };
            app.projectInfo.Lines = 1;
            app.projectInfo.Points = 3;
            app.projectInfo.PointDis = 100;
            app.analyResult.Speed = 4000;
            app.analyResult.DisplayMaxthickness = 1000;
            // Only operate[0,0] and operate[0,2] are filled below; operate[0,1] stays null as the
            // untested point.
            app.operate = new DataOperate[1, 3];
            foreach (int p in new[] { 0, 2 })
            {
                float[] sep = new float[64];
                for (int i = 0; i < 64; i++)
                {
                    // Each spectrum peaks at 1 in bin 10 + p, which is bin 10 for point 0 and bin
                    // 12 for point 2, and falls as 1/(1 + distance).
                    sep[i] = 1f / (1 + Math.Abs(i - 10 - p));
                }
                Data d = new Data { ChromatogramSpectrumLen = 64, DataChromatogramSep = sep, SpectrumMaxY = 1 };
                app.operate[0, p] = new DataOperate { datas = new System.Collections.Generic.List<Data> { d } };
            }

            ChromatogramData map = new ChromatogramData();
            map.SetGroutingModel(app);
            // Two tested points give two map rows. fMax 1 is the largest spectrum value, each peak
            // being 1/(1 + 0).
            Assert.Equal(2, map.GroutingYNum);
            Assert.True(map.CheckOK());
            Assert.Equal(1, map.fMax);
        }
    }
}
