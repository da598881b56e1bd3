// Stand-in for torneTec.CSMatIO.Io.MatFileReader: reads the arrays of a Level-5 MAT-file (also
// compressed ones). Real double matrices become MLDouble, other arrays MLArray (name and size
// only). The whole file is read in the constructor, so it is not kept open. Anything that is not a
// readable MAT-file raises an IOException.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using torneTec.CSMatIO.Types;

namespace torneTec.CSMatIO.Io
{
    /// <summary>
    /// Reads the whole file in the constructor. ReadFile checks the endian mark and the version in
    /// the header. ReadElements then walks the tagged data elements, inflating miCOMPRESSED ones
    /// and reading inside them. ReadMatrix turns each named miMATRIX element into an array, added
    /// to Data in file order. The swap flag, set from the header, sends every multi-byte read
    /// through Ordered. Any failure that is not already an IOException is wrapped in one.
    /// </summary>
    public class MatFileReader
    {
        // data element types (mi...) and array classes (mx...) of the MAT-file format
        private const int miINT8 = 1, miUINT8 = 2, miINT16 = 3, miUINT16 = 4, miINT32 = 5, miUINT32 = 6,
            miSINGLE = 7, miDOUBLE = 9, miINT64 = 12, miUINT64 = 13, miMATRIX = 14, miCOMPRESSED = 15;
        private const int mxDOUBLE = 6;
        private static readonly string[] classNames = { "unknown", "cell", "struct", "object", "char", "sparse",
            "double", "single", "int8", "uint8", "int16", "uint16", "int32", "uint32", "int64", "uint64" };

        private readonly List<MLArray> data = new List<MLArray>();
        private bool swap; // the file's byte order differs from this machine's

        public MatFileReader(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            try
            {
                ReadFile(bytes);
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new IOException("Not a readable MAT-file: " + fileName, ex);
            }
        }

        public MatFileHeader MatFileHeader { get; private set; }

        /// <summary>The named arrays in file order.</summary>
        public IEnumerable<MLArray> Data
        {
            get { return data.AsReadOnly(); }
        }

        /// <summary>The array of that name, or null.</summary>
        public MLArray GetMLArray(string name)
        {
            return data.Find(delegate (MLArray a) { return a.Name == name; });
        }

        private void ReadFile(byte[] b)
        {
            string endian = b.Length >= 128 ? Encoding.ASCII.GetString(b, 126, 2) : "";
            if (endian != "IM" && endian != "MI")
            {
                throw new IOException("Not a Level-5 MAT-file.");
            }
            swap = (endian == "IM") != BitConverter.IsLittleEndian;
            int version = (int)UInt(b, 124, 2);
            if (version != 0x0100)
            {
                throw new IOException("Unsupported MAT-file version 0x" + version.ToString("X4") + ".");
            }
            string text = Encoding.ASCII.GetString(b, 0, 116).TrimEnd(' ', '\0');
            MatFileHeader = new MatFileHeader(text);
            ReadElements(b, 128, b.Length);
        }

        private void ReadElements(byte[] b, int pos, int end)
        {
            while (pos + 8 <= end)
            {
                int type, size, dataPos, next;
                ReadTag(b, pos, out type, out size, out dataPos, out next);
                if (dataPos + size > end)
                {
                    throw new IOException("MAT-file data element is cut off.");
                }
                if (type == miCOMPRESSED)
                {
                    byte[] inflated = Inflate(b, dataPos, size);
                    ReadElements(inflated, 0, inflated.Length);
                }
                else if (type == miMATRIX && size > 0)
                {
                    MLArray array = ReadMatrix(b, dataPos, dataPos + size);
                    if (array != null)
                    {
                        data.Add(array);
                    }
                }
                pos = next;
            }
        }

        /// <summary>Reads a tag (normal or small-data-element format): where the data is and where the next element starts.</summary>
        private void ReadTag(byte[] b, int pos, out int type, out int size, out int dataPos, out int next)
        {
            uint first = UInt(b, pos, 4);
            if ((first >> 16) != 0)
            {
                type = (int)(first & 0xFFFF);
                size = (int)(first >> 16);
                dataPos = pos + 4;
                next = pos + 8;
            }
            else
            {
                type = (int)first;
                size = (int)UInt(b, pos + 4, 4);
                dataPos = pos + 8;
                next = type == miCOMPRESSED ? dataPos + size : dataPos + ((size + 7) & ~7);
            }
        }

        /// <summary>An miMATRIX element: array flags, dimensions, name, real part. Unnamed arrays are skipped.</summary>
        private MLArray ReadMatrix(byte[] b, int pos, int end)
        {
            int type, size, dataPos, next;
            ReadTag(b, pos, out type, out size, out dataPos, out next);
            uint flags = UInt(b, dataPos, 4);
            int mxClass = (int)(flags & 0xFF);
            bool complex = (flags & 0x800) != 0;
            bool logical = (flags & 0x200) != 0;

            ReadTag(b, next, out type, out size, out dataPos, out next);
            int[] dims = new int[size / 4];
            for (int i = 0; i < dims.Length; i++)
            {
                dims[i] = (int)UInt(b, dataPos + 4 * i, 4);
            }
            if (dims.Length < 2)
            {
                throw new IOException("MAT-file array without dimensions.");
            }
            int m = dims[0];
            int n = 1;
            for (int i = 1; i < dims.Length; i++)
            {
                n *= dims[i];
            }

            ReadTag(b, next, out type, out size, out dataPos, out next);
            string name = Encoding.ASCII.GetString(b, dataPos, size);
            if (name.Length == 0)
            {
                return null;
            }

            if (mxClass == mxDOUBLE && !complex && dims.Length == 2)
            {
                double[] values = new double[0];
                if (next + 8 <= end)
                {
                    ReadTag(b, next, out type, out size, out dataPos, out next);
                    values = ToDoubles(b, type, dataPos, size);
                }
                if (values.Length != m * n)
                {
                    throw new IOException("MAT-file array " + name + " holds the wrong number of values.");
                }
                return new MLDouble(name, m, n, values);
            }
            // Only real two-dimensional doubles keep their values in this stub. Complex doubles
            // and the char, cell, struct and other classes come back as a bare MLArray with name,
            // size and class text only, whereas CSMatIO reads them into their own types such as
            // MLChar, MLCell and MLStructure, and complex doubles with their imaginary part.
            string className = mxClass < classNames.Length ? classNames[mxClass] : classNames[0];
            return new MLArray(name, m, n, (logical ? "logical" : className) + (complex ? " complex" : ""));
        }

        /// <summary>Numeric data of any mi type, as doubles.</summary>
        private double[] ToDoubles(byte[] b, int type, int pos, int size)
        {
            int width;
            switch (type)
            {
                case miINT8: case miUINT8: width = 1; break;
                case miINT16: case miUINT16: width = 2; break;
                case miINT32: case miUINT32: case miSINGLE: width = 4; break;
                case miDOUBLE: case miINT64: case miUINT64: width = 8; break;
                default: throw new IOException("MAT-file data type " + type + " is not numeric.");
            }
            double[] values = new double[size / width];
            for (int i = 0; i < values.Length; i++)
            {
                int p = pos + i * width;
                int at;
                byte[] x = Ordered(b, p, width, out at);
                switch (type)
                {
                    case miINT8: values[i] = (sbyte)x[at]; break;
                    case miUINT8: values[i] = x[at]; break;
                    case miINT16: values[i] = BitConverter.ToInt16(x, at); break;
                    case miUINT16: values[i] = BitConverter.ToUInt16(x, at); break;
                    case miINT32: values[i] = BitConverter.ToInt32(x, at); break;
                    case miUINT32: values[i] = BitConverter.ToUInt32(x, at); break;
                    case miSINGLE: values[i] = BitConverter.ToSingle(x, at); break;
                    case miDOUBLE: values[i] = BitConverter.ToDouble(x, at); break;
                    case miINT64: values[i] = BitConverter.ToInt64(x, at); break;
                    default: values[i] = BitConverter.ToUInt64(x, at); break;
                }
            }
            return values;
        }

        /// <summary>An unsigned value of 2 or 4 bytes in the file's byte order.</summary>
        private uint UInt(byte[] b, int pos, int width)
        {
            int at;
            byte[] x = Ordered(b, pos, width, out at);
            return width == 2 ? BitConverter.ToUInt16(x, at) : BitConverter.ToUInt32(x, at);
        }

        /// <summary>The bytes of one value in this machine's order: b itself, or a reversed copy.</summary>
        private byte[] Ordered(byte[] b, int pos, int width, out int at)
        {
            if (pos < 0 || pos + width > b.Length)
            {
                throw new IOException("MAT-file ends too early.");
            }
            if (!swap)
            {
                at = pos;
                return b;
            }
            byte[] copy = new byte[width];
            Array.Copy(b, pos, copy, 0, width);
            Array.Reverse(copy);
            at = 0;
            return copy;
        }

        /// <summary>miCOMPRESSED: a zlib stream (2-byte header, then deflate data).</summary>
        private static byte[] Inflate(byte[] b, int pos, int size)
        {
            using (MemoryStream input = new MemoryStream(b, pos + 2, size - 2))
            using (DeflateStream inflater = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                inflater.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
