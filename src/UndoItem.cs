using System.IO;

namespace fenmevan
{
    /// <summary>
    /// UndoItem is just what we keep on the UndoList
    /// </summary>
    public class UndoItem
    {
        public byte[] data;
        public UndoItem(MemoryStream stream)
        {
            data = stream.ToArray();
        }

        public UndoItem(byte[] array)
        {
            data = array;
        }

    }


}
