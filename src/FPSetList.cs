using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    public static class FPSetList
    {
        public static List<string> names = null;
        static string path = "Data/flippg.txt";
        public static void MakeList()
        {
            if (names == null)
            {
                names = new List<string>();

                var fs = Card._Activity.Assets.Open(path);
                {


                    using (StreamReader sr = new StreamReader(fs))
                    {
                        string s = null;
                        do
                        {
                            s = sr.ReadLine();
                            if (s != null)
                            {
                                var m = mStr.Get(s, "#name", "(", ")");
                                if (m.Length > 1) names.Add(m);
                            }
                        } while (s != null);
                    }
                    fs.Close();
                }
            }
        }


        public static FPSet Load(string defname)
        {
            FPSet fs = null;
            var f = Card._Activity.Assets.Open(path);
            using (StreamReader sr = new StreamReader(f))
            {
                string q = "";
                do
                {
                    q = sr.ReadLine();
                    if (q != null && q.Length > 0)
                    {
                        string nm = mStr.Get(q, "#name", "(", ")");
                        if (nm.Length > 1)
                        {
                            if (fs != null) break;
                            if (nm == defname)
                            {
                                fs = new FPSet();
                                fs.SetName(q);
                                continue;
                            }
                        }
                        if (fs != null) fs.ProcessString(q);
                    }
                } while (q != null);
                if (fs != null)
                {
                    if (fs.Validate() <= 0) fs = null;
                }
            }
            f.Close();
            return fs;
        }
    }
}
