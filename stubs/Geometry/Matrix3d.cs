// ZWCAD stand-in: Geometry.Matrix3d, a 4x4 affine transformation (row-major; default is the identity)
using System;

namespace ZwSoft.ZwCAD.Geometry
{
    public struct Matrix3d
    {
        static readonly double[] Id = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        readonly double[] _m;
        public Matrix3d(double[] data) { _m = (double[])data.Clone(); }
        double[] M => _m ?? Id;

        public static Matrix3d Identity => new Matrix3d(Id);

        static Matrix3d Affine(double a, double b, double c, double d, double e, double f, double g, double h, double i, double tx, double ty, double tz)
            => new Matrix3d(new[] { a, b, c, tx, d, e, f, ty, g, h, i, tz, 0, 0, 0, 1 });

        public static Matrix3d Displacement(Vector3d v) => Affine(1, 0, 0, 0, 1, 0, 0, 0, 1, v.X, v.Y, v.Z);

        public static Matrix3d Scaling(double s, Point3d center)
            => Affine(s, 0, 0, 0, s, 0, 0, 0, s, center.X * (1 - s), center.Y * (1 - s), center.Z * (1 - s));

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d k = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c, x = k.X, y = k.Y, z = k.Z;
            double a = t * x * x + c, b = t * x * y - s * z, cc = t * x * z + s * y;
            double d = t * x * y + s * z, e = t * y * y + c, f = t * y * z - s * x;
            double g = t * x * z - s * y, h = t * y * z + s * x, i = t * z * z + c;
            double px = center.X, py = center.Y, pz = center.Z;
            return Affine(a, b, cc, d, e, f, g, h, i,
                px - (a * px + b * py + cc * pz), py - (d * px + e * py + f * pz), pz - (g * px + h * py + i * pz));
        }

        static void Frame(Vector3d normal, out Vector3d ax, out Vector3d ay, out Vector3d n)
        {
            n = normal.GetNormal();
            ax = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(n).GetNormal();
            ay = n.CrossProduct(ax).GetNormal();
        }

        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Frame(normal, out var ax, out var ay, out var n);
            return Affine(ax.X, ay.X, n.X, ax.Y, ay.Y, n.Y, ax.Z, ay.Z, n.Z, 0, 0, 0);
        }

        public static Matrix3d operator *(Matrix3d left, Matrix3d right)
        {
            double[] a = left.M, b = right.M, r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + a[i * 4 + 3] * b[12 + j];
            return new Matrix3d(r);
        }

        public Matrix3d Inverse()
        {
            double[] a = (double[])M.Clone(), r = (double[])Id.Clone();
            for (int col = 0; col < 4; col++)
            {
                int piv = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[row * 4 + col]) > Math.Abs(a[piv * 4 + col])) piv = row;
                if (Math.Abs(a[piv * 4 + col]) < 1e-300) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput);
                if (piv != col)
                    for (int j = 0; j < 4; j++)
                    {
                        double t = a[col * 4 + j]; a[col * 4 + j] = a[piv * 4 + j]; a[piv * 4 + j] = t;
                        t = r[col * 4 + j]; r[col * 4 + j] = r[piv * 4 + j]; r[piv * 4 + j] = t;
                    }
                double p = a[col * 4 + col];
                for (int j = 0; j < 4; j++) { a[col * 4 + j] /= p; r[col * 4 + j] /= p; }
                for (int row = 0; row < 4; row++)
                {
                    if (row == col) continue;
                    double f = a[row * 4 + col];
                    if (f == 0) continue;
                    for (int j = 0; j < 4; j++) { a[row * 4 + j] -= f * a[col * 4 + j]; r[row * 4 + j] -= f * r[col * 4 + j]; }
                }
            }
            return new Matrix3d(r);
        }

        internal Point3d Transform(Point3d p)
        {
            double[] m = M;
            double x = m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3];
            double y = m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7];
            double z = m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11];
            double w = m[12] * p.X + m[13] * p.Y + m[14] * p.Z + m[15];
            return w == 1 || w == 0 ? new Point3d(x, y, z) : new Point3d(x / w, y / w, z / w);
        }

        internal Vector3d Transform(Vector3d v)
        {
            double[] m = M;
            return new Vector3d(m[0] * v.X + m[1] * v.Y + m[2] * v.Z, m[4] * v.X + m[5] * v.Y + m[6] * v.Z, m[8] * v.X + m[9] * v.Y + m[10] * v.Z);
        }
    }
}
