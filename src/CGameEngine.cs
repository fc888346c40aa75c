/*
 * Runs one game on an Android RelativeLayout. It holds the canvas, an undo history and two
 * temporary pieces used for move animations. It reports changes to listeners through the
 * statechanged event. Subclasses supply layout, dealing, timer, new-game and state save/load
 * logic. The base class only routes calls such as Undo through LoadState and then raises
 * BoardState notices through dm, which passes them on to Fire1. Move checks default to refusing
 * every move (ForMove) and accepting every target (IsTarget) until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    /// <summary>
    /// Listeners learn about timer changes, undo and info updates only through statechanged, so
    /// anything the UI must react to has to be raised through dm or Fire1.
    /// </summary>
    public abstract class CGameEngine : IDisposable
    {
        public delegate void StateChanged(object sender, BoardEventArgs e);
        public RelativeLayout canva;

        /// <summary>
        /// The single animated card shared by fakecardmove and fakecardremove. Null means none
        /// exists, so the next move needs a card argument to build one.
        /// </summary>
        protected Card _fakecard;
        /// <summary>
        /// The domino counterpart of _fakecard, with the same create, reuse and remove cycle.
        /// </summary>
        protected Domino _fakedomino;

        /// <summary>
        /// for undoing the last move
        /// </summary>
        public Undo undo;


        /// <summary>
        /// Fire1 invokes handlers synchronously, so every handler runs before the engine method
        /// that fired the event continues.
        /// </summary>
        public event StateChanged statechanged;
        /// <summary>
        /// raises the statechanged event
        /// </summary>
        /// <param name="st">the board state, the reason why the update is called</param>
        /// <param name="m">optional message passed with the event</param>
        protected void Fire1(BoardState st,string m = null)
        {
            // With no subscribers nothing is built or sent, so notices raised before a listener
            // attaches are lost.
            if (statechanged != null)
            {
                BoardEventArgs re = new BoardEventArgs(st, m);
                statechanged(this, re);
            }
        }

        protected void dm(BoardState bs)
        {
            Fire1(bs);
        }
        protected void dm(BoardState bs, string label)
        {
            Fire1(bs, label);
        }
        /// <summary>
        /// label is a composite format string: "{0} moves" with args 5 sends "5 moves". Stray
        /// braces in label make AppendFormat throw a FormatException.
        /// </summary>
        protected void dm(BoardState bs, string label, params object[] args)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendFormat(label, args);
            Fire1(bs, stringBuilder.ToString());
        }


        /// <summary>
        /// signals the timer start if the timer is on
        /// </summary>
        protected virtual void StartTimer()
        {
            // A timer setting of zero suppresses TimerStart, while StopTimer raises TimerStop in
            // every case.
            if (Data.timer != 0)
            {
                dm(BoardState.TimerStart);
            }
        }

        /// <summary>
        /// signals the timer stop
        /// </summary>
        protected virtual void StopTimer()
        {
            dm(BoardState.TimerStop);
        }


        public virtual void Update()
        {

        }
        /// <summary>
        /// creates the _fake card and moves it
        /// </summary>
        /// <param name="fromx"></param>
        /// <param name="fromy"></param>
        /// <param name="tox"></param>
        /// <param name="toy"></param>
        /// <param name="duration"></param>
        /// <param name="c">If _fakecard is null create it</param>
        protected virtual void fakecardmove(int fromx, int fromy, float tox, float toy, long duration, Card c = null)
        {
            // An existing fake card is reused and c is then ignored. A new one is built from c
            // only when none exists, and with c null the call does nothing.
            if (_fakecard == null)
            {
                if (c != null)
                {
                    _fakecard = new Card(c);
                }
                else return;
            }
            // The card is attached only when this canvas is not already its parent, because adding
            // a view that already has a parent throws in Android.
            if (_fakecard.Parent != canva) canva.AddView(_fakecard);
            // The card is placed at the start point with the standard card size before FakeMove
            // runs it towards tox, toy over duration.
            _fakecard.Size(Cards._cw, Cards._ch, fromx, fromy);
            _fakecard.FakeMove(tox, toy, duration);
        }

        protected virtual void fakecardremove()
        {
            if (_fakecard != null)
            {
                // The card is detached, cleared and dropped, so the next fakecardmove must pass a
                // card to show anything.
                if (_fakecard.Parent == canva) canva.RemoveView(_fakecard);
                _fakecard.Clear();
                _fakecard = null;
            }
        }

        protected virtual void fakedominomove(int fromx, int fromy, float tox, float toy, long duration, Domino c = null)
        {
            if (_fakedomino == null)
            {
                if (c != null)
                {
                    _fakedomino = new Domino(c);
                }
                else return;
            }
            if (_fakedomino.Parent != canva) canva.AddView(_fakedomino);
            _fakedomino.Size(Dominos._cw, Dominos._ch, fromx, fromy);
            _fakedomino.FakeMove(tox, toy, duration);
        }

        protected virtual void fakedominoremove()
        {
            if (_fakedomino != null)
            {
                if (_fakedomino.Parent == canva) canva.RemoveView(_fakedomino);
                _fakedomino.Clear();
                _fakedomino = null;
            }
        }

        /// <summary>
        /// Picks the card face style from PrefCT. A value of -1 chooses bigtext or none, and 2
        /// chooses spanishs or spanish, depending on whether the card width in millimetres is at
        /// most Data.cmm. Returns true only when the small-card variant was chosen. Any other
        /// PrefCT leaves Card.staticoverride unchanged and returns false.
        /// </summary>
        public virtual bool ChkCardSize()
        {
            if (Data.ggd.PrefCT == -1)
            {
                if (Cards._cw.PixToMm(Data.metrics) <= Data.cmm)
                {
                    Card.staticoverride = CardType.bigtext;
                    return true;
                }
                else
                {
                    Card.staticoverride = CardType.none;
                }
            }
            else if (Data.ggd.PrefCT == 2)
            {
                if (Cards._cw.PixToMm(Data.metrics) <= Data.cmm)
                {
                    Card.staticoverride = CardType.spanishs;
                    return true;
                }
                else
                {
                    Card.staticoverride = CardType.spanish;
                }
            }
            return false;
        }

        public virtual void SpecialButton()
        {
        }

        /// <summary>
        /// The base version clears the shared special-button data in Data and reports that there is
        /// no button. An override that shows a button must fill these fields itself.
        /// </summary>
        public virtual bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = null;
            Data.spbuttont = null;
            return false;
        }

        // if card c can be moved we answer yes
        public virtual bool ForMove(Card c)
        {
            return false;
        }
        public virtual bool ForMove(Mah c)
        {
            return false;
        }
        public virtual bool ForMove(Domino c)
        {
            return false;
        }
        // c card is targeted against a new target d return true if target is OK
        public virtual bool IsTarget(Card c, Cards d)
        {
            // Because the default accepts every target, an engine that overrides ForMove but not
            // IsTarget lets a piece be dropped on any target.
            return true;
        }
        public virtual bool IsTarget(Card c, Card d)
        {
            return true;
        }
        // c card is targeted against a new target d return true if target is OK
        public virtual bool IsTarget(Mah c, Mahs d)
        {
            return true;
        }
        public virtual bool IsTarget(Mah c, Mah d)
        {
            return true;
        }
        // c card is targeted against a new target d return true if target is OK
        public virtual bool IsTarget(Domino c, Dominos d)
        {
            return true;
        }
        public virtual bool IsTarget(Domino c, Domino d)
        {
            return true;
        }

        public virtual int SpecialThread()
        {
            return 1;
        }

        public virtual List<View> GetItems()
        {
            return null;
        }

        public virtual int URet(int answer)
        {
            return 0;
        }

        public virtual void infocolor(Android.Graphics.Color clr)
        {
        }
        public virtual void infoupdate()
        {
            dm(BoardState.InfoUpdate);
        }

        public virtual int MeasureCards()
        {
            return 240;
        }

        public abstract void OnLayoutChange(View.LayoutChangeEventArgs e);

        /// <summary>
        /// Views already on the layout are removed, and the undo history starts empty.
        /// </summary>
        public CGameEngine(RelativeLayout cnv)
        {
            canva = cnv;
            canva.RemoveAllViews();
            undo = new Undo();

        }
        public abstract bool LoadState(byte[] array, bool isundo = false);

        public abstract void autofinishStart();

        public abstract void DealNext();

        public abstract void DealGolf();

        public abstract void TimerProc();

        public abstract void newgame(bool regenerate = false);

        /// <summary>
        /// The saved state is restored only when Data.stop is 0 and the history is not empty. Undo
        /// and UnProgress are raised in every case, even when nothing was restored.
        /// </summary>
        public virtual void Undo()
        {
            if (Data.stop == 0 && undo.Count > 0) LoadState(undo.Get(), true);
            dm(BoardState.Undo);
            dm(BoardState.UnProgress);
        }
        /// <summary>
        /// Works like Undo, but restores the entry that undo.Get(n) selects.
        /// </summary>
        public virtual void UndoTo(int n)
        {
            if (Data.stop == 0 && undo.Count > 0) LoadState(undo.Get(n), true);
            dm(BoardState.Undo);
            dm(BoardState.UnProgress);
        }

        public virtual void UndoClear()
        {
            undo.Clear();
        }

        public virtual int UndoCount()
        {
            return undo.Count;
        }

        public abstract bool SaveStateToStream(Stream stream, bool undo);


        public abstract void Dispose();
    }
}
