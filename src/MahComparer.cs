/*
 * Orders Mah objects for sorting, delegating to their own CompareTo and reversing the result
 * whenever the direction field holds any nonzero value; a separate static method ranks two Mah
 * objects purely by Value.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Java.Util.Zip;
using Java.Lang;
using Android.Provider;
using System.Collections.Generic;
using Android.Media;
using Android.Util;
using Android.Views.Animations;
using Android.Animation;
using Android.Renderscripts;
using Android.Text;
using Java.Nio;
using Object = Java.Lang.Object;
using static fenmevan.Data;
using Math = Java.Lang.Math;
using String = System.String;
using System.Runtime.CompilerServices;

namespace fenmevan
{	
	public class MahComparer : IComparer<Mah>
	{
        private int dir;
        public int Direction
		{
            get
            {
                return dir;
            }
            set
            {
                dir = value;
            }
        }
        public static int MahCompare (Mah c1, Mah c2)
		{
			if (c1.Value < c2.Value)
				return -1;
			if (c1.Value > c2.Value)
				return 1;
			return 0;
		}

		public int Compare (Mah c1, Mah c2)
		{
            int r = c1.CompareTo(c2);
            // Any nonzero direction, not just 1 or -1, negates the result, so a pair ranked -1
            // becomes 1 and the order turns descending.
            if (dir != 0)
                return -r;
			return r;
        }

    }
}
