using System;
using System.IO;
using Android.Views;
using Android.Graphics;
using Java.Lang;
using Android.Widget;
using mUtils;
using Android.OS;

namespace fenmevan
{
    //"Тайпай"
    public class Mah3Board : CGameEngine
    {
        int[][] layout; //<posY, posX, posZ>
        int rows, cols;
        Mahs tiles;

        OrdRelativeLayout main;

        #region "backup layouts"

            int[][] classiclayout = new int[][] { 
        new int[] {0,2,0}, 
        new int[] {0,4,0},
        new int[] {0,6,0},
        new int[] {0,8,0},
        new int[] {0,10,0},
        new int[] {0,12,0},
        new int[] {0,14,0},
        new int[] {0,16,0},
        new int[] {0,18,0},
        new int[] {0,20,0},
        new int[] {0,22,0},
        new int[] {0,24,0},
        new int[] {2,6,0},
        new int[] {2,8,0},
        new int[] {2,10,0},
        new int[] {2,12,0},
        new int[] {2,14,0},
        new int[] {2,16,0},
        new int[] {2,18,0},
        new int[] {2,20,0},
        new int[] {4,4,0},
        new int[] {4,6,0},
        new int[] {4,8,0},
        new int[] {4,10,0},
        new int[] {4,12,0},
        new int[] {4,14,0},
        new int[] {4,16,0},
        new int[] {4,18,0},
        new int[] {4,20,0},
        new int[] {4,22,0},
        new int[] {6,2,0},
        new int[] {6,4,0},
        new int[] {6,6,0},
        new int[] {6,8,0},
        new int[] {6,10,0},
        new int[] {6,12,0},
        new int[] {6,14,0},
        new int[] {6,16,0},
        new int[] {6,18,0},
        new int[] {6,20,0},
        new int[] {6,22,0},
        new int[] {6,24,0},
        new int[] {7, 0,0},
        new int[] {7,26,0},
        new int[] {7,28,0},
        new int[] {8, 2,0},
        new int[] {8, 4,0},
        new int[] {8, 6,0},
        new int[] {8, 8,0},
        new int[] {8, 10,0},
        new int[] {8, 12,0},
        new int[] {8, 14,0},
        new int[] {8, 16,0},
        new int[] {8, 18,0},
        new int[] {8, 20,0},
        new int[] {8, 22,0},
        new int[] {8, 24,0},
        new int[] {10,4,0},
        new int[] {10,6,0},
        new int[] {10,8,0},
        new int[] {10,10,0},
        new int[] {10,12,0},
        new int[] {10,14,0},
        new int[] {10,16,0},
        new int[] {10,18,0},
        new int[] {10,20,0},
        new int[] {10,22,0},
        new int[] {12,6,0},
        new int[] {12,8,0},
        new int[] {12,10,0},
        new int[] {12,12,0},
        new int[] {12,14,0},
        new int[] {12,16,0},
        new int[] {12,18,0},
        new int[] {12,20,0},
        new int[] {14,2,0},
        new int[] {14,4,0},
        new int[] {14,6,0},
        new int[] {14,8,0},
        new int[] {14,10,0},
        new int[] {14,12,0},
        new int[] {14,14,0},
        new int[] {14,16,0},
        new int[] {14,18,0},
        new int[] {14,20,0},
        new int[] {14,22,0},
        new int[] {14,24,0},
        new int[] {2,8,1},
        new int[] {2,10,1},
        new int[] {2,12,1},
        new int[] {2,14,1},
        new int[] {2,16,1},
        new int[] {2,18,1},
        new int[] {4,8,1},
        new int[] {4,10,1},
        new int[] {4,12,1},
        new int[] {4,14,1},
        new int[] {4,16,1},
        new int[] {4,18,1},
        new int[] {6,8,1},
        new int[] {6,10,1},
        new int[] {6,12,1},
        new int[] {6,14,1},
        new int[] {6,16,1},
        new int[] {6,18,1},
        new int[] {8,8,1},
        new int[] {8,10,1},
        new int[] {8,12,1},
        new int[] {8,14,1},
        new int[] {8,16,1},
        new int[] {8,18,1},
        new int[] {10,8,1},
        new int[] {10,10,1},
        new int[] {10,12,1},
        new int[] {10,14,1},
        new int[] {10,16,1},
        new int[] {10,18,1},
        new int[] {12,8,1},
        new int[] {12,10,1},
        new int[] {12,12,1},
        new int[] {12,14,1},
        new int[] {12,16,1},
        new int[] {12,18,1},
        new int[] {4,10,2},
        new int[] {4,12,2},
        new int[] {4,14,2},
        new int[] {4,16,2},
        new int[] {6,10,2},
        new int[] {6,12,2},
        new int[] {6,14,2},
        new int[] {6,16,2},
        new int[] {8,10,2},
        new int[] {8,12,2},
        new int[] {8,14,2},
        new int[] {8,16,2},
        new int[] {10,10,2},
        new int[] {10,12,2},
        new int[] {10,14,2},
        new int[] {10,16,2},
        new int[] {6,12,3},
        new int[] {6,14,3},
        new int[] {8,12,3},
        new int[] {8,14,3},
        new int[] {7,13,4}
    };
            int[][] p2 = new int[][] { 
        new int[] {0, 14, 0}, 
        new int[] {2, 13, 0}, 
        new int[] {2, 15, 0}, 
        new int[] {4, 12, 0}, 
        new int[] {4, 14, 0}, 
        new int[] {4, 16, 0}, 
        new int[] {6, 11, 0}, 
        new int[] {6, 13, 0}, 
        new int[] {6, 15, 0}, 
        new int[] {6, 17, 0}, 
        new int[] {8, 10, 0}, 
        new int[] {8, 12, 0}, 
        new int[] {8, 14, 0}, 
        new int[] {8, 16, 0}, 
        new int[] {8, 18, 0}, 
        new int[] {10, 9, 0}, 
        new int[] {10, 11, 0}, 
        new int[] {10, 13, 0}, 
        new int[] {10, 15, 0}, 
        new int[] {10, 17, 0}, 
        new int[] {10, 19, 0}, 
        new int[] {12, 8, 0}, 
        new int[] {12, 10, 0}, 
        new int[] {12, 12, 0}, 
        new int[] {12, 14, 0}, 
        new int[] {12, 16, 0}, 
        new int[] {12, 18, 0}, 
        new int[] {12, 20, 0}, 
        new int[] {14, 7, 0}, 
        new int[] {14, 9, 0}, 
        new int[] {14, 11, 0}, 
        new int[] {14, 13, 0}, 
        new int[] {14, 15, 0}, 
        new int[] {14, 17, 0}, 
        new int[] {14, 19, 0}, 
        new int[] {14, 21, 0}, 
        new int[] {16, 6, 0}, 
        new int[] {16, 8, 0}, 
        new int[] {16, 10, 0}, 
        new int[] {16, 12, 0}, 
        new int[] {16, 14, 0}, 
        new int[] {16, 16, 0}, 
        new int[] {16, 18, 0}, 
        new int[] {16, 20, 0}, 
        new int[] {16, 22, 0}, 
        new int[] {18, 5, 0}, 
        new int[] {18, 7, 0}, 
        new int[] {18, 9, 0}, 
        new int[] {18, 11, 0}, 
        new int[] {18, 13, 0}, 
        new int[] {18, 15, 0}, 
        new int[] {18, 17, 0}, 
        new int[] {18, 19, 0}, 
        new int[] {18, 21, 0}, 
        new int[] {18, 23, 0}, 
        new int[] {0, 14, 1}, 
        new int[] {2, 14, 1}, 
        new int[] {4, 13, 1}, 
        new int[] {4, 15, 1}, 
        new int[] {6, 12, 1}, 
        new int[] {6, 14, 1}, 
        new int[] {6, 16, 1}, 
        new int[] {8, 11, 1}, 
        new int[] {8, 13, 1}, 
        new int[] {8, 15, 1}, 
        new int[] {8, 17, 1}, 
        new int[] {10, 10, 1}, 
        new int[] {10, 12, 1}, 
        new int[] {10, 14, 1}, 
        new int[] {10, 16, 1}, 
        new int[] {10, 18, 1}, 
        new int[] {12, 9, 1}, 
        new int[] {12, 11, 1}, 
        new int[] {12, 13, 1}, 
        new int[] {12, 15, 1}, 
        new int[] {12, 17, 1}, 
        new int[] {12, 19, 1}, 
        new int[] {14, 8, 1}, 
        new int[] {14, 10, 1}, 
        new int[] {14, 12, 1}, 
        new int[] {14, 14, 1}, 
        new int[] {14, 16, 1}, 
        new int[] {14, 18, 1}, 
        new int[] {14, 20, 1}, 
        new int[] {16, 7, 1}, 
        new int[] {16, 9, 1}, 
        new int[] {16, 11, 1}, 
        new int[] {16, 13, 1}, 
        new int[] {16, 15, 1}, 
        new int[] {16, 17, 1}, 
        new int[] {16, 19, 1}, 
        new int[] {16, 21, 1}, 
        new int[] {18, 6, 1}, 
        new int[] {18, 8, 1}, 
        new int[] {18, 10, 1}, 
        new int[] {18, 12, 1}, 
        new int[] {18, 14, 1}, 
        new int[] {18, 16, 1}, 
        new int[] {18, 18, 1}, 
        new int[] {18, 20, 1}, 
        new int[] {18, 22, 1}, 
        new int[] {0, 14, 2}, 
        new int[] {2, 14, 2}, 
        new int[] {4, 13, 2}, 
        new int[] {4, 15, 2}, 
        new int[] {6, 12, 2}, 
        new int[] {6, 14, 2}, 
        new int[] {6, 16, 2}, 
        new int[] {8, 11, 2}, 
        new int[] {8, 13, 2}, 
        new int[] {8, 15, 2}, 
        new int[] {8, 17, 2}, 
        new int[] {10, 10, 2}, 
        new int[] {10, 12, 2}, 
        new int[] {10, 14, 2}, 
        new int[] {10, 16, 2}, 
        new int[] {10, 18, 2}, 
        new int[] {12, 9, 2}, 
        new int[] {12, 11, 2}, 
        new int[] {12, 13, 2}, 
        new int[] {12, 15, 2}, 
        new int[] {12, 17, 2}, 
        new int[] {12, 19, 2}, 
        new int[] {14, 9, 2}, 
        new int[] {14, 11, 2}, 
        new int[] {14, 13, 2}, 
        new int[] {14, 15, 2}, 
        new int[] {14, 17, 2}, 
        new int[] {14, 19, 2}, 
        new int[] {16, 8, 2}, 
        new int[] {16, 10, 2}, 
        new int[] {16, 12, 2}, 
        new int[] {16, 14, 2}, 
        new int[] {16, 16, 2}, 
        new int[] {16, 18, 2}, 
        new int[] {16, 20, 2}, 
        new int[] {18, 7, 2}, 
        new int[] {18, 9, 2}, 
        new int[] {18, 11, 2}, 
        new int[] {18, 13, 2}, 
        new int[] {18, 15, 2}, 
        new int[] {18, 17, 2}, 
        new int[] {18, 19, 2}, 
        new int[] {18, 21, 2}
    };
            #endregion

        int _w, _h;
        int cardh, cardw; //for card
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void autofinishStart()
        {
            //not used
        }

        public override void DealGolf()
        {
            //not used
        }

        public override void DealNext()
        {
            //not used
        }

        public override void Dispose()
        {
            //not used
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
            {
                return false;
            }

            if (!Data.FromBytes(array))
            {
                return false;
            }

            if (!isundo)
            {
                undo.Load();
            }

            Mah.DifferentTextures = Data.User1;

            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);

            makecolumns();

            var columnList = new byte[] { 211, 211, 211, 1 };
            tiles.FromBytes(columnList, array);
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].active = true;
                tiles[i].stateupdated += new Mah.StateUpdatedHandler(M_stateupdated);
                tiles[i].posY = i;
                main.AddView(tiles[i]);
            }

            infoupdate();
            Data.stop = 0;
            StartTimer();
            resize();
            return true;
        }
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.User1 = 0;
            Data.stop = 0;
            undo.Clear();
            dm(BoardState.Undo);
            dm(BoardState.ClearMsg);

            Mah.TextureMode = mSettings.LoadInt("mahgr", Mah.TextureMode);
            Mah.DifferentTextures = 2;

            StopTimer();

            if (!regenerate)
            {
                mSound.PlayEffect("/DSound/SmallShuffle.mp3");
                System.Random r = new System.Random(DateTime.Now.Millisecond);

                if (Mah.TextureMode == 2)
                {
                    Mah.DifferentTextures = r.Next(0, 5);
                }
                else if (Mah.TextureMode == 1)
                {
                    Mah.DifferentTextures = 5;
                }

                Data.User1 = Mah.DifferentTextures;
            }

            Data.setggd();
            makecolumns();
            MColGen cols = new MColGen();
            cols.Num = layout.Length;
            cols.Generate(regenerate);
            while (cols.Count > 0)
            {
                Mah m = cols.Get();
                m.stateupdated += new Mah.StateUpdatedHandler(M_stateupdated);
                m.active = true;
                m.posY = tiles.Count;
                tiles.Add(m);
                main.AddView(m);
            }
            resize();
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

            var columnList = new byte[] { 211, 211, 211, 1 };
            tiles.SaveToStream(columnList, stream);

            if (!isundo)
            {
                undo.Save();
            }

            return true;
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.time % 30 == 0)
            {
                if (Data.s4et - 2 >= 0)
                {
                    Data.s4et -= 2;
                }
            }
            infoupdate();
        }

        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        public Mah3Board(RelativeLayout cnv) : base(cnv)
        {
            main = new OrdRelativeLayout(Card._Activity);
            canva.AddView(main);
            Stat.Load();
        }
        void makeundo()
        {
            MemoryStream str = new MemoryStream();
            SaveStateToStream(str, true);
            undo.Add(new UndoItem(str));
            dm(BoardState.Undo);
        }
        int Min(int index)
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
            var gid = Data.ggd.gid;

            if (gid == Games.M3P)
            {
                layout = p2;
            }
            else
            {
                layout = classiclayout;
            }

            main.RemoveAllViews();

            tiles = new Mahs();

            while (Min(0) > 0)
            {
                for (int i = 0; i < layout.Length; i++)
                {
                    layout[i][0]--;
                }
            }
            while (Min(1) > 0)
            {
                for (int i = 0; i < layout.Length; i++)
                {
                    layout[i][1]--;
                }
            }

            rows = 0;
            cols = 0;
            for (int i = 0; i < layout.Length; i++)
            {
                if (cols < layout[i][1])
                {
                    cols = layout[i][1];
                }
                if (rows < layout[i][0])
                {
                    rows = layout[i][0];
                }
            }
            rows = rows + 1;
            cols = cols + 1;

            rows = (int)System.Math.Ceiling(((double)rows) / 2);
            cols = (int)System.Math.Ceiling(((double)cols) / 2);

        }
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

            int x = 3;

            if (_w > _h)
            {
                cardh = _h / rows;
                cardw = Mah.wh(cardh);

                while (cardw * cols >= _w)
                {
                    cardw--;
                }
                cardh = Mah.hw(cardw);

                while (cardh * rows >= _h)
                {
                    cardh--;
                }
                cardw = Mah.wh(cardh);

                while (((cardh * rows) < (_h - (cardh / x))) && ((cardw * cols) < (_w - cardw / x)))
                {
                    cardh++;
                    cardw = Mah.wh(cardh);
                }

            }
            else
            {
                cardw = _w / cols;
                cardh = Mah.hw(cardw);

                while (cardh * rows >= _h)
                {
                    cardh--;
                }
                cardw = Mah.wh(cardh);

                while (cardw * cols >= _w)
                {
                    cardw--;
                }
                cardh = Mah.hw(cardw);

                while (((cardh * rows) < (_h - (cardh / x))) && ((cardw * cols) < (_w - cardw / x)))
                {
                    cardw++;
                    cardh = Mah.hw(cardw);
                }
            }

            int basex = _w - (cardw - Mah._tz) * cols;
            if (basex < 0)
                basex = 0;
            else
                basex = basex / 2;

            int basey = _h - (cardh - Mah._tz) * rows;
            if (basey < 0)
                basey = 0;
            else
                basey = basey / 2;


            Data.cw = cardw;
            Data.ch = Card.shfromw((int)Data.cw);
            if ((int)Build.VERSION.SdkInt < 21)
            {
                main.clear();
            }
            for (int i = 0; i < tiles.Count; i++)
            {

                tiles[i].Size(cardw, cardh, basex + (cardw - Mah._tz) / 2 * layout[i][1],
                    basey + (cardh - Mah._tz) / 2 * layout[i][0] - layout[i][2] * 3);

                tiles[i].SetZ(1000 * layout[i][2] + cols * layout[i][1] + rows * layout[i][0]);

                if ((int)Build.VERSION.SdkInt < 21)
                {
                    main.Add(1000 * layout[i][2] + cols * layout[i][1] + rows * layout[i][0], i);
                }
                Rect r = new Rect(basex + (cardw) / 2 * layout[i][1],
                    basey + (cardh) / 2 * layout[i][0],
                    basex + (cardw) / 2 * layout[i][1] + (cardw) - 2,
                    basey + (cardh) / 2 * layout[i][0] + (cardh) - 2);
                tiles[i].rect = r;

                tiles[i].rect2 = new Rect(r.Left - 4, r.Top, r.Left - 4 + r.Width() + 4, r.Top + r.Height());
                tiles[i].rect3 = new Rect(r.Left, r.Top, r.Left + r.Width() + 4, r.Top + r.Height());

                tiles[i].zpos = layout[i][2];
                tiles[i].TextureType = layout[i][2];
            }

            if ((int)Build.VERSION.SdkInt < 21)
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

            int c2 = 0;
            int c3 = 0;

            if (c.Disabled)
            {
                return false;
            }
            for (int i = 0; i < tiles.Count; i++)
            {
                if (!(tiles[i].Equals(c)) && !tiles[i].Disabled)
                {
                    if ((tiles[i].zpos == c.zpos + 1) && mRect.IsIntersectRect(tiles[i].rect, c.rect))
                    {
                        return false;
                    }
                    else
                    {
                        if (tiles[i].zpos == c.zpos)
                        {
                            if ((c2 == 0) && mRect.IsIntersectRect(tiles[i].rect, c.rect2))
                            {
                                c2++;
                            }
                            if ((c3 == 0) && mRect.IsIntersectRect(tiles[i].rect, c.rect3))
                            {
                                c3++;
                            }
                            if (c2 > 0 && c3 > 0)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        Mahs Selected()
        {
            Mahs l = new Mahs();
            for (int i = 0; i < tiles.Count; i++)
            {
                if (!tiles[i].Disabled && tiles[i].IsSelected)
                {
                    l.Add(tiles[i]);
                }
            }
            return l;
        }

        static bool IsPair(Mahs l)
        {
            if (l.Count > 1)
            {
                for (int i = 1; i < l.Count; i++)
                {
                    if (!IsPair(l[0], l[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        static void Deselect(Mahs l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                l[i].Deselect();
            }
        }
        static void Disable(Mahs l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                l[i].Disabled = true;
            }
        }
        static bool IsPair(Mah c1, Mah c2)
        {
            if ((c1.Family == Mah.MahFamily.Bamboo || c1.Family == Mah.MahFamily.Character || c1.Family == Mah.MahFamily.Circle)
                 && (c2.Family == Mah.MahFamily.Bamboo || c2.Family == Mah.MahFamily.Character || c2.Family == Mah.MahFamily.Circle))
            {
                return (c1.PosInFamily == c2.PosInFamily);
            }
            else if (c1.Family == Mah.MahFamily.Dragon && c2.Family == Mah.MahFamily.Dragon)
            {
                return true;
            }
            else if ((c1.Family == Mah.MahFamily.Flower || c1.Family == Mah.MahFamily.Seasons || c1.Family == Mah.MahFamily.Wind)
                         && (c2.Family == Mah.MahFamily.Flower || c2.Family == Mah.MahFamily.Seasons || c2.Family == Mah.MahFamily.Wind))
            {
                return true;
            }
            return false;
        }

        void M_stateupdated(object sender, MahArgs e)
        {
            if (Data.stop == 1 || Data.state != 0)
            {
                return;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (e.Type == MahAction.Tap)
            {

                Mah c = sender as Mah;
                Mahs m = Selected();
                if (c != null && IsFree(c))
                {
                    if (c.IsSelected)
                    {
                        c.Deselect();
                        return;
                    }
                    if (m.Count == 2)
                    {
                        m.Add(c);
                        Deselect(m);
                        if (IsPair(m))
                        {
                            makeundo();
                            mSound.PlayEffect("/DSound/removepair.mp3");
                            Disable(m);
                            Score(30);
                            chk();
                        }
                        else
                        {
                            c.Select();
                        }
                    }
                    else
                    {
                        if (m.Count == 1)
                        {
                            m.Add(c);
                            if (IsPair(m))
                            {
                                c.Select();
                            }
                            else
                            {
                                Deselect(m);
                                c.Select();
                            }
                        }
                        else
                        {
                            c.Select();
                        }
                    }
                }
            }
        }

        Mahs FindPair(Mah c)
        {
            Mahs f = new Mahs();
            f.Add(c); //first find himself
            if (IsFree(c))
            {
                for (int i = 0; i < tiles.Count; i++)
                {
                    if (!tiles[i].Equals(c))
                    {
                        if (IsPair(c, tiles[i]) && IsFree(tiles[i]))
                        {
                            f.Add(tiles[i]);
                        }
                    }
                }
            }
            return f;
        }

        void chk()
        {
            bool x = true;
            bool y = true;
            for (int i = 0; i < tiles.Count; i++)
            {
                if (!tiles[i].Disabled)
                {
                    x = false;
                }
                if (FindPair(tiles[i]).Count >= 3)
                {
                    y = false;
                }
            }
            if (x)
            {
                dm(BoardState.Win);
            }
            else if (y)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            };
        }
    }
}
