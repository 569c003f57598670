// Stand-in for Managed DirectX 9 (Microsoft.DirectX), which needs Windows and the DirectX runtime.
// Only the members that the engine calls; the matrices are the real left-handed ones.
namespace Microsoft.DirectX
{
    /// <summary>a vector with three components</summary>
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }

    /// <summary>a 4x4 matrix, row by row</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        /// <summary>left-handed view matrix of a camera at eye looking at target</summary>
        public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up)
        {
            Vector3 zAxis = Normalize(new Vector3(target.X - eye.X, target.Y - eye.Y, target.Z - eye.Z));
            Vector3 xAxis = Normalize(Cross(up, zAxis));
            Vector3 yAxis = Cross(zAxis, xAxis);
            Matrix result = new Matrix();
            result.M11 = xAxis.X; result.M12 = yAxis.X; result.M13 = zAxis.X;
            result.M21 = xAxis.Y; result.M22 = yAxis.Y; result.M23 = zAxis.Y;
            result.M31 = xAxis.Z; result.M32 = yAxis.Z; result.M33 = zAxis.Z;
            result.M41 = -Dot(xAxis, eye); result.M42 = -Dot(yAxis, eye); result.M43 = -Dot(zAxis, eye);
            result.M44 = 1.0f;
            return result;
        }

        /// <summary>left-handed perspective projection from a vertical field of view</summary>
        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float zNear, float zFar)
        {
            float yScale = 1.0f / (float)System.Math.Tan(fieldOfViewY / 2);
            Matrix result = new Matrix();
            result.M11 = yScale / aspectRatio;
            result.M22 = yScale;
            result.M33 = zFar / (zFar - zNear);
            result.M34 = 1.0f;
            result.M43 = -zNear * zFar / (zFar - zNear);
            return result;
        }

        /// <summary>scales along the three axes</summary>
        public static Matrix Scaling(float x, float y, float z)
        {
            Matrix result = new Matrix();
            result.M11 = x;
            result.M22 = y;
            result.M33 = z;
            result.M44 = 1.0f;
            return result;
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        private static Vector3 Normalize(Vector3 v)
        {
            float length = (float)System.Math.Sqrt(Dot(v, v));
            return new Vector3(v.X / length, v.Y / length, v.Z / length);
        }
    }
}
