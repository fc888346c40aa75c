/*
 * Runs a solitaire variant. Cards go from a face-down stock, deck1, into a grid held by deck, and
 * players remove them in pairs. Tapping an empty slot fills it with the next stock card. Tapping
 * two cards either removes them when chkforremove accepts them, scoring the current User1 value,
 * or swaps them when chkforswap accepts them. Deal and the special button compact the grid by
 * dropping empty slots, and Deal then refills it up to Data.ggd.ct entries. Animated removals go
 * one card at a time through DealNext, driven by dm(BoardState.DealNext) requests. Game state
 * lives in the shared Data object, which save and load serialize along with both card collections.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.IO;
using System.Runtime;

namespace fenmevan
{
    public class CleanBoard : CGameEngine
    {

        /// <summary>
        /// Grid of cards on the board. A removed card stays as an entry whose Range is
        /// Card.EmptyRange until consolidation drops it.
        /// </summary>
        private Deck2MC deck;
        /// <summary>
        /// Face-down stock. Cards are taken from index 0, both when refilling the grid and when
        /// filling a tapped empty slot.
        /// </summary>
        private Cards deck1;
        /// <summary>
        /// Copy of the card currently flying off the board. The delayed callback in DealNext reads
        /// it when it fires, 350 ms later.
        /// </summary>
        private Card T_sr;
        /// <summary>
        /// Parallel animation queues, filled in my_cHandler and popped together at index 0. tomove
        /// gives the start positions from the board cards; tomove2 holds copies that carry the
        /// removed faces.
        /// </summary>
        private List<Card> tomove, tomove2;
        /// <summary>
        /// Last layout size. It stays zero until the first layout change, and resize skips sizing
        /// while the width is zero.
        /// </summary>
        private int mainWidth;
        private int mainHeight;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size((e.Right - e.Left), (e.Bottom - e.Top));
        }

        public override void Update()
        {
            deck.Update();
        }

        #region Event

        public override Boolean ForMove(Card c)
        {
            // The first move of a game starts the clock. The method returns false in every case.
            if (Data.time == 0)
            {
                StartTimer();
            }
            return false;
        }

        public override void SpecialButton()
        {
            if (Data.time == 0)
            {
                StartTimer();
            }
            // Compaction is refused with a message while the stock still holds cards.
            if (deck1.Count > 0)
            {
                dm(BoardState.None, mUtils.Res.ByName("FAIRMSG1"));
                return;
            }
            // redeal2 counts up to 3. With redeal 2, newgame starts it at 1, so two presses are
            // accepted: 1 to 2, then 2 to 3.
            if (Data.redeal2 < 3)
            {
                Data.redeal2++;
                // Each compaction halves what later removals earn: 200 becomes 100, then 50.
                Data.User1 /= 2;
                Data.show = Data.redeal2;

                // Removes every empty slot from the grid without drawing from the stock.
                consolidation();
                dm(BoardState.SpecialButton);
                infoupdate();
            }
        }

        public override Boolean SpecialButtonState()
        {
            Data.show = 0;
            // Tables for the special button's icons and texts. Data.show is reset to 0 here; other
            // paths set it to redeal2.
            Data.spbuttoni = new String[] {"3", "2", "1", "U"};
            Data.spbuttont = new String[] { mUtils.Res.ByName("FAIRCOMPACT"), mUtils.Res.ByName("FAIRCOMPACT"), mUtils.Res.ByName("FAIRCOMPACT"), "X" };
            return true;
        }

        public override void TimerProc()
        {
            Data.time++;
            // In score mode 1, every 10th tick takes 2 from the score, unless that would go below
            // zero. A score of 1 stays 1.
            if ((Data.score == 1) && (Data.time % 10 == 0))
            {
                if (Data.s4et - 2 >= 0)
                    Data.s4et -= 2;
            }
            infoupdate();
        }

        #endregion

        private void Score(int s)
        {
            Data.s4et += s;

            // Scores in modes 2 and 3 may go negative; the other modes clamp at zero.
            if ((Data.score != 2) && (Data.score != 3))
            {
                if (Data.s4et < 0)
                    Data.s4et = 0;
            }
            infoupdate();
        }

        public override void newgame(Boolean regenerate = false)
        {
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            // Redeal 1 gives 2 and redeal 3 gives 0. Values above 3 give 3, which leaves no
            // compaction at all.
            Data.redeal2 = (Data.ggd.redeal > 3 ? 3 : 3 - Data.ggd.redeal);
            // Points for the next removed pair. Each stock fill lowers it by 2, each swap by 1,
            // and each compaction halves it.
            Data.User1 = 200;
            Data.show = Data.redeal2;

            undo.Clear();

            StopTimer();

            mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            deck.clear();
            deck1.clear(false);

            CColGen generator = new CColGen();
            generator.suits = Data.ggd.suits;
            // numdeck counts from zero, so 0 yields one deck.
            generator.Decs = (Data.ggd.numdeck) + 1;

            generator.Generate(regenerate);

            // Every generated card goes to the stock first; addcards then moves the first ct of
            // them onto the grid.
            while (generator.Count > 0)
            {
                deck1.Add(generator.Get());
            }

            addcards();

            infoupdate();
            resize();
            dm(BoardState.UnProgress);
            dm(BoardState.SpecialButton);
        }

        private void addcards()
        {
            // Stops when the stock runs out or the grid holds ct entries, whichever comes first.
            // Empty slots count toward ct.
            while (deck1.Count > 0 && deck.Count < Data.ggd.ct)
            {
                Card c = deck1[0];
                deck1.Remove(c);
                deck.Add(c);
            }
        }

        public override bool SaveStateToStream(Stream stream, Boolean isundo)
        {
            // Saving is allowed only in state 0. In any other state it writes nothing, skips the
            // undo snapshot and returns false.
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            // Each collection is tagged with a four-byte marker ending in 1 or 2. LoadState looks
            // up the same markers, so the two methods must stay in step.
            deck.SaveToStream((new Byte[] { 0xD3, 0xD3, 0xD3, 1 }), stream);

            deck1.SaveToStream((new Byte[] { 0xD3, 0xD3, 0xD3, 2 }), stream);

            // Undo snapshots are recorded only for regular saves, not when the call itself serves
            // undo.
            if (!isundo)
                undo.Save();
            return true;
        }

        public override bool LoadState(Byte[] array, Boolean isundo = false)
        {

            if (array == null)
                return false;

            // The decks are rebuilt only if Data parsed. A failed parse returns false and leaves
            // the board as it was.
            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();

                dm(BoardState.Undo);

                deck.clear();
                deck.FromBytes((new Byte[] { 0xD3, 0xD3, 0xD3, 1 }), array);

                deck1.clear(false);
                deck1.FromBytes(new Byte[] { 0xD3, 0xD3, 0xD3, 2 }, array);

                Data.show = Data.redeal2;
                dm(BoardState.SpecialButton);
                StartTimer();
                infoupdate();
                resize();
                // DealNext sets Data.stop to 1 while a card is flying; a load clears it again.
                Data.stop = 0;
                return true;
            }
            return false;
        }

        public override void infoupdate()
        {
            string s="";
            // Shows deck.RCount(), plus the stock size while the stock is not empty, e.g. "u 24 /
            // W 12".
            s = String.Format("u {0}", deck.RCount());
            if (deck1.Count > 0)
                s += String.Format(" / W {0}", deck1.Count);
            dm(BoardState.UserInfo, s);
            dm(BoardState.InfoUpdate);
        }

        // Стартуем вариант пасьянса Сваре
        public CleanBoard(RelativeLayout cnv) : base (cnv)
        {
            deck = new Deck2MC();
            deck1 = new Cards();

            deck.Multiselect = false;
            deck.sp.CenterHorizontal = false;
            deck.sort = ComparisonType.Suit;

            deck1.Back = true;

            canva.AddView(deck.sw);
            deck.Active = true;
            deck.cHandler += my_cHandler;
            mUtils.Stat.Load();

        }

        #region Дополнительные функции

        public override void Dispose()
        {
        }

        public void Deal(Boolean auto = false)
        {
            if (Data.state != 0)
                return;

            // Set when nothing could be dealt, so the error sound plays if the game is not over.
            Boolean emptycard = false;

            // If there are gaps, the grid is first compacted and then refilled. Otherwise cards
            // are added only while the grid is below ct.
            if (exsistemptyslot())
            {

                mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                consolidation();

                addcards();

                infoupdate();
            }
            else
            {
                if (deck1.Count > 0)
                {
                    if (deck.Count < Data.ggd.ct)
                    {
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                        addcards();

                        infoupdate();
                    }
                    else
                    {
                        emptycard = true;
                    }
                }
                else
                {
                    emptycard = true;
                }
            }

            // Every call that passes the state guard ends with this end check.
            switch (chkend())
            {
                case 1:
                    win();
                    break;
                case -1:
                    lost();
                    break;
                case 0:
                    if (emptycard)
                        mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                    break;
            }
        }

        static private bool IsPair(Card one, Card two=null)
        {
            return Data.IsPair(one, two);
        }

        
        static private bool chkforswap(Card c1, Card c2)
        {
            // SetBase is the divisor that splits posY into s = posY / value and r = posY % value;
            // 0 falls back to 5. With value 5, posY 7 gives s 1 and r 2.
            int value = Data.ggd.SetBase == 0 ? 5 : Data.ggd.SetBase;

            if (c1.Range == Card.EmptyRange || c2.Range == Card.EmptyRange)
                return false;

            int r1, rn;
            int s1 = c1.posY / value;
            r1 = c1.posY % value;
            int s2 = c2.posY / value;
            rn = c2.posY % value;

            // A swap needs the same suit and a shared r or s. With value 5, posY 7 (s 1, r 2) and
            // posY 22 (s 4, r 2) qualify.
            if (c1.Suit != c2.Suit)
                return false;

            if (r1 == rn || s1 == s2)
                return true;
            return false;
        }

        static private bool chkforremove(Card c1, Card c2)
        {
            int value = Data.ggd.SetBase == 0 ? 5 : Data.ggd.SetBase;

            if (c1.Range == Card.EmptyRange || c2.Range == Card.EmptyRange)
                return false;

            int r1, rn;
            int s1 = c1.posY / value;
            r1 = c1.posY % value;
            int s2 = c2.posY / value;
            rn = c2.posY % value;

            // Removal needs Data.IsPair and orthogonal adjacency: the same r with s one apart, or
            // the same s with r one apart. With value 5, posY 7 and 8 are adjacent. posY 9 and 10
            // are not, since 9 is s 1, r 4 and 10 is s 2, r 0.
            if (!IsPair(c1, c2))
                return false;

            if ((r1 == rn && Math.Abs(s1 - s2) == 1) ||
                (s1 == s2 && Math.Abs(r1 - rn) == 1))
                return true;
            return false;
        }

        // Проверка на конец игры
        int chkend(Boolean first=false)
        {
                // Won once the stock is empty and ECount equals the grid's entry count.
                if (deck1.Count == 0 && deck.Count == deck.ECount())
                    return 1;
                
            return 0;
        }

        Boolean exsistemptyslot()
        {
            for (Int32 i = deck.Count - 1; i >= 0; i--)
            {
                if (deck[i].Range == Card.EmptyRange)
                    return true;
            }
            return false;
        }


        void consolidation()
        {
            // Iterates from the end so removing an entry does not shift the indices still to be
            // visited.
            for (Int32 i = deck.Count - 1; i >= 0; i--)
            {
                if (deck[i].Range == Card.EmptyRange)
                    deck.Remove(deck[i]);
            }
        }

        void lost()
        {
            dm(BoardState.None, mUtils.Res.ByName("YOULOST"));
        }

        void win()
        {
            Data.stop = 0;
            // A win clears undo history.
            undo.Clear();
            dm(BoardState.Win);
        }

        #endregion

        #region Собитие Клика по колоде


        // Игровой алгоритм
        public override void DealNext()
        {
            // Each call animates one queued card. The delayed callback then requests the next
            // step; once the queue is empty, chk handles the end of the move.
            if (tomove != null)
            {
                if (tomove.Count > 0)
                {
                    T_sr = tomove2[0];
                    Data.stop = 1;
                    // The copy flies in 200 ms from the emptied card's on-canvas position to one
                    // card size beyond the top-left corner. The callback waits 350 ms before
                    // removing it.
                    fakecardmove((mUtils.ViewExtensions.getRelativeLeft(tomove[0], canva)),
                                (mUtils.ViewExtensions.getRelativeTop(tomove[0], canva)),
                                -Cards._cw, -Cards._ch, 200, T_sr);
                    tomove.RemoveAt(0);
                    tomove2.RemoveAt(0);

                    Card._Handler.PostDelayed(() =>
                    {
                        T_sr.Hidden = false;
                        fakecardremove();
                        dm(BoardState.DealNext);
                    }, 350);
                    return;
                }
                else
                    chk();
            }
            // Reached when there is no queue, or after chk ran on a drained queue; clears the flag
            // set during animation.
            Data.stop = 0;
        }

        private void chk()
        {
            // With FillEmptySpaces on, each removal triggers Deal, which compacts, refills from
            // the stock and runs the end check itself.
            if (Data.ggd.FillEmptySpaces > 0)
            {
                Deal(true);
                return;
            }
            switch (chkend())
            {
                case 1:
                    win();
                    break;
                case -1:
                    lost();
                    break;
            }
        }

        public override void DealGolf()
        {

        }

        #endregion

        #region Автосбор

        public override void autofinishStart()
        {
        }

        void my_cHandler(Object sender, DeckArgs e)
        {
            if (Data.state != 0)
                return;

            if (Data.time == 0)
            {
                StartTimer();
            }

            // Tapping an empty slot fills it in place with the next stock card and takes 2 off
            // User1. With an empty stock the tap does nothing.
            if (e.Card.Range == Card.EmptyRange)
            {
                if (deck1.Count > 0)
                {
                    Card c = deck1[0];
                    deck1.Remove(c);
                    e.Card.set(c.Suit, c.Range);
                    deck.Deselect();
                    Data.User1-=2;
                    infoupdate();
                }
                return;
            }

            CardAction action = e.Action;


            if (action == CardAction.Tap)
            {

                // Tapping the selected card deselects it. With another card selected, the tap
                // tries removal, then a swap, and otherwise selects the tapped card.
                if (e.Card.IsSelected)
                {
                    (sender as Deck2MC).Deselect(e.Card);
                }
                else
                {
                    Card c1 = deck.FirstSelected();

                    if (c1 == null)
                        (sender as Deck2MC).Select(e.Card);
                    else
                    {
                        if (chkforremove(c1, e.Card))
                        {
                            // The pair earns the current User1 value before both cards become
                            // empty slots.
                            Score(Data.User1);
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomove2 = new List<Card>();
                                tomove.Add(c1);
                                tomove.Add(e.Card);
                                // Copies are taken before setMC empties the originals, so the
                                // animation still shows the removed faces.
                                tomove2.Add(new Card(c1));
                                tomove2.Add(new Card(e.Card));
                                c1.setMC(0, Card.EmptyRange);
                                e.Card.setMC(0, Card.EmptyRange);
                                deck.Deselect();
                                dm(BoardState.DealNext);
                                return;
                            }
                            else
                            {
                                c1.setMC(0, Card.EmptyRange);
                                e.Card.setMC(0, Card.EmptyRange);
                                deck.Deselect();
                                chk();
                                return;
                            }
                        }
                        else
                            if (chkforswap(c1, e.Card))
                            {
                                // The swap exchanges suit and range through a copy of c1; both
                                // slots keep their places. Each swap costs 1 point of User1.
                                Card c = new Card(c1);
                                c1.set(e.Card.Suit, e.Card.Range);
                                e.Card.set(c.Suit, c.Range);
                                deck.Deselect();
                                Data.User1--;
                            }
                        else
                        {
                            (sender as Deck2MC).Select(e.Card);
                        }
                    }
                }
            }
            // Reached after any tap that did not remove a pair; removals return early and leave
            // the end check to chk.
            infoupdate();

            switch (chkend())
            {
                case 1:
                    win();
                    break;
                case -1:
                    lost();
                    break;
            }
        }


        #endregion


        #region Масштаб

        public void Size(int w, int h)
        {
            mainHeight = h;
            mainWidth = w;

            resize();
        }

        void resize()
        {
            if (mainWidth != 0)
            {
                // Skipped while the width is still zero, since newgame and LoadState call resize
                // before any layout may have happened.
                deck.Size(mainWidth, mainHeight);
            }
        }



        #endregion
    }
}
