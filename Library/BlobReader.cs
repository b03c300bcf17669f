/*
 * Reads the bytes of column 0 of the reader's current row in 2048-byte chunks, appending each
 * chunk to a stream until GetBytes returns 0. A NULL column yields an empty array.
 */
using System.Data.Common;

static class BlobReader
{
    public static byte[] ReadBlob(DbDataReader reader)
    {
        const int kiBufSize = 2048;
        byte[] rgbBlob = new byte[kiBufSize];

        byte[] rgbVal;
        if(!reader.IsDBNull(0))
        {
            long lRead, lCount = 0;

            using (System.IO.MemoryTributary guidStream = new System.IO.MemoryTributary())
            {
                while ((lRead = reader.GetBytes(0, lCount, rgbBlob, 0, rgbBlob.Length)) > 0)
                {
                    lCount += lRead;
                    guidStream.Write(rgbBlob, 0, (int)lRead);
                }
                rgbVal = guidStream.ToArray();
            }
        }
        else
        {
            return new byte[0];
        }

        return rgbVal;
    }
}
