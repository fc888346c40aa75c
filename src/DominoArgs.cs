using System;
using Android.Graphics;
using Android.Text;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Views;

namespace fenmevan
{
    public struct thItem
    {
        public double wtoh;
        public Color fcolor, bcolor, fbcb, fbcbt, acolor;
        public thItem(double w, Color c, Color b, Color _fbcb, Color _fbcbt, Color _acolor)
        {
            wtoh = w; fcolor = c; bcolor = b; fbcb = _fbcb; fbcbt = _fbcbt; acolor = _acolor;
        }
    }

    /// <summary>
    /// Сравнитель карт
    /// </summary>
    public class DominoComparer : IComparer<Domino>
    {
        /// <summary>
        /// Метод сравнения - между мастями или внутри масти.
        /// </summary>
        private DominoComparisonType _comparisonType;
        /// <summary>
        /// Направление сортировки: не 0 - обратный порядок
        /// </summary>
        private int dir;

        public DominoComparisonType ComparisonMethod { get { return _comparisonType; } set { _comparisonType = value; } }
        public int Direction { get { return dir; } set { dir = value; } }
        public static int DominoCompare(Domino c1, Domino c2)
        {
            if (c1.TOP == Data.koz && c2.TOP != Data.koz) return 1;
            if (c1.TOP != c2.TOP)
                return -1;
            if (c1.BOTTOM > c2.BOTTOM) return 1; else return 0;
        }
        public int Compare(Domino c1, Domino c2)
        {
            int ret = c1.CompareTo(c2, _comparisonType);
            if (dir != 0)
                return -ret;
            else
                return ret;
        }
    }
    /// <summary>
    /// Аргументы действия к обработке. Домино уже есть - в игре, и point - в состоянии игры
    /// </summary>
    public class DominoArgs
    {
        public DominoArgs(DominoAction t, Point p, Object o = null)
        {
            Type = t;
            point = p;
            data = o;
        }
        public DominoAction Type { get; private set; }
        public Point point { get; private set; }
        public Object data { get; private set; }
    }
    /// <summary>
    /// Аргументы взаимодействия игроков и карт
    /// </summary>
    public class DominosArgs
    {
        /// <summary>
        /// Конструктор аргументов для действий на карточном столе
        /// </summary>
        /// <param name="t">карта</param>
        /// <param name="a">действие</param>
        /// <param name="p">координаты</param>
        /// <param name="o">дополнительные данные</param>
        /// <param name="o2">еще данные</param>
        public DominosArgs(Domino t, DominoAction a, Point p, Object o, Object o2 = null)
        {
            Card = t;
            Action = a;
            point = p;
            obj = o;
            obj2 = o2;
        }
        public Domino Card { get; private set; }
        public DominoAction Action { get; private set; }
        public Point point { get; private set; }
        public Object obj { get; private set; }
        public Object obj2 { get; private set; }
    }
}
