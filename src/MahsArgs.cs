/*
 * Bundles one Mah, an action, a point and up to two extra objects into a single value whose
 * properties can only be set through the constructor.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Graphics;
using Java.Util.Zip;
using Java.Lang;
using Android.Media;
using Android.Content.PM;
using static Android.Content.PM.PackageManager;

namespace fenmevan
{
    public class MahsArgs
    {
        public Mah Card { get; private set; }
        public MahAction Action { get; private set; }
        public Point point { get; private set; }
        public object obj { get; private set; }
        public object obj2 { get; private set; }

        /// <summary>
        /// The second extra object is optional and stays null when omitted.
        /// </summary>
        public MahsArgs (Mah t, MahAction a, Point p, object o, object o2=null)
        {
            this.Card = t;
            this.Action = a;
            this.point = p;
            this.obj = o;
            this.obj2 = o2;
        }
    }
}
