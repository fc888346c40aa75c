using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.IO;
using Android.Hardware;
using Android;
using Android.App;
using Android.Graphics;
using mUtils;
using Android.Util;

namespace fenmevan
{
    public partial class WindMill : CGameEngine
    {
        void coloda3_cHandler(object sender, DeckArgs e)
        {

            if (Data.stop == 1)
                return;

            switch (e.Action)
                {
                    case CardAction.DTap:
                        if (coloda3[coloda3.Count - 1].Equals(e.Card))
                        {
                            e.Card.Deselect();
                            for (int a = 0; a < Data.ggd.ct; a++)
                                if (target[a].Type == DeckType.Foundation)
                                    if (CanMoveTo(e.Card, target[a]))
                                    {
                                        Move(e.Card, target[a], true);
                                        break;
                                    }
                        }
                        break;
                    case CardAction.None:
                        coloda3.Deselect();
                        break;
                    case CardAction.Tap:
                        coloda3_PointerPressed(sender);
                        break;
                    case CardAction.Drop:
                        object r = e.obj;
                        if (r != null)
                            if (CanMoveTo(e.Card, r))
                                Move(e.Card, r, false);

                        coloda3.Deselect();
                        break;

                }
        }


        void desk_PointerPressed(object sender)
        {
            Deck de;

            if (Data.stop == 1)
                return;

            if (!(sender is Deck))
                return;

            de = sender as Deck;

            if (de == null || de.Count > 0)
                return;

            Card s = Selected();
            if (s != null)
            {
                if (CanMoveTo(s, de))
                {

                    Move(s, de, true);
                }
                else
                    Deselect();
            }
            else
                Deselect();


        }

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.basecard == 0 && coloda.Count > 0)
            {
                Data.ggd.basecard = coloda[0].Range;
                setbaseimages();
            }

            if (coloda.Count > 0)
            {


                if (Data.ggd.WasteCapasity > coloda3.Count)
                {
                    makeundo();

                    Card c = null;
                    while (coloda3.Count > 0)
                    {
                        c = coloda3[0];
                        coloda3.Remove(c, false);
                        list.Add(c);
                    }

                    for (int i = coloda.Count - 1, n = Data.ggd.draw; (i >= 0 && n > 0); i--, n--)
                    {
                        Card x = coloda[i];
                        coloda.Remove(x, false);
                        coloda3.Add(x);
                    }



                }
                else mSound.PlayEffect("/Sound/Error.mp3");

            }
            else
            {
                if (Data.redeal2 > 0 && (list.Count > 0 || coloda3.Count > 0))
                {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    makeundo();
                    Card c = null;
                    while (coloda3.Count > 0)
                    {
                        c = coloda3[0];
                        coloda3.Remove(c, false);
                        list.Add(c);
                    }

                    c = null;
                    while (list.Count > 0)
                    {
                        c = list[list.Count - 1];
                        list.Remove(c);
                        coloda.Add(c);
                    }

                    Data.redeal2--;
                }
                else mSound.PlayEffect("/Sound/Error.mp3");
            }
        }

        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (coloda3.Count > 0)
            {

                if (Data.time == 0)
                    StartTimer();

                if (coloda3[coloda3.Count - 1].IsSelected)
                    coloda3[coloda3.Count - 1].Deselect();
                else
                {
                    Deselect();
                    coloda3[coloda3.Count - 1].Select();

                    if (Data.ggd.basecard == 0)
                    {
                        Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                        setbaseimages();
                    }
                }
            }
        }
        
        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        void target_PointerPressed(object sender)
        {
            Deck de;

            if (Data.stop == 1)
                return;

            if (!(sender is Deck))
                return;

            de = sender as Deck;

            if (de == null || de.Count > 0)
                return;

            Card s = Selected();
            if (s != null)
            {
                if (CanMoveTo(s, de))
                {

                    Move(s, de, true);
                }
                else
                    Deselect();
            }
            else
                Deselect();


        }

        static bool CanMoveToEmpty(Card c, Deck td)
        {
            if (td != null && td.TargetBase > 0)
                return td.TargetBase == c.Range;

            if (Data.ggd.anytoempty == 0)
            {
                if (Data.ggd.TargetBase != null)
                {
                    for (int i = 0; i < Data.ggd.TargetBase.Count(); i++)
                    {
                        int vbase = Data.ggd.TargetBase[i];
                        Ranges vrbuild = Data.ggd.TargetBuild == null ? Data.ggd.Build : Data.ggd.TargetBuild[i];

                        if (vrbuild == Ranges.Alternate)
                        {
                            if (c.Range == Data.NextRange(vbase, 1)) // + 1
                                return true;
                        }
                        else if (vrbuild == Ranges.Up)
                        {
                            if (c.Range == Data.NextRange(vbase, -1)) // - 1
                                return true;
                        }
                        else if (vrbuild == Ranges.UpDown)
                        {
                            if (c.Range == Data.NextRange(vbase, 1)) // + 1
                                return true;

                            if (c.Range == Data.NextRange(vbase, -1)) // - 1
                                return true;
                        }
                    }
                    return false;
                }
                else if (Data.ggd.Build == Ranges.Up)
                {
                    if (c.Range == Data.NextRange(Data.ggd.basecard, 1)) return true; // + 1
                    return false;
                }
                else
                    if (c.Range == Data.NextRange(Data.ggd.basecard, -1)) // - 1
                    return true;
                else return false;
            }
            else
                return true;


        }



        bool CanMoveTo(Card c, Object td)
        {
            if (c != null)
                if (td is Deck)
                {
                    Deck d = td as Deck;
                    if (d.Type == DeckType.Tableau)
                    {
                        if (Data.ggd.tocoloda[d.U0] > d.Count)
                        {
                            if (d.Count > 0)
                            {
                                Card o = d[0];
                                if (!Data.IsColor(c, o))
                                    if (IsNext(o, c))
                                        return true;
                            }
                            else
                                return true;
                        }
                    }
                    else if (d.Type == DeckType.Foundation)
                    {

                        if (d.Count > 0)
                        {
                            if (Data.ggd.targetorcell != null)
                                if (Data.ggd.targetorcell[d.U0] <= d.Count)
                                    return false;


                            Card o = d[0];

                            if (!Data.IsColor(c, o))
                                if (IsNext(c, o, true))
                                    return true;
                        }
                        else
                            return CanMoveToEmpty(c, d);
                    }
                }

            Deselect();

            return false;
        }
        void Move(Card cc, Object tr, bool move)
        {

            Deck pnd = tr as Deck;

            if (pnd == null)
                return;

            if (cc.pd is Deck3)
            {
                if (Card.SAnimation && move)
                {

                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomovetarget = new List<View>();

                    cc.Hidden = true;

                    tomove.Add(cc);
                    tomovebase.Add(coloda3.sw);
                    tomovetarget.Add(pnd.bsw);


                    makeundo();
                    coloda3Remove(cc);
                    cc.Deselect();
                    pnd.Insert(cc);
                    if (pnd.Type == DeckType.Foundation)
                        Score(10);
                    coloda3.Deselect();
                    dm(BoardState.DealNext);
                }
                else
                {
                    makeundo();
                    coloda3Remove(cc);
                    cc.Deselect();
                    pnd.Insert(cc);
                    if (pnd.Type == DeckType.Foundation)
                        Score(10);

                    coloda3.Deselect();
                    chk();
                }
            }
            else if (cc.pd is Deck)
            {

                Deck d = cc.pd as Deck;
                if (Card.SAnimation && move)
                {

                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomovetarget = new List<View>();

                    cc.Hidden = true;

                    tomove.Add(cc);
                    tomovebase.Add(d.bsw);
                    tomovetarget.Add(pnd.bsw);

                    makeundo();
                    d.Remove(cc, false);
                    cc.Deselect();
                    pnd.Insert(cc);

                    if (pnd.Type == DeckType.Foundation)
                        if (d.Type == DeckType.Tableau)
                            Score(10);

                    d.Deselect();
                    dm(BoardState.DealNext);
                }
                else
                {

                    makeundo();
                    d.Remove(cc, false);
                    cc.Deselect();
                    pnd.Insert(cc);

                    if (pnd.Type == DeckType.Foundation)
                        if (d.Type == DeckType.Tableau)
                            Score(10);

                    d.Deselect();
                    chk();
                }
            }
        }

        bool SuitTargets(int suit)
        {
            bool retsuits = false;
            int minsuits = 100;
            int maxsuits = 0;

            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count < minsuits)
                    minsuits = target[i].Count;

                if (target[i].Count > maxsuits)
                    maxsuits = target[i].Count;
            }

            if (minsuits == maxsuits)
                return true;

            for (int i = 0; i < Data.ggd.ct; i++)
                if (target[i].Count > minsuits)
                    if (suit == target[i][0].Suit)
                        return true;
                    else
                        return false;

            return retsuits;
        }

        bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
        {

            if (targ)
                if (Data.ggd.targetanybysuit > 0)
                    if (!SuitTargets(target.Suit))
                        return false;

            if (target.pd is Deck2)
                if (!sele && !targ)
                {
                    Deck2 tt = target.pd as Deck2;
                    int tn = tt.Storage;
                    if (tn != 200)
                    {
                        if (tn <= tt.Count)
                            return false;

                        if (source.pd is Deck2)
                        {
                            Deck2 ss = source.pd as Deck2;
                            if (tn < tt.Count + ss.Count - source.posY)
                                return false;
                        }
                    }
                }


            if (targ)
                if (Data.ggd.TargetBuild != null)
                    if (source.pd.Type == DeckType.Foundation)
                        if (source.pd.Build == Ranges.AnyButExist)
                        {
                            if (source.pd.Equals(this.target[0]))
                                return true;

                            for (int i = 0; i < Data.ggd.ct; i++)
                            {
                                if (source.pd.Equals(this.target[i]))
                                {
                                    if (i == 0)
                                        return true;

                                    if (this.target[i - 1].FreeCell == 0)
                                        if (this.target[i - 1].FirstByRange(target.Range) != null)
                                            return true;
                                }
                            }

                            return false;
                        }


            return Data.IsNext(target, source, targ, sele);
        }

        void tableau_cHandler(object sender, DeckArgs e)
        {

            if (Data.stop == 1)
                return;

            Deck d = sender as Deck;

            if (e.Card == null)
            {
                if (d.Type == DeckType.Tableau)
                {
                    desk_PointerPressed(sender);
                }
                else if (d.Type == DeckType.Foundation)
                {
                    target_PointerPressed(sender);
                }
                return;
            }

            switch (e.Action)
            {
                case CardAction.DTap:
                    if (d[0].Equals(e.Card))
                    {
                        e.Card.Deselect();
                        for (int a = 0; a < Data.ggd.ct; a++)
                            if (target[a].Type == DeckType.Foundation)
                                if (CanMoveTo(e.Card, target[a]))
                                {
                                    Move(e.Card, target[a], true);
                                    break;
                                }
                    }
                    break;
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    object r = e.obj;
                    if (r != null)
                        if (CanMoveTo(e.Card, r))
                            Move(e.Card, r, false);

                    Deselect();
                    break;
                case CardAction.Tap:
                    Card s = Selected();
                    if (s != null)
                    {

                        if (d.Contains(s))
                        {
                            s.Deselect();
                            return;
                        }

                        if (CanMoveTo(s, d))
                        {
                            Move(s, d, true);
                        }
                        else
                            Deselect();
                    }
                    else
                    {
                        if (!e.Card.IsSelected)
                            e.Card.Select();
                        else
                            Deselect();
                    }

                    break;

            }
        }

        void chk()
        {
            chkempty();

            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

    }
}
