/*
 * Defines an event payload that pairs a board state with an optional message, and a static holder
 * for the app name, version numbers and trial flag. The trial flag can be changed with or without
 * saving it as a setting.
 */
using System;
using Android.Util;

namespace fenmevan
{
    #region class BoardEventArgs
    public class BoardEventArgs
    {
        public BoardEventArgs(BoardState t, string m = null)
        {
            Type = t; Msg = m;
        }

        public BoardState Type { get; private set; }

        public String Msg { get; private set; }
    }
    #endregion
    #region public static class mVersion
    public static class mVersion
    {

        /// <summary>
        /// Sets the trial flag and persists it by saving one integer under "goodie" when it is true
        /// and a different one when it is false.
        /// </summary>
        public static void set(bool res)
        {
            _trial = res;
            if (_trial)
                mUtils.mSettings.SaveInt("goodie", 8);
            else
                mUtils.mSettings.SaveInt("goodie", 7);
        }


        /// <summary>
        /// Changes only the in-memory flag and saves nothing; it differs from set only in letter
        /// case.
        /// </summary>
        public static void Set(bool res)
        {
            _trial = res;
        }

        public static bool IsTrial
        {
            get
            {
                return _trial;
            }
        }

        public static string name = "Solitaire Collection";

        public static string version = "5.37.03";


        public static int v1 = 5;
        public static int v2 = 37;
        public static int v3 = 3;

        /// <summary>
        /// Starts false, so IsTrial returns false until set or Set is called.
        /// </summary>
        static bool _trial = false;
    }

    #endregion
}
