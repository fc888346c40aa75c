using System;
using System.IO;
using System.Linq;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.Content;
using System.Runtime.CompilerServices;
using Android.Text.Format;
using Android.Locations;
using Java.Lang;
using mUtils;


namespace fenmevan
{
    public class MahSHBoard : CGameEngine 
    {
        SHBoardCells cells;
        int[][] layout;
        int rows, cols;
        Mahs tiles;
        mUtils.OrdRelativeLayout main;
        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void autofinishStart()
        {
            return;
        }

        public override void DealGolf()
        {
            return;
        }

        public override void DealNext()
        {
            return;
        }

        public override void Dispose()
        {
            return;
        }

        public override bool LoadState(byte[] array, bool isundo=false)
        {
            if (array == null)
            {
                return false;
            }
            if (Data.FromBytes(array))
            {
                if (!isundo)
                {
                    undo.Load();
                }
                Mah.DifferentTextures = Data.User1;
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                byte[] aaa = new byte[4] { 0xD3, 0xD3, 0xD3, 1 };
                tiles.FromBytes(aaa, array);
                for (int i = 0; i < tiles.Count; i++)
                {
                    tiles[i].active = true;
                    tiles[i].stateupdated += M_stateupdated;
                    tiles[i].posY = i;
                    main.AddView(tiles[i]);
                }
                cells = new SHBoardCells(tiles, cols, rows);
                infoupdate();
                Data.stop = 0;
                StartTimer();
                resize();
                return true;
            }
            return false;
        }

        public override void newgame(bool regenerate=false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.User1 = 0;
            undo.Clear();
            dm(BoardState.Undo);
            dm(BoardState.ClearMsg);
            Mah.TextureMode = mUtils.mSettings.LoadInt("mahgr", Mah.TextureMode);
            Mah.DifferentTextures = 2;
            StopTimer();
            if (!regenerate)
            {
                mUtils.mSound.PlayEffect("/DSound/SmallShuffle.mp3");
                Random random = new Random(DateTime.Now.Millisecond);
                if (Mah.TextureMode == 2) Mah.DifferentTextures = random.Next(0, 5);
                else if (Mah.TextureMode == 1) Mah.DifferentTextures = 5;
                Data.User1 = Mah.DifferentTextures;
            }
            Data.setggd();
            makecolumns();
            MColGen p = new MColGen();
            p.Num = layout.Length;
            p.Generate(regenerate);
            while (p.Count > 0)
            {
                Mah t = p.Get();
                t.stateupdated += M_stateupdated;
                t.active = true;
                t.posY = tiles.Count;
                tiles.Add(t);
                main.AddView(t);
            }
            resize();
            cells = new SHBoardCells(tiles, cols, rows);
            infoupdate();
            dm(BoardState.UnProgress);
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            Data.ToStream(stream);
            byte[] aaa = new byte[4] { 0xD3, 0xD3, 0xD3, 1 };
            tiles.SaveToStream(aaa, stream);
            if (!isundo)
            {
                undo.Save();
            }
            return true;
        }

        public override void TimerProc()
        {
                Data.time++;
            if (Data.time % 30 == 0 && Data.s4et - 2 >= 0)
            {
                Data.s4et -= 2;
            }
            infoupdate();
        }

        private void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        public MahSHBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new mUtils.OrdRelativeLayout(Card._Activity);
            canva.AddView(main);
            mUtils.Stat.Load();
        }

        private void makeundo()
        {
            MemoryStream m = new MemoryStream();
            SaveStateToStream(m, true);
            undo.Add(new UndoItem(m));
            dm(BoardState.Undo);
        }

        private int Min(int index)
        {
            int min = Int32.MaxValue;
            for (int i = 0; i < layout.Length; i++)
            {
                if (min > layout[i][index])
                {
                    min = layout[i][index];
                }
            }
            return min;
        }

        void makecolumns()
        {
            int row = Data.ggd.ca;
            int r, c, i;
            r = 0;
            c = 0;
            i = 0;
            int col = Data.ggd.ct;
            layout = new int[row * col][];
            for (int z = 0; z < row; z++)
            {
                for (int x = 0; x < col; x++)
                {
                    layout[i] = new int[]{r, c, 0 };
                    i++;
                    c += 2;
                }
                r += 2;
                c = 0;
            }
            main.RemoveAllViews();
            tiles = new Mahs();
            rows = row;
            cols = col;
        }

        int _w, _h;
        int cardh;
        int cardw;
        /// <summary>
        /// Перемасштабировать поле под размеры экрана
        /// </summary>
        void size(int w, int h)
        {
            _w = w;
            _h = h;
            main.SetWH(w, h);
            resize();
        }

        void resize()
        {
            if (_h == 0 || _w == 0 || rows <= 0 || cols <= 0)
            {
                return;
            }
            int a = 3;
            if (_w > _h)
            {
                cardh = _h / rows;
                cardw = Mah.wh(cardh);
                while (cardw * cols >= _w) cardw--;
                cardh = Mah.hw(cardw);
                while (cardh * rows >= _h) cardh--;
                cardw = Mah.wh(cardh);
                while (cardh * rows < _h - cardh / a && cardw * cols < _w - cardw / a)
                {
                    cardh++;
                    cardw = Mah.wh(cardh);
                }
            }
            else
            {
                cardw = _w / cols;
                cardh = Mah.hw(cardw);
                while (cardh * rows >= _h) cardh--;
                cardw = Mah.wh(cardh);
                while (cardw * cols >= _w) cardw--;
                cardh = Mah.hw(cardw);
                while (cardh * rows < _h - cardh / a && cardw * cols < _w - cardw / a)
                {
                    cardw++;
                    cardh = Mah.hw(cardw);
                }
            }

            int x0 = _w - (cardw - Mah._tz) * cols;
            if (x0 < 0) x0 = 0;
            else x0 /= 2;
            int y0 = _h - (cardh - Mah._tz) * rows;
            if (y0 < 0) y0 = 0;
            else y0 /= 2;

            Data.cw = cardw;
            Data.ch = Card.shfromw((int)Data.cw);
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
            {
                main.clear();
            }

            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Size(cardw, cardh, (x0 + (cardw - Mah._tz) / 2 * layout[i][1]), (y0 + (cardh - Mah._tz) / 2 * layout[i][0] - layout[i][2] * 3));
                tiles[i].SetZ(1000 * layout[i][2] + cols * layout[i][1] + rows * layout[i][0]);
                if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
                {
                    main.Add(1000 * layout[i][2] + cols * layout[i][1] + rows * layout[i][0], i);
                }
                Rect r = new Rect(x0 + cardw / 2 * layout[i ][1], y0 + cardh/2 * layout[i][0], x0 + cardw / 2 * layout[i][1] + cardw - 2, y0 + cardh/2 * layout[i][0] + cardh - 2);
                tiles[i].rect = r;
                tiles[i].rect2 = new Rect(r.Left - 4, r.Top, r.Left - 4 + r.Width() + 4, r.Top + r.Height());
                tiles[i].rect3 = new Rect(r.Left, r.Top, r.Left + r.Width() + 4, r.Top + r.Height());
                tiles[i].zpos = layout[i][2];
                tiles[i].TextureType = layout[i][2];
            }
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop) 
            {
                main.sort();
            }
        }

        public override bool ForMove(Card c)
        {
            if (Data.time == 0)
            {
                StartTimer();
            }
            return false;
        }

        bool IsFree(Mah c)
        {
            return true;
        }

        Mah Selected()
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                if ((!tiles[i].Disabled) && tiles[i].IsSelected)
                {
                    return tiles[i];
                }
            }
            return null;
        }
        bool IsPair(Mah c1, Mah c2)
        {
            var p1 = new Point() { X = (c1.posY % cols)+1,Y = (c1.posY / cols)+1  }; //Переводим точку уникальной ячейки в точку координат сетки
            var p2 = new Point() { X = (c2.posY % cols) + 1, Y = (c2.posY / cols) + 1 };
            if (!cells.existsPath(p1, p2, 3))
                return false;
            if (c1.Value == c2.Value)
                return true;
            if (c1.Value >= 34 && c1.Value <= 37 && c2.Value >= 34 && c2.Value <= 37)
                return true;
            if (c1.Value >= 38 && c1.Value <= 41 && c2.Value >= 38 && c2.Value <= 41)
                return true;

            return false;
        }

        private void M_stateupdated(object sender, MahArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.state != 0) return;
            if (Data.time == 0)
            {
                StartTimer();
            }

            if (e.Type == MahAction.Tap)
            {
                Mah ta = sender as Mah;
                Mah sa = Selected();
                if (ta != null)
                {
                    if (IsFree(ta))
                    {
                        if (ta.IsSelected)
                        {
                            ta.Deselect();
                        }
                        else
                        {
                            if (sa != null)
                            {
                                sa.Deselect();
                                if (IsPair(sa, ta))
                                {
                                    makeundo();
                                    mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                                    ta.Disabled = true;
                                    sa.Disabled = true;
                                    Score(20);
                                    chk();
                                }
                                else
                                {
                                    ta.Select();
                                }
                            }
                            else
                            {
                                ta.Select();
                            }
                        }
                    }
                }
            }
        }

        private Mah FindPair(Mah c)
        {
            if (!IsFree(c))
            {
                return null;
            }

            for (int i = 0; i < tiles.Count; i++)
            {
                if (!(tiles[i].Equals(c)))
                {
                    if (IsPair(c, tiles[i]))
                    {
                        if (IsFree(tiles[i]))
                        {
                            return tiles[i];
                        }
                    }
                }
            }
            return null;
        }

        void chk()
        {
            bool win = true;
            for (int i = 0; i < tiles.Count; i++)
            {
                if (!tiles[i].Disabled)
                {
                    win = false;
                }
            }
            if (win)
            {
                dm(BoardState.Win);
            }
        }
    }
}
