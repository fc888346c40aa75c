/*
 * Keeps a stack of byte-array snapshots for undo and persists the whole stack in the settings
 * store under one name. Get pops the newest snapshot. Get(n) returns snapshot n and discards it
 * along with every later one. Save and Load convert the list to and from a sequence of
 * length-prefixed records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace fenmevan
    {
    public class Undo: List<UndoItem>
        {
        public static string name = "_undo.bin";

        /// <summary>
        /// Total payload bytes across all snapshots, not counting the 4-byte length prefix each one
        /// gets when saved.
        /// </summary>
        public int Size()
            {
            int sz = 0;
            for (int i = 0; i < this.Count; i++)
                {
                sz = sz + this[i].data.Length;
                }
            return sz;
            }

        public byte[] Get()
            {
            // An empty list gives null; otherwise the last item is removed and its bytes are
            // returned.
            UndoItem ui = (this.Count > 0) ? this[this.Count-1] : null;
            if (ui != null)
                {
                this.Remove(ui);
                return ui.data;
                }
            return null;
            }

        public byte[] Get(int n)
            {
            // n past the end gives null; a negative n makes the indexer throw
            // ArgumentOutOfRangeException.
            if (n >= this.Count)
                return null;
            UndoItem ui = this[n];
            if (ui != null)
                {
                // Removes item n and everything after it. With five items and n = 2, items 2, 3
                // and 4 are removed and item 2's bytes are returned.
                this.RemoveRange(n, this.Count - n);
                return ui.data;
                }
            return null;
            }

        byte[] Serialize()
            {
            using (MemoryStream ms = new MemoryStream())
                {
                var writer = new BinaryWriter(ms);
                for (int i = 0; i < this.Count; i++)
                    {
                    // Each record is a 4-byte little-endian length followed by the bytes, so items
                    // of 3 and 5 bytes serialize to 4+3+4+5 = 16 bytes.
                    writer.Write(this[i].data.Length);
                    writer.Write(this[i].data);
                    }
                writer.Flush();
                return ms.ToArray();
                }
            }

        void Deserialize(byte[] data)
            {
            if (data != null)
                using (MemoryStream ms = new MemoryStream(data))
                    using (BinaryReader rd = new BinaryReader(ms))
                        {
                        // Reading appends to the current contents, which is why Load clears first.
                        // A length of zero or less adds nothing and skips no bytes. A length
                        // prefix cut short throws and ends the loop, keeping the records already
                        // read. A payload cut short is added with whatever bytes remain.
                        while (ms.Position < ms.Length)
                            try
                                {
                                int len = rd.ReadInt32();
                                if (len > 0)
                                    {
                                    byte[] data1 = rd.ReadBytes(len);
                                    if ((data1 != null) && (data1.Length > 0))
                                        this.Add(new UndoItem(data1));
                                    }
                                }
                            catch
                                {
                                break;
                                }
                        }
            }

        public void Save()
            {
            byte[] data = Serialize();
            mUtils.mSettings.SaveBytes(name, data);
            }

        public void Load()
            {
            Clear();
            byte[] data1 = mUtils.mSettings.LoadBytes(name);
            // LoadBytes must not return null here; an empty array leaves the list empty.
            if (data1.Length > 0)
                Deserialize(data1);
            }
        }
    }
