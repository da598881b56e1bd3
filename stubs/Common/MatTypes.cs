// Stand-in for torneTec.CSMatIO.Types: the arrays and the header read from a MAT-file.
namespace torneTec.CSMatIO.Types
{
    /// <summary>A named array of a MAT-file: M rows, N columns (further dimensions count into N).</summary>
    public class MLArray
    {
        private readonly string className;

        internal MLArray(string name, int m, int n, string className)
        {
            Name = name;
            M = m;
            N = n;
            this.className = className;
        }

        public string Name { get; private set; }
        public int M { get; private set; }
        public int N { get; private set; }

        /// <summary>For example "x: 1x100 double".</summary>
        public override string ToString()
        {
            return Name + ": " + M + "x" + N + " " + className;
        }
    }

    /// <summary>A real double matrix.</summary>
    public class MLDouble : MLArray
    {
        private readonly double[] columnMajor;

        internal MLDouble(string name, int m, int n, double[] columnMajor)
            : base(name, m, n, "double")
        {
            this.columnMajor = columnMajor;
        }

        /// <summary>A new copy of the values, row by row: [row][column].</summary>
        public double[][] GetArray()
        {
            double[][] rows = new double[M][];
            for (int i = 0; i < M; i++)
            {
                rows[i] = new double[N];
                for (int j = 0; j < N; j++)
                {
                    rows[i][j] = columnMajor[j * M + i];
                }
            }
            return rows;
        }
    }

    /// <summary>The 128-byte header of a Level-5 MAT-file.</summary>
    public class MatFileHeader
    {
        internal MatFileHeader(string description)
        {
            Description = description;
        }

        /// <summary>The header text, e.g. "MATLAB 5.0 MAT-file, Platform: ..., Created on: ...".</summary>
        public string Description { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
