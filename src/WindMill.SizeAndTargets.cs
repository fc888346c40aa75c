using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Hardware;
using Android;
using Android.App;
using Android.Graphics;
using mUtils;

namespace fenmevan
{
    public partial class WindMill : CGameEngine
    {

        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
            {
                resize();
            }

        }

        void resize()
        {
            int w = panelWidth;
            int h = panelHeight;

            if (w == 0 || h == 0 || !allow)
                return;

            Data.cw = w / Data.ggd.dzp;
            Data.ch = Card.shfromw((int)Data.cw);

            while (Data.ch > h / Data.ggd.dzl)
                Data.ch--;

            Data.cw = Card.swfromh((int)Data.ch);

            Cards._ch = (int)Data.ch;
            Cards._cw = Card.swfromh(Cards._ch);

            ChkCardSize();

            int cgap = (w - (Cards._cw + 2) * Data.ggd.dzp) / 2;
            if (cgap < 0) cgap = 0;
            main.SetWH(w - cgap, h);
            main.SetXY(cgap, 0);

            int i;
            for (i = 0; i < Data.ggd.ca; i++)
                deck[i].Size(Cards._cw, Cards._ch, 0);

            for (i = 0; i < target.Length; i++)
                target[i].Size(Cards._cw, Cards._ch, 0);

            coloda.Size(Cards._cw + 1, Cards._ch + 1, 0);
            coloda3.Size(w / Data.ggd.dzp, Cards._ch);

            repos();
        }
        public override bool IsTarget(Card c, Card d)
        {
            return false;
        }

        public override bool IsTarget(Card c, Cards d)
        {
            return CanMoveTo(c, d);
        }

        void repos()
        {
            if (Data.lr == 0)
            {
                SetRowCol(coloda.bsw, 5, 3);
                SetRowCol(coloda3.sw, 5, 1);
            }
            else
            {
                SetRowCol(coloda.bsw, 5, 1);
                SetRowCol(coloda3.sw, 5, 3);
            }
        }
    }
}
