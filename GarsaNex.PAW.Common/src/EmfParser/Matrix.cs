using System;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Affine matrix in the row-vector convention: [[a b 0][c d 0][e f 1]], a point is the row
	/// [x y 1], so p' = p * M and A * B applies A first. Matrix(x, y) is such a 1x3 point row.
	/// The single indexer reads the elements in a, b, c, d, e, f order.
	/// </summary>
	public class Matrix
	{
		private readonly float[,] m;

		public Matrix() : this(1, 0, 0, 1, 0, 0) { }

		public Matrix(float a, float b, float c, float d, float e, float f)
		{
			m = new float[,] { { a, b, 0 }, { c, d, 0 }, { e, f, 1 } };
		}

		public Matrix(float x, float y)
		{
			m = new float[,] { { x, y, 1 } };
		}

		public Matrix(Matrix src)
		{
			m = (float[,])src.m.Clone();
		}

		private Matrix(int rows, int cols)
		{
			m = new float[rows, cols];
		}

		public static Matrix IdentityMatrix(int rows, int cols)
		{
			Matrix r = new Matrix(rows, cols);
			for (int i = 0; i < Math.Min(rows, cols); i++)
				r.m[i, i] = 1;
			return r;
		}

		public int Rows { get { return m.GetLength(0); } }
		public int Cols { get { return m.GetLength(1); } }

		public float this[int k]
		{
			get { return m[k / 2, k % 2]; }
			set { m[k / 2, k % 2] = value; }
		}

		public float this[int r, int c]
		{
			get { return m[r, c]; }
			set { m[r, c] = value; }
		}

		public static Matrix operator *(Matrix l, Matrix r)
		{
			if (l.Cols != r.Rows)
				throw new ArgumentException("Matrix sizes do not match.");
			Matrix p = new Matrix(l.Rows, r.Cols);
			for (int i = 0; i < l.Rows; i++)
				for (int j = 0; j < r.Cols; j++)
				{
					float s = 0;
					for (int k = 0; k < l.Cols; k++)
						s += l.m[i, k] * r.m[k, j];
					p.m[i, j] = s;
				}
			return p;
		}

		public static bool operator ==(Matrix l, Matrix r)
		{
			if (ReferenceEquals(l, r)) return true;
			if ((object)l == null || (object)r == null) return false;
			return l.Equals(r);
		}

		public static bool operator !=(Matrix l, Matrix r)
		{
			return !(l == r);
		}

		public override bool Equals(object obj)
		{
			Matrix o = obj as Matrix;
			if ((object)o == null || o.Rows != Rows || o.Cols != Cols) return false;
			for (int i = 0; i < Rows; i++)
				for (int j = 0; j < Cols; j++)
					if (m[i, j] != o.m[i, j]) return false;
			return true;
		}

		public override int GetHashCode()
		{
			int h = 17;
			foreach (float v in m) h = h * 31 + v.GetHashCode();
			return h;
		}

		/// <summary>
		/// Inverse of the affine 3x3 matrix.
		/// </summary>
		public Matrix Inverse()
		{
			float a = this[0], b = this[1], c = this[2], d = this[3], e = this[4], f = this[5];
			float det = a * d - b * c;
			if (det == 0)
				throw new InvalidOperationException("Matrix is not invertible.");
			return new Matrix(d / det, -b / det, -c / det, a / det,
				(c * f - d * e) / det, (b * e - a * f) / det);
		}

		public void Transform(ref float x, ref float y)
		{
			float nx = x * this[0] + y * this[2] + this[4];
			y = x * this[1] + y * this[3] + this[5];
			x = nx;
		}

		/// <summary>
		/// Applies only the linear part (no translation), for distances and sizes.
		/// </summary>
		public void VTransform(ref float x, ref float y)
		{
			float nx = x * this[0] + y * this[2];
			y = x * this[1] + y * this[3];
			x = nx;
		}
	}

	/// <summary>
	/// Marks the PDF commands that take part in building a clipping path.
	/// </summary>
	public interface PDFClippingOperation
	{
	}
}
