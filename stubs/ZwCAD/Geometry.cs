// Stand-in for the CAD host's geometry API (ZwSoft.ZwCAD.Geometry): points, vectors, 4x4
// matrices and extents doing real geometry. Only the members that the GM files call.
namespace ZwSoft.ZwCAD.Geometry
{
    using System;

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public override string ToString() { return FormattableString.Invariant($"({X},{Y})"); }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        internal double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        internal Vector3d Normal() { double l = Length; return new Vector3d(X / l, Y / l, Z / l); }
        internal Vector3d Cross(Vector3d v) { return new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X); }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin { get { return new Point3d(); } }
        public double DistanceTo(Point3d p) { return (this - p).Length; }
        public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public Point3d TransformBy(Matrix3d m) { return m.Apply(this); }
        public override string ToString() { return FormattableString.Invariant($"({X},{Y},{Z})"); }
    }

    public struct Matrix3d
    {
        private double[,] _m;

        private Matrix3d(double[,] m) { _m = m; }

        private double[,] Cells
        {
            get { return _m ?? new double[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } }; }
        }

        private static Matrix3d Of(Vector3d c0, Vector3d c1, Vector3d c2, Vector3d t)
        {
            return new Matrix3d(new double[,] { { c0.X, c1.X, c2.X, t.X }, { c0.Y, c1.Y, c2.Y, t.Y }, { c0.Z, c1.Z, c2.Z, t.Z }, { 0, 0, 0, 1 } });
        }

        public static Matrix3d Displacement(Vector3d v)
        {
            return Of(new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1), v);
        }

        /// <summary>
        /// Rotation by angle (radians, right hand) about the axis through center.
        /// </summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.Normal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            Matrix3d r = Of(
                new Vector3d(t * u.X * u.X + c, t * u.X * u.Y + s * u.Z, t * u.X * u.Z - s * u.Y),
                new Vector3d(t * u.X * u.Y - s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z + s * u.X),
                new Vector3d(t * u.X * u.Z + s * u.Y, t * u.Y * u.Z - s * u.X, t * u.Z * u.Z + c),
                new Vector3d());
            Vector3d toCenter = center - Point3d.Origin;
            return Displacement(toCenter) * r * Displacement(new Vector3d(-toCenter.X, -toCenter.Y, -toCenter.Z));
        }

        /// <summary>
        /// From the coordinates of the plane through the origin with this normal to world
        /// coordinates; the plane's X axis follows the arbitrary axis rule of drawing files.
        /// </summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d n = normal.Normal();
            Vector3d ax = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64) ? new Vector3d(0, 1, 0).Cross(n) : new Vector3d(0, 0, 1).Cross(n);
            ax = ax.Normal();
            return Of(ax, n.Cross(ax), n, new Vector3d());
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[,] x = a.Cells, y = b.Cells, r = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i, j] += x[i, k] * y[k, j];
            return new Matrix3d(r);
        }

        public Matrix3d Inverse()
        {
            double[,] a = (double[,])Cells.Clone(), r = new Matrix3d().Cells;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++) { if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col])) pivot = row; }
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                    t = r[col, k]; r[col, k] = r[pivot, k]; r[pivot, k] = t;
                }
                double d = a[col, col];
                for (int k = 0; k < 4; k++) { a[col, k] /= d; r[col, k] /= d; }
                for (int row = 0; row < 4; row++)
                {
                    if (row == col) continue;
                    double f = a[row, col];
                    for (int k = 0; k < 4; k++) { a[row, k] -= f * a[col, k]; r[row, k] -= f * r[col, k]; }
                }
            }
            return new Matrix3d(r);
        }

        internal Point3d Apply(Point3d p)
        {
            double[,] m = Cells;
            return new Point3d(
                m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
        }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        /// <summary>
        /// This stub compares both corners exactly, so points that differ by a rounding error count
        /// as different. The host's IsEqualTo compares within the global geometric tolerance.
        /// </summary>
        public bool IsEqualTo(Extents3d other)
        {
            return MinPoint.Equals(other.MinPoint) && MaxPoint.Equals(other.MaxPoint);
        }

        internal void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        public void AddExtents(Extents3d e)
        {
            AddPoint(e.MinPoint);
            AddPoint(e.MaxPoint);
        }

        /// <summary>
        /// The box around the eight transformed corners.
        /// </summary>
        public void TransformBy(Matrix3d m)
        {
            Point3d a = MinPoint, b = MaxPoint;
            Extents3d r = new Extents3d(a.TransformBy(m), a.TransformBy(m));
            foreach (double x in new[] { a.X, b.X })
                foreach (double y in new[] { a.Y, b.Y })
                    foreach (double z in new[] { a.Z, b.Z })
                        r.AddPoint(new Point3d(x, y, z).TransformBy(m));
            this = r;
        }

        public override string ToString() { return MinPoint + "-" + MaxPoint; }
    }
}
