/*
 * Runs a card-game screen: it builds the toolbar and board area, sizes them to the screen and
 * orientation, and connects a game board object to timers, menus, dialogs and saved state. The
 * board reports what happens through its statechanged event, which board_statechanged turns into
 * messages, timer changes, new deals, win handling and statistics. Most board work goes through
 * ProgressState, which hides the board area and stops the timer, runs the work 150 ms later on the
 * UI handler, and shows the board again when the work calls ProgressState(false). State is saved
 * on pause and restored in InitGame. A Play licensing check runs at start-up.
 */
using System;
using System.Collections.Generic;
using mUtils;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.PM;
using System.IO;
using System.Timers;
using Android.Content;

namespace fenmevan
{
	/// <summary>
	/// Because orientation, locale and screen size are listed in ConfigurationChanges, Android
	/// keeps the activity alive on those changes and calls OnConfigurationChanged instead, so the
	/// board and its saved layout survive a rotation without going through OnCreate again.
	/// </summary>
	[Activity(Label = "@string/ApplicationName", Icon = "@drawable/Icon", ResizeableActivity = true, SupportsPictureInPicture = false, Immersive = true, Theme = "@android:style/Theme.Black.NoTitleBar.Fullscreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Locale
	 | ConfigChanges.ScreenSize)]
	public class MainActivity : Activity, Google.Android.Vending.Licensing.ILicenseCheckerCallback
    {
        /// <summary>
        /// Set false when GetNavigationBarSize finds no usable bar, when the stored "needhide"
        /// setting is 0, or when the SDK is above 27. While true, the layout takes in the
        /// navigation bar's space and hidekeys hides the bars.
        /// </summary>
        bool needhide = true;
        /// <summary>
        /// Height of the toolbar strip in dp, or its width when the toolbar becomes a column in
        /// landscape; SetWorkSize multiplies it by the display density, so 64 at density 3 gives
        /// 192 px.
        /// </summary>
        private const int _cmdsize = 64;
        /// <summary>
        /// Height of the status line in dp, converted to pixels the same way: 24 at density 3 gives
        /// 72 px, taken off the board area's height.
        /// </summary>
        private const int _statsize = 24;
        FrameLayout main;
        LinearLayout main2;
        LinearLayout fug;
        LinearLayout main0;
        RelativeLayout cmd;
        RelativeLayout mainm;
        LinearLayout cmdcnt;
        RelativeLayout work;
        ScrollView swork;
        HorizontalScrollView hswork;
        TextView statg;
        TextView infou;
        /// <summary>
        /// Toggled from the menu; when true, SetWorkSize makes the inner board views twice as wide
        /// (portrait) or twice as tall (landscape) as the scroll view that shows them.
        /// </summary>
        bool Zoom;
        /// <summary>
        /// Ticks once a second on a thread-pool thread, not the UI thread, and calls
        /// board.TimerProc; ProgressState and the state handlers start and stop it.
        /// </summary>
        public System.Timers.Timer GameTimer;
        cmButton user;
        cmButton newb;
        cmButton undo;
        cmButton question;
        cmButton gamburger;
        CGameEngine _board;
        /// <summary>
        /// Only this setter should replace the board: it moves the statechanged subscription from
        /// the old board to the new one, so events from a dropped board no longer reach
        /// board_statechanged.
        /// </summary>
        CGameEngine board
        {
            set
            {
                if (_board != null)
                {
                    _board.statechanged -= new CGameEngine.StateChanged(board_statechanged);
                }
                _board = value;
                _board.statechanged += new CGameEngine.StateChanged(board_statechanged);
            }
            get
            {
                return _board;
            }
        }
        /// <summary>
        /// Last toast shown, kept so that an empty message can blank its text.
        /// </summary>
        Toast _msg;
        /// <summary>
        /// Info card shown on the win overlay; WinMsg builds it once and reuses it on later wins.
        /// </summary>
        Card atmp;
        /// <summary>
        /// Dialog from UMenu, kept so that b_Click can close it after a choice.
        /// </summary>
        Dialog umd;
        /// <summary>
        /// Tells Umenu_DismissEvent whether a choice was made; b_Click sets it before closing the
        /// dialog, because closing fires the dismiss handler.
        /// </summary>
        bool umdr;

        /// <summary>
        /// A non-empty text makes a new short toast in the top-right corner. An empty or null text
        /// only blanks the last toast, and does nothing if there was none.
        /// </summary>
        public void setmsg(string text, bool nofade = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                if (_msg != null)
                {
                    _msg.SetText("");
                }
                return;
            }
            _msg = Toast.MakeText(this,text, ToastLength.Short);
            _msg.SetGravity(GravityFlags.Top | GravityFlags.Right, 0, 0);
            _msg.Show();
        }

        /// <summary>
        /// Work passed to ProgressState; it runs later on the UI handler with the object given
        /// alongside it.
        /// </summary>
        public delegate void DoSome(object o);

        /// <summary>
        /// Runs through ProgressState, so the board is already hidden. The timer is held while
        /// board.SpecialThread runs, so the clock does not count that time, and the closing
        /// ProgressState(false) shows the board again and restarts the timer.
        /// </summary>
        private void boardspecialthread(object obj)
        {
            infoupdate();
            GameTimer.Stop();
            board.SpecialThread();
            GameTimer.Start();
            infoupdate();
            ProgressState(false);
        }

        /// <summary>
        /// Single entry point for everything the current board reports. Cases that touch views
        /// either run on the UI thread themselves or go through RunOnUiThread, which keeps view
        /// access on the UI thread even when the event comes from the timer thread.
        /// </summary>
        private void board_statechanged(object sender, BoardEventArgs e)
        {
            switch (e.Type)
            {
                case BoardState.None:
                    // None and Info both show a toast only for a non-empty message; ClearMsg
                    // blanks the user info line instead.
                    if (e.Msg != null && e.Msg.Length > 0)
                    {
                        setmsg(e.Msg);
                    }
                    break;
                case BoardState.Info:
                    if (e.Msg != null && e.Msg.Length > 0)
                    {
                        setmsg(e.Msg, true);
                    }
                    break;
                case BoardState.ClearMsg:
                    UnSMsg();
                    break;
                case BoardState.SpecialThread:
                    // Heavy board work is deferred through ProgressState so the board is hidden
                    // and the clock stopped until boardspecialthread finishes.
                    ProgressState(true, new DoSome(boardspecialthread));
                    break;
                case BoardState.TimerStart:
                    GameTimer.Start();
                    break;
                case BoardState.TimerStop:
                    GameTimer.Stop();
                    break;
                case BoardState.AutoFinish:
                    if (board != null)
                    {
                        board.autofinishStart();
                    }
                    break;
                case BoardState.DealNext:
                    if (board != null)
                    {
                        board.DealNext();
                    }
                    break;
                case BoardState.DealGolf:
                    if (board != null)
                    {
                        board.DealGolf();
                    }
                    break;
                case BoardState.UMenu:
                    UMenu();
                    break;
                case BoardState.SpecialButton:
                    SpecialButton();
                    break;
                case BoardState.InfoUpdateSpecial:
                    // Same status line as infoupdate, except that the score part is the event's
                    // own message right-padded to 8 characters rather than Data.s4et. An empty
                    // result leaves the old text in place.
                    RunOnUiThread(() =>
                    {
                        string s = "";
                        if (Data.timer == 1)
                        {
                            s += (" X " + mStr.IntToTimeStr2(Data.time) + " ");
                        }
                        if (Data.score > 0)
                        {
                            s += ("Z " + e.Msg.PadLeft(8) + " ");
                        }
                        if (Data.ggd.Undo && Data.board != null)
                        {
                            if (Data.board.UndoCount() > 0)
                            {
                                s += ("x " + Data.board.UndoCount().ToString().PadLeft(4) + " ");
                            }
                        }
                        if (s.Length > 0)
                        {
                            statg.Text = s;
                        }
                    });
                    break;
                case BoardState.UserInfo:
                    RunOnUiThread(() =>
                    {
                        infou.Text = e.Msg;
                    });
                    break;
                case BoardState.InfoUpdate:
                    infoupdate();
                    break;
                case BoardState.Win:
                    // State 1 marks the game as won: OnResume only restarts the timer while state
                    // is 0. Undo is disabled and the undo list cleared, so a finished game cannot
                    // be stepped back.
                    Data.state = 1;
                    Data.stop = 0;
                    undo.Enabled = false;
                    if (board != null)
                    {
                        GameTimer.Stop();
                        board.UndoClear();
                    }
                    // The time bonus is 700000 divided by the game time, and 0 for 30 or fewer:
                    // 100 gives 7000 and 350 gives 2000. It is added only when the game's
                    // NoTimeBonus is 0.
                    int score_bonus = Data.time > 30 ? 700000 / Data.time : 0;
                    if (Data.ggd.NoTimeBonus == 0)
                    {
                        Data.s4et += score_bonus;
                    }
                    if (board != null)
                    {
                        board.infoupdate();
                    }
                    // nl keeps 14 except during a random-mode run that is not yet complete, where
                    // it becomes the number of games won so far in the run.
                    int nl = 14;
                    string wintext = mUtils.Res.ByName("WINIMAGE");
                    string scoretext = "";
                    // In random mode each win advances the run. Reaching RANDOMMODENUM ends the
                    // run, resets it and adds one to RandomModeWin, with the plain win text.
                    // Otherwise the text shows progress, for example 3 of RANDOMMODENUM, and the
                    // next game is random again. The run is saved right away.
                    if (Data.RandomMode > 0)
                    {
                        Data.RandomModeCurrent++;
                        if (Data.RandomModeCurrent >= Data.RANDOMMODENUM)
                        {
                            Data.RandomMode = 0;
                            Data.RandomModeCurrent = 0;
                            Data.RandomModeWin++;
                        }
                        else
                        {
                            nl = Data.RandomModeCurrent;
                            wintext = string.Format(mUtils.Res.ByName("WINIMAGERND"), nl, Data.RANDOMMODENUM);
                        }
                        Data.SaveRandomMode();
                    }
                    if (Data.score > 0)
                    {
                        scoretext = mUtils.Res.ByName("SCORE2") + ":\n" + Data.s4et.ToString();
                        
                    }
                    WinMsg(nl, wintext, scoretext);
                    mUtils.mSound.PlayEffect("/Sound/win.mp3");
                    // Per-game statistics are indexed by the game mode's number. Score mode 1
                    // keeps the highest value in score, mode 2 the highest in scorev, and mode 3
                    // overwrites vegas with the latest value. The running score is then reset.
                    mUtils.Stat.w[(int)Data.mode]++;
                    if (Data.score == 1)
                    {
                        if (mUtils.Stat.score[(int)Data.mode] < Data.s4et)
                        {
                            mUtils.Stat.score[(int)Data.mode] = Data.s4et;
                        }
                    } else if (Data.score == 2)
                    {
                        if (mUtils.Stat.scorev[(int)Data.mode] < Data.s4et)
                        {
                            mUtils.Stat.scorev[(int)Data.mode] = Data.s4et;
                        }
                    } else if (Data.score == 3)
                    {
                        mUtils.Stat.vegas = Data.s4et;
                    }
                    Data.s4et = 0;
                    // A best time of 0 means none is stored yet, so any positive game time
                    // replaces it. A time of 0 is never stored, because it would block every later
                    // record.
                    if (mUtils.Stat.time[(int)Data.mode] > Data.time || mUtils.Stat.time[(int)Data.mode] == 0)
                    {
                        if (Data.time > 0)
                        {
                            mUtils.Stat.time[(int)Data.mode] = Data.time;
                        }
                    }
                    if (Data.timer > 0)
                    {
                        // Total play time grows only when the timer setting is on; the game clock
                        // is then reset and the statistics written out.
                        mUtils.Stat.atime[(int)Data.mode] += (uint)(Data.time);
                    }
                    Data.time = 0;
                    mUtils.Stat.Save();
                    break;
                case BoardState.UnProgress:
                    ProgressState(false);
                    break;
                case BoardState.Progress:
                    ProgressState(true);
                    break;
                case BoardState.Undo:
                    {
                    // Undo is enabled only while the board still has steps to undo.
                    undo.Enabled = (board.UndoCount() > 0 ? true : false);
                }
                break;
                case BoardState.Lost:
                    break;
                case BoardState.Att:
                    break;
                case BoardState.Trial:
                    break;
                case BoardState.DeselctTarget:
                    break;
                case BoardState.FinishEnd:
                    break;
                case BoardState.StartUndo:
                    break;
                case BoardState.StartUndo2:
                    break;
            }

        }

        /// <summary>
        /// Covers the screen with the mainm overlay and shows a flipping info card with the win
        /// text, plus the score block when scoretext is not empty. The card is sized to a third of
        /// the shorter screen side, so a 1080x1920 screen gives 360.
        /// </summary>
        private void WinMsg(int nl, string wintext, string scoretext)
        {
            Data.metrics = Resources.DisplayMetrics;
            int sw = Data.metrics.WidthPixels;
            int sh = Data.metrics.HeightPixels;
            main0.Visibility = ViewStates.Invisible;
            mainm.Visibility = ViewStates.Visible;
            mainm.SetWH(sw, sh);
            // The card, its centring rule and its animation are made on the first win only. Later
            // wins change the text, turn the card face up and restart the same animation.
            if (atmp == null)
            {
                atmp = new Card(0,0);
                atmp.typeoverride = CardType.info;
                atmp.Set((sw > sh ? sh : sw) / 3);
                mainm.AddView(atmp);
                atmp.Click += Mainm_Click;
                RelativeLayout.LayoutParams rlp = (RelativeLayout.LayoutParams)atmp.LayoutParameters;
                rlp.AddRule(LayoutRules.CenterInParent);
                atmp.LayoutParameters = rlp;


                FlipAnimation anim0 = new FlipAnimation(atmp);
                // One flip takes 3200 ms and repeats up to 1000 times, so the card keeps turning
                // until a click cancels it.
                anim0.Duration = 3200;
                anim0.RepeatMode = Android.Views.Animations.RepeatMode.Restart;
                anim0.RepeatCount = 1000;

                atmp.Animation = anim0;
            }
            atmp.InfoText = wintext + (scoretext.Length > 0 ? "\n\n" + scoretext : "");
            atmp.Back = false;
            atmp.Animation.Start();
        }

        /// <summary>
        /// Both the overlay and the card are wired to this handler. The visibility check lets only
        /// the first click while the overlay is shown stop the animation, restore the game view and
        /// deal a new game.
        /// </summary>
        private void Mainm_Click(object sender, EventArgs e)
        {
            if (mainm.Visibility != ViewStates.Gone)
            {
                atmp.Animation.Cancel();
                mainm.Visibility = ViewStates.Gone;
                main0.Visibility = ViewStates.Visible;
                boardnewgame();
            }
        }

        /// <summary>
        /// Shows the board's own choice list as a full-screen dialog of views wrapped in rows. Each
        /// view's Tag holds its index, so b_Click can tell the board which item was picked. Closing
        /// without a pick sends -1 through Umenu_DismissEvent. Nothing is shown when the board
        /// returns no list.
        /// </summary>
        private void UMenu()
        {
            if (board != null)
            {
                umdr = false;
                List<View> views = board.GetItems();
                if (views != null)
                {
                    umd = null;
                    umd = new Dialog(this, Android.Resource.Style.ThemeBlackNoTitleBar);
                    ScrollView sv = new ScrollView(this);
                    RowLayout rl = new RowLayout(this);
                    sv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    rl.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    rl.horizontalSpacing = 16;
                    rl.verticalSpacing = 16;
                    sv.SetPadding(10, 10, 10, 10);
                    sv.AddView(rl);
                    umd.DismissEvent += Umenu_DismissEvent;
                    if (views != null)
                    {
                        for (int i = 0; i < views.Count; i++)
                        {
                            // Views are tagged "0", "1", and so on, in list order; b_Click turns
                            // the tag back into that index.
                            views[i].Click += b_Click;
                            views[i].Tag = i.ToString();
                            rl.AddView(views[i]);
                        }
                    }
                    umd.SetContentView(sv);
                    umd.Show();
                }
            }
        }

        /// <summary>
        /// umdr is set before umd.Cancel because Cancel fires the dismiss event, and without the
        /// flag the board would also get -1 after the real choice.
        /// </summary>
        private void b_Click(object sender, EventArgs e)
        {
            View v = sender as View;
            if (v != null)
            {
                string tag = (string)v.Tag;
                if (tag != null)
                {
                    umdr = true;
                    board.URet(Convert.ToInt32(tag));
                }
            }
            umd.Cancel();
        }

        private void Umenu_DismissEvent(object sender, EventArgs e)
        {
            if (!umdr)
            {
                board.URet(-1);
            }
        }

        /// <summary>
        /// Any locale whose text contains "ru-" switches the app resources to Russian; every other
        /// locale leaves them unchanged. The layout is then resized for the new screen size or
        /// orientation.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            Data.lang = newConfig.Locale.ToString();
            if (Data.lang.Contains("ru-"))
            {
                SetLang("ru");
            }
            SetWorkSize();
        }

        /// <summary>
        /// Button spacing in pixels, 12 dp converted in OnCreate.
        /// </summary>
        int mrg;
        /// <summary>
        /// Lays the screen out in one of three ways. In landscape with a side navigation bar, the
        /// toolbar is a column on the left and the board fills the rest. In portrait, and in
        /// landscape when the bar sits at the bottom, the toolbar is a row above the board. The
        /// board always leaves room for the status line. While needhide holds, the navigation bar's
        /// size is added back, because hidekeys hides the bar and the window then gets that space.
        /// </summary>
        protected void SetWorkSize()
        {
            Data.metrics = Resources.DisplayMetrics;
            int sw = Data.metrics.WidthPixels;
            int sh = Data.metrics.HeightPixels;
            __w = sw;
            __h = sh;
            Point s = GetNavigationBarSize();
            int cmdsiz = (int)(_cmdsize * Data.metrics.Density);
            int statsiz = (int)(_statsize * Data.metrics.Density);
            if (mainm.Visibility == ViewStates.Visible)
            {
                mainm.SetWH(sw, sh);
            }
            // The maximum card width is a seventh of the shorter side, so 1080 gives 154 px.
            Data.MaxCardWidthW = sw > sh ? sh / 7 : sw / 7;
            // GetNavigationBarSize returns the full usable width as X when the bar is at the
            // bottom, so s.X >= sw in landscape means a bottom bar, which takes the row layout.
            bool uh = (sw > sh && !(s.X < sw));
            // With no bar found on either axis, or a bottom bar in landscape, hiding the bars is
            // switched off and the choice is stored, so OnCreate will not turn it on again.
            if ((s.X == 0 || s.Y == 0) || uh)
            {
                needhide = false;
                mUtils.mSettings.SaveInt("needhide", 0);
            }
            if (uh)
            {
                if (needhide)
                {
                    // Example: a portrait screen usable at 1080x1794 with a 126 px bottom bar
                    // becomes 1920 tall, and at density 3 the board gets 1920 - 192 - 72 = 1656
                    // px.
                    sh += s.Y;
                }
                cmd.SetWH(sw, cmdsiz);
                swork.SetWH(sw, sh - cmdsiz - statsiz);
                if (Zoom)
                {
                    // With zoom on, the inner views are twice the visible height, so the vertical
                    // scroll view pans over them.
                    work.SetWH(sw, (sh - cmdsiz - statsiz) * 2);
                    fug.SetWH(sw, (sh - cmdsiz - statsiz) * 2);
                }
                else
                {
                    work.SetWH(sw, sh - cmdsiz - statsiz);
                    fug.SetWH(sw, sh - cmdsiz - statsiz);
                }
                cmdcnt.Orientation = Orientation.Horizontal;
                main2.Orientation = Orientation.Vertical;
                user.rm = mrg;
                user.bm = 0;
                newb.rm = mrg;
                newb.bm = 0;
                undo.rm = mrg;
                undo.bm = 0;
                user.SetParams();
                undo.SetParams();
                newb.SetParams();
            }
            else if (sw > sh)
            {
                if (needhide)
                {
                    // Example: a landscape screen usable at 1794x1080 with a 126 px side bar
                    // becomes 1920 wide, and at density 3 the board gets 1920 - 192 = 1728 px by
                    // 1080 - 72 = 1008 px.
                    sw += s.X;
                }
                cmd.SetWH(cmdsiz, sh - statsiz);
                swork.SetWH(sw - cmdsiz, sh - statsiz);
                if (Zoom)
                {
                    work.SetWH(sw - cmdsiz, (sh - statsiz) * 2);
                    fug.SetWH(sw - cmdsiz, (sh - statsiz) * 2);
                }
                else
                {
                    work.SetWH(sw - cmdsiz, sh - statsiz);
                    fug.SetWH(sw - cmdsiz, sh - statsiz);
                }
                // In the column layout the spacing value goes to bm and rm is zeroed; in both row
                // layouts mrg goes to rm and bm is zeroed.
                main2.Orientation = Orientation.Horizontal;
                cmdcnt.Orientation = Orientation.Vertical;
                user.rm = 0;
                user.bm = mrg;
                newb.rm = 0;
                newb.bm = mrg;
                undo.rm = 0;
                undo.bm = mrg;
                user.SetParams();
                undo.SetParams();
                newb.SetParams();
            }
            else
            {
                if (needhide)
                {
                    sh += s.Y;
                }
                cmd.SetWH(sw, cmdsiz);
                swork.SetWH(sw, sh - cmdsiz - statsiz);
                if (Zoom)
                {
                    // In portrait, zoom doubles the width instead of the height, so the views pan
                    // sideways.
                    work.SetWH(sw * 2, sh - cmdsiz - statsiz);
                    fug.SetWH(sw * 2, sh - cmdsiz - statsiz);
                }
                else
                {
                    work.SetWH(sw, sh - cmdsiz - statsiz);
                    fug.SetWH(sw, sh - cmdsiz - statsiz);
                }
                cmdcnt.Orientation = Orientation.Horizontal;
                main2.Orientation = Orientation.Vertical;
                user.rm = mrg;
                user.bm = 0;
                newb.rm = mrg;
                newb.bm = 0;
                undo.rm = mrg;
                undo.bm = 0;
                user.SetParams();
                undo.SetParams();
                newb.SetParams();
            }
        }

        protected override void OnDestroy()
        {
            mUtils.mSound.Done();
            base.OnDestroy();
        }

        /// <summary>
        /// Number of background images, or 0 until setback has filled the list.
        /// </summary>
        public int GetNBack
        {
            get
            {
                if (cbaks != null)
                {
                    return cbaks.Length;
                }
                return 0;
            }
        }

        public static string[] cbaks;
        int __w;
        int __h;
        BitmapDrawable bak;
        
        /// <summary>
        /// Picks the tiled background of the root view. -1 reads the stored "BACKGROUND" index,
        /// which defaults to 19, the entry "back/back3.jpg". Any index outside the list, stored or
        /// passed in, picks a random image instead.
        /// </summary>
        public void setback(int n = -1)
        {
            if (cbaks == null)
            {
                // The list is made on the first call and kept in a static field, so later
                // activities share it. Settings store a position in this array, so changing the
                // order changes which image a stored index shows.
                cbaks = new string[] { "back/back15.jpg", "back/back14.jpg", "back/back2.jpg",
                        "back/back20.jpg", "back/back19.jpg", "back/back16.jpg",
                        "back/back10.jpg","back/back11.jpg","back/back12.jpg",
                        "back/back13.jpg","back/back17.jpg","back/back18.jpg",
                        "back/back21.jpg","back/back22.jpg","back/back23.jpg",
                        "back/back24.jpg","back/back25.jpg","back/back26.jpg",
                        "back/back27.jpg","back/back3.jpg",             
                        "back/back4.jpg", "back/back5.jpg", "back/back6.jpg", "back/back7.jpg", "back/back8.jpg", "back/back9.jpg" };
            }
            Random rnd = new Random(DateTime.Now.Millisecond);
            if (n==-1)
            {
                n = mUtils.mSettings.LoadInt("BACKGROUND", 19);
            }
            // Card._Activity must already point to this activity, since it is passed to the asset
            // loader; OnCreate sets it before calling setback.
            Bitmap b = mBitmap.GetBitmapFromAssets(cbaks[n >= 0 && n < cbaks.Length ? n : rnd.Next(0, cbaks.Length)], Card._Activity, null);
            bak = new BitmapDrawable(Resources, b);
            bak.TileModeX = Android.Graphics.Shader.TileMode.Repeat;
            bak.TileModeY = Android.Graphics.Shader.TileMode.Repeat;
            // Dithering is turned on only below API 23.
            if ((int)Build.VERSION.SdkInt < 23 )
            {
                bak.SetDither(true);
            }
            main.Background = bak;
        }

        /// <summary>
        /// Makes the given language the default for Java code and updates the application's
        /// resource configuration, so later resource lookups use it.
        /// </summary>
        private void SetLang(string s)
        {
            Java.Util.Locale myLoc = new Java.Util.Locale(s);
            Java.Util.Locale.Default = myLoc;
            Android.Content.Res.Configuration conf = new Android.Content.Res.Configuration();
            conf.Locale = myLoc;
            ApplicationContext.ApplicationContext.Resources.UpdateConfiguration(conf, null);
        }

        /// <summary>
        /// Card.shift chooses how the board views are placed: true puts them straight into the main
        /// layout with no scrolling, false puts them back inside the scroll views.
        /// </summary>
        private void checkshift()
        {
            if (Card.shift)
            {
                FromScrool();
            }
            else
            {
                ToScrool();
            }
        }

        /// <summary>
        /// Runs only while the scroll view is still in main2. It swaps it out for fug at the same
        /// first position, first taking fug out of the horizontal scroll view, since a view can
        /// have only one parent.
        /// </summary>
        private void FromScrool()
        {
            if (main2 == swork.Parent)
            {
                main2.RemoveView(swork);
                if (fug.Parent == hswork)
                {
                    hswork.RemoveView(fug);
                }
                main2.AddView(fug, 0);
            }
        }
        /// <summary>
        /// Reverse of FromScrool; it does nothing unless fug is directly in main2, so calling it
        /// twice is harmless.
        /// </summary>
        private void ToScrool()
        {
            if (main2 == fug.Parent)
            {
                main2.RemoveView(fug);
                hswork.AddView(fug);
                main2.AddView(swork, 0);
            }
        }

        /// <summary>
        /// Order matters here. The mUtils.Res fields must be set before any resource lookup by
        /// name. Card._Activity and main must be set before setback. The handler must exist before
        /// anything is posted to it. GameTimer must exist before InitGame, which stops it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            Data.lang = Resources.Configuration.Locale.ToString();
            // At start-up the check looks for "ru-ru", which is stricter than the "ru-" test in
            // OnConfigurationChanged.
            if (Data.lang.Contains("ru-ru"))
            {
                SetLang("ru");
            }
            if (mUtils.mSettings.LoadInt("needhide", 1) == 0)
            {
                needhide = false;
            }
            // Above SDK 27 the navigation bar is never hidden.
            if ((int)Build.VERSION.SdkInt > 27)
            {
                needhide = false;
            }
            Data.metrics = Resources.DisplayMetrics;
            mrg = (int)(12 * Data.metrics.Density);
            mUtils.Res._c = Resources;
            mUtils.Res._n = PackageName;
            mUtils.Res._t = typeof(Resource.String);
            Card._Activity = this;
            Card.setlists();
            Card.ModifyRanks();
            Data.CreateLists();
            mSound.Init(this);
            _handler = new Handler();
            Card._Handler = _handler;
            mUtils.mSettings.Load();
            // A stored value of 8 calls mVersion.Set(true) and then runs the license check, 0 only
            // runs the check, and any other value skips the check.
            int cg = mUtils.mSettings.LoadInt("goodie", 0);
            if (cg == 8)
            {
                mVersion.Set(true);
                DoChk();
            }
            else if (cg == 0)
            {
                DoChk();
            }
            mUtils.Stat.Load();
            SetContentView(Resource.Layout.Main);
            main = FindViewById<FrameLayout>(Resource.Id.mainfl);
            setback();
            main2 = FindViewById<LinearLayout>(Resource.Id.linearLayout0);
            main0 = FindViewById<LinearLayout>(Resource.Id.main0);
            mainm = FindViewById<RelativeLayout>(Resource.Id.mainm);
            fug = FindViewById<LinearLayout>(Resource.Id.mainll);
            cmd = FindViewById<RelativeLayout>(Resource.Id.mainl0);
            cmdcnt = FindViewById<LinearLayout>(Resource.Id.SChildLayout);
            work = FindViewById<RelativeLayout>(Resource.Id.mainl);
            swork = FindViewById<ScrollView>(Resource.Id.mainsv);
            hswork = FindViewById<HorizontalScrollView>(Resource.Id.mainhsv);
            statg = FindViewById<TextView>(Resource.Id.statusTextView);
            infou = FindViewById<TextView>(Resource.Id.wty1);
            statg.Typeface = Typeface.CreateFromAsset(Assets, "font/sccontrol.ttf");
            infou.Typeface = Typeface.CreateFromAsset(Assets, "font/sccontrol.ttf");
            // Toolbar buttons show single glyphs from the app's fonts rather than words. The first
            // three button handlers wait on the board or a dialog; question opens help; the menu
            // button, drawn square, sits in the bottom-right corner of the toolbar.
            user = new cmButton(this);
            user.cHandler += User_cHandler;
            user.Text = "G";
            newb = new cmButton(this);
            newb.cHandler += Newb_cHandler;
            newb.Text = "E";
            undo = new cmButton(this);
            undo.cHandler += Undo_cHandler;
            undo.Text = "@";
            question = new cmButton(this);
            question.Text = "?";
            question.cHandler += Question_cHandler;
            gamburger = new cmButton(this);
            gamburger.circle = false;
            gamburger.Text = "H";
            gamburger.cHandler += Gamburger_cHandler;
            cmdcnt.AddView(user);
            cmdcnt.AddView(newb);
            cmdcnt.AddView(undo);
            cmdcnt.AddView(question);
            cmd.AddView(gamburger);
            RelativeLayout.LayoutParams rlp = (RelativeLayout.LayoutParams)gamburger.LayoutParameters;
            rlp.AddRule(LayoutRules.AlignParentBottom);
            rlp.AddRule(LayoutRules.AlignParentRight);
            gamburger.LayoutParameters = rlp;
            // Resizes of the board area reach the board through Work_LayoutChange; clicks on the
            // win overlay start a new game.
            work.LayoutChange += Work_LayoutChange;
            mainm.Click += Mainm_Click;
            GameTimer = new System.Timers.Timer();
            GameTimer.Interval = 1000;
            GameTimer.Elapsed += GameTimer_Elapsed;
            GameTimer.AutoReset = true;
            Data.Fav = new Favorites();
            Data.Fav.Load("FavData");
            // A first run, or an empty stored list, seeds the favorites with nine games.
            if (Data.Fav.Count == 0)
            {
                Data.Fav.AddGame(Games.CLASSIC);
                Data.Fav.AddGame(Games.ONECARD);
                Data.Fav.AddGame(Games.YUKON);
                Data.Fav.AddGame(Games.FREECELL);
                Data.Fav.AddGame(Games.GOLF);
                Data.Fav.AddGame(Games.SPIDER);
                Data.Fav.AddGame(Games.KOSYNKA);
                Data.Fav.AddGame(Games.PYRAMID);
                Data.Fav.AddGame(Games.LOGIC);
            }
            // Runs after every view and the timer exist, since it may build a board and start a
            // game.
            InitGame();
        }

        /// <summary>
        /// When the system clears the fullscreen flag, for example after a swipe shows the bars,
        /// the bars are hidden again.
        /// </summary>
        private void DecorView_SystemUiVisibilityChange(object sender, View.SystemUiVisibilityChangeEventArgs e)
        {
            var visibility = (int)e.Visibility;

            if ((visibility & (int)SystemUiFlags.Fullscreen) == 0)
            {
                hidekeys();
            }
        }

        /// <summary>
        /// Compares the app's usable size with the real display size. A bar at the side gives
        /// (width difference, usable height); a bar at the bottom gives (usable width, height
        /// difference). Example: real 1080x1920 and usable 1080x1794 give (1080, 126). Devices with
        /// a hardware menu key, and equal sizes, give (0, 0).
        /// </summary>
        public Point GetNavigationBarSize()
        {
            if (!ViewConfiguration.Get(this).HasPermanentMenuKey)
            {
                var usableScreenSize = GetAppUsableScreenSize();
                var realScreenSize = GetRealScreenSize();

                if (usableScreenSize.X < realScreenSize.X)
                {
                    return new Point(realScreenSize.X - usableScreenSize.X, usableScreenSize.Y);
                }

                if (usableScreenSize.Y < realScreenSize.Y)
                {
                    return new Point(usableScreenSize.X, realScreenSize.Y - usableScreenSize.Y);
                }
            }
            return new Point(0, 0);
        }

        public Point GetAppUsableScreenSize()
        {
            Point windowDimens = new Point();
            WindowManager.DefaultDisplay.GetSize(windowDimens);
            return windowDimens;
        }

        /// <summary>
        /// Below API 17 the real size is not queried and (0, 0) comes back, so GetNavigationBarSize
        /// finds no side bar.
        /// </summary>
        public Point GetRealScreenSize()
        {
            Point screenDimens = new Point();

            if ((int)Build.VERSION.SdkInt >= 17)
            {
                WindowManager.DefaultDisplay.GetRealSize(screenDimens);
            }

            return screenDimens;
        }

        /// <summary>
        /// Same comparison as GetNavigationBarSize, but using display metrics, and it reports only
        /// the axes that differ, e.g. (0, 126) for a 126 px bottom bar.
        /// </summary>
        Point SoftButtonsBarSize()
        {
            Point p = new Point(0, 0);
            if ((int)Build.VERSION.SdkInt >= 17)
            {
                Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
                WindowManager.DefaultDisplay.GetMetrics(metrics);
                // getRealMetrics is only available with API 17 and +
                int usableHeight = metrics.HeightPixels;
                int usableWidth = metrics.WidthPixels;
                Android.Util.DisplayMetrics realMetrics = Resources.DisplayMetrics;
                WindowManager.DefaultDisplay.GetRealMetrics(realMetrics);
                int realHeight = realMetrics.HeightPixels;
                int realWidth = realMetrics.WidthPixels;
                if (realHeight > usableHeight)
                    p.Y = realHeight - usableHeight;
                if (realWidth > usableWidth)
                    p.X = realWidth - usableWidth;
            }
            return p;
        }

        /// <summary>
        /// Gaining focus, for instance after a dialog or when the app returns, brings the bars
        /// back, so they are hidden again here.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            if (hasFocus)
            {
                hidekeys();
            }
        }

        /// <summary>
        /// Waits 300 ms before setting the flags and acts only while needhide is true and the API
        /// is 19 or higher. The sticky immersive flags are added to the existing ones, so other
        /// bits stay as they are.
        /// </summary>
        private void hidekeys()
        {
            if (needhide) _handler.PostDelayed(() =>
            {
                if ((int)Build.VERSION.SdkInt >= 19)
                {
                    int flags = (int)this.Window.DecorView.SystemUiVisibility;
                    flags |= (int)SystemUiFlags.HideNavigation;
                    flags |= (int)SystemUiFlags.Fullscreen;
                    flags |= (int)SystemUiFlags.LayoutStable;
                    flags |= (int)SystemUiFlags.LayoutHideNavigation;
                    flags |= (int)SystemUiFlags.ImmersiveSticky;
                    flags |= (int)SystemUiFlags.LayoutFullscreen;
                    this.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
                }
            }, 300);
        }

        /// <summary>
        /// Clears exactly the six flags that hidekeys sets and leaves other bits alone.
        /// </summary>
        private void showkeys()
        {
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                int flags = (int)this.Window.DecorView.SystemUiVisibility;
                flags &= ~(int)SystemUiFlags.HideNavigation;
                flags &= ~(int)SystemUiFlags.Fullscreen;
                flags &= ~(int)SystemUiFlags.LayoutStable;
                flags &= ~(int)SystemUiFlags.LayoutHideNavigation;
                flags &= ~(int)SystemUiFlags.ImmersiveSticky;
                flags &= ~(int)SystemUiFlags.LayoutFullscreen;
                this.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
            }
        }

        public Handler _handler;

        /// <summary>
        /// Runs on a thread-pool thread; any view change the board makes from TimerProc has to go
        /// through the UI thread.
        /// </summary>
        private void GameTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (board != null)
            {
                board.TimerProc();
            }
        }

        /// <summary>
        /// Copies stored settings into the shared static state, falling back to the current value
        /// where the default is Data or Card's own field. ModifyRanks runs last so it sees the
        /// RangesIndex just loaded.
        /// </summary>
        private void LoadSettings()
        {
            mUtils.mSound.SetVolume((float)mUtils.mSettings.LoadDouble("SoundVol", 1));
            Data.BaseTop = mUtils.mSettings.LoadInt("BaseTop", 0);
            Data.AlwaysLongMove = mUtils.mSettings.LoadInt("alwayslongmove", 0);
            Data.af = mUtils.mSettings.LoadInt("af", Data.af);
            Data.score = mUtils.mSettings.LoadInt("score", 1);
            Data.timer = mUtils.mSettings.LoadInt("timer", 1);
            Data.fromfund = mUtils.mSettings.LoadInt("fromfund", Data.fromfund);
            Data.FreeCellRestrict = mUtils.mSettings.LoadInt("fcr", 0);
            Data.VegasLimit = mUtils.mSettings.LoadInt("vegaslimit", Data.VegasLimit);
            mUtils.mSettings.LoadInt("rmmode", 1);
            Domino.staticoverride = (DominoType)mUtils.mSettings.LoadInt("domino", 0);
            Card.SAnimation = mUtils.mSettings.LoadInt("sanimation", 1) == 1 ? true : false;
            Card.type = (CardType)mUtils.mSettings.LoadInt("cardtype", (int)Card.type);
            Card.DifferentColors = mUtils.mSettings.LoadInt("difclr", 0);
            Card.baktype = mUtils.mSettings.LoadInt("TBACK", Card.baktype);
            Card.RangesIndex = mUtils.mSettings.LoadInt("Rank", 0);
            Card.ModifyRanks();

        }

        /// <summary>
        /// A saved game is restored if possible. Otherwise random mode starts a random game, and
        /// normal mode builds a board for the current mode and deals. Nothing happens when a board
        /// already exists.
        /// </summary>
        private void InitGame()
        {
            LoadSettings();
            Data.LoadRandomMode();
            if (board == null)
            {
                if (!LoadSaved())
                {
                    if (Data.RandomMode == 0)
                    {
                        GameTimer.Stop();
                        board = Data.MakeBoard(work);
                        checkshift();
                        SpecialButton();
                        boardnewgame();
                    }
                    else
                    {
                        nnewrnd();
                    }
                }
            }
        }

        /// <summary>
        /// Asks whether to start a random run (when off) or to leave it (when on). Leaving counts
        /// as a loss in RandomModeLost and deals a normal new game; starting resets progress and
        /// deals a random game. CONTINUE does nothing in either case.
        /// </summary>
        private void RandomMode()
        {
            string s = "";
            if (Data.RandomMode == 0)
            {
                s = String.Format(mUtils.Res.ByName("RMODEONTXT"), (object)Data.RANDOMMODENUM);
                new AlertDialog.Builder(this).
                SetTitle("").
                SetPositiveButton(mUtils.Res.ByName("RMODECAPTION"), (object sndr, DialogClickEventArgs args) =>
                {
                    Data.RandomMode = 1;
                    Data.RandomModeCurrent = 0;
                    Data.SaveRandomMode();
                    nnewrnd();
                }).
                SetNegativeButton(mUtils.Res.ByName("CONTINUE"), (object sndr, DialogClickEventArgs args) =>
                {
                }).
                SetMessage(s).
                Show();

            }
            else
            {
                s = String.Format(mUtils.Res.ByName("RMODEOFFTXT"), (object)Data.RandomModeCurrent, (object)Data.RANDOMMODENUM);
                new AlertDialog.Builder(this).
                SetTitle("").
                SetPositiveButton(mUtils.Res.ByName("RMODEOFF"), (object sndr, DialogClickEventArgs args) =>
                {
                    Data.RandomMode = 0;
                    Data.RandomModeCurrent = 0;
                    Data.RandomModeLost++;
                    Data.SaveRandomMode();
                    nnew();
                }).
                SetNegativeButton(mUtils.Res.ByName("CONTINUE"), (object sndr, DialogClickEventArgs args) =>
                {
                }).
                SetMessage(s).
                Show();
            }
        }
        /// <summary>
        /// A failed serialization, whether a false return or an exception, writes empty files for
        /// both the undo data and "_state.bin". LoadSaved then sees length 0 and deals fresh
        /// instead of reading half-written data. Sound volume, random-mode state and settings are
        /// saved in every case, even with no board.
        /// </summary>
        public void SaveState()
        {
            int er = 0;
            if (board != null)
            {
                bool b = false;
                MemoryStream ms = new MemoryStream();
                byte[] bytes = null;
                try
                {
                    // SaveStateToStream reports success as true, so b is true on failure.
                    b = !board.SaveStateToStream(ms, false);
                    if (!b)
                    {
                        int length = Convert.ToInt32(ms.Length);
                        bytes = new byte[length];
                        ms.Position = 0;
                        ms.Read(bytes, 0, length);
                        ms.Flush();
                    }
                }
                catch
                {
                    b = true;
                }
                ms.Dispose();
                if (b)
                {
                    try
                    {
                        mUtils.mFile.SaveBytes(Undo.name, new byte[0]);
                    }
                    catch
                    {
                        er++;
                    }
                    try
                    {
                        mUtils.mFile.SaveBytes("_state.bin", new byte[0]);
                    }
                    catch
                    {
                        er++;
                    }
                }
                else
                {
                    mUtils.mFile.SaveBytes("_state.bin", bytes);
                }
            }
            mUtils.mSettings.SaveDouble("SoundVol", mUtils.mSound.GetVolume());
            Data.SaveRandomMode();
            mUtils.mSettings.Save();
        }

        /// <summary>
        /// Restores the game from "_state.bin". Data.FromBytes reads the saved game data first; a
        /// new board is made only when there is none yet or the saved game uses a different engine
        /// from the one before, otherwise the current board loads the state. Any exception, or an
        /// empty file, returns false and the caller deals a new game.
        /// </summary>
        private bool LoadSaved()
        {
            bool doload = false;

            try
            {

                byte[] text_a = mUtils.mFile.LoadBytes("_state.bin");
                if (text_a.Length != 0)
                {
                    GameEngine ge = Data.ggd.engine;
                    if (Data.FromBytes(text_a))
                    {
                        if (board == null || ge != Data.ggd.engine)
                        {
                            GameTimer.Stop();
                            board = Data.MakeBoard(work);
                            checkshift();
                            SpecialButton();
                            ProgressState(false);
                        }
                        doload = board.LoadState(text_a, false);
                        if (doload)
                        {
                            board.Update();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                doload = false;
            }
            return doload;
        }

        /// <summary>
        /// The special button is shown only while Data.spbuttoni exists. Its text changes only when
        /// Data.show is a valid index into both spbuttoni and spbuttont; otherwise it keeps its
        /// earlier text.
        /// </summary>
        private void SpecialButton()
        {
            if (Data.spbuttoni != null)
            {
                user.Visibility = ViewStates.Visible;
                if (Data.show < Data.spbuttoni.Length && Data.show < Data.spbuttont.Length && Data.show >= 0)
                {
                    user.Text = Data.spbuttoni[Data.show];
                }
            }
            else
            {
                user.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Draws random game modes until one passes every filter, so it loops until the settings
        /// allow at least one game. All modes drop NoRandMode games, games with NoGroupMoves 1, and
        /// games with a preferred card type. Trial mode also drops games whose No1 is 0. rmmode 0
        /// further drops multi-deck, dif above 3, chess, domino and mahjong games; rmmode 1 drops
        /// dif above 4 and mahjong.
        /// </summary>
        private void nnewrnd()
        {
            Data.state = 0;
            int er = 0;
            GameEngine ge = Data.ggd.engine;
            Random rnd = new Random(DateTime.Now.Millisecond);
            int rndmode = mUtils.mSettings.LoadInt("rmmode", 1);
            do
            {
                Data.mode = (Games)rnd.Next(0, (int)Games.last);
                Data.ggd = Data.creategd(Data.mode);
            }
            while (
                    Data.ggd.NoRandMode
                    ||
                    (mVersion.IsTrial && Data.ggd.No1 == 0)
                    ||
                    (rndmode == 0 && (Data.ggd.NoGroupMoves == 1 || Data.ggd.numdeck > 0 || Data.ggd.dif > 3 || Data.ggd.PrefCT != -1 || Data.ggd.IsMahjong || Data.ggd.IsChess || Data.ggd.IsDomino))
                    ||
                    (rndmode == 1 && (Data.ggd.NoGroupMoves == 1 || Data.ggd.dif > 4 || Data.ggd.PrefCT != -1 || Data.ggd.IsMahjong))
                 );
            {
                // Runs once after the loop. The board is rebuilt only when the new game needs
                // another engine, and the state is saved before dealing so a restart finds the new
                // mode.
                try
                {
                    mUtils.mSettings.SaveBytes("undo", new byte[0]);
                }
                catch
                {
                    er++;
                }
                GameTimer.Stop();
                if (ge != Data.ggd.engine)
                {
                    board = Data.MakeBoard(work);
                    checkshift();
                }
                SpecialButton();
                ButtonsState();
                mUtils.mSettings.SaveInt("mode", (int)Data.mode);
                SaveState();
                Data.informed = 0;
                Data.AddLast(Data.mode);
                boardnewgame2();
            }
        }
        /// <summary>
        /// Deals a new game of the same mode and does nothing without a board. r is handed on to
        /// board.newgame.
        /// </summary>
        private void nnew(bool r = false)
        {
            Data.state = 0;
            if (board != null)
            {
                Data.informed = 0;
                Data.AddLast(Data.mode);
                ButtonsState();
                boardnewgame(r);
            }
        }

        /// <summary>
        /// Same flow as a random pick but for a chosen mode. The engine is captured before
        /// Data.mode changes, so the board is rebuilt only when the new mode needs a different
        /// engine.
        /// </summary>
        public void NewAfterSelection(Games mode)
        {
            GameEngine ge = Data.ggd.engine;
            Data.mode = mode;
            Data.state = 0;
            GameTimer.Stop();
            if (ge != Data.ggd.engine)
            {
                board = Data.MakeBoard(work);
                checkshift();
            }
            SpecialButton();
            ButtonsState();
            Data.informed = 0;
            Data.AddLast(Data.mode);
            boardnewgame2();
        }
        /// <summary>
        /// Undo shows only for games that support it, and is enabled only while there is a step to
        /// undo.
        /// </summary>
        private void ButtonsState()
        {
            if (Data.ggd.Undo)
            {
                if (board.UndoCount() > 0)
                {
                    undo.Enabled = true;
                }
                else
                {
                    undo.Enabled = false;
                }
            }
            undo.Visibility = Data.ggd.Undo ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// After settings change, the chosen four-suit card type is applied and saved only when it
        /// differs from the current one and the game uses at most four suits. An index past the
        /// list changes nothing here.
        /// </summary>
        private void ChkCardType()
        {
            int charr = mUtils.mSettings.LoadInt("cardntype", 0);
            if (charr < CardTypes.suits4.Length && Card.type != CardTypes.suits4[charr])
            {
                if (Data.ggd.suits.Length <= 4)
                {
                    Card.type = CardTypes.suits4[charr];
                    mUtils.mSettings.SaveInt("cardtype", (int)Card.type);
                }
            }
        }
        /// <summary>
        /// An index past the four-suit list means a random type. A game with more than four suits
        /// keeps the chosen type only when CardTypes.Type gives 8 for it, and otherwise gets
        /// CardTypes.get8(). Example: index 2 with eight suits and Type 4 gives get8(). The result
        /// is saved as "cardtype".
        /// </summary>
        private void SetCardType()
        {
            int charr = mUtils.mSettings.LoadInt("cardntype", 0);
            if (charr >= CardTypes.suits4.Length)
            {
                SetRandomCardType();
                return;
            }
            if (Data.ggd.suits.Length <= 4)
            {
                Card.type = CardTypes.suits4[charr];
            }
            else
            {
                if (CardTypes.Type(CardTypes.suits4[charr]) == 8)
                {
                    Card.type = CardTypes.suits4[charr];
                }
                else
                {
                    Card.type = CardTypes.get8();
                }
            }
            mUtils.mSettings.SaveInt("cardtype", (int)Card.type);
        }
        private void SetRandomCardType()
        {
            if (Data.ggd.suits.Length > 4)
            {
                Card.type = CardTypes.get8();
            }
            else
            {
                Card.type = CardTypes.get4();
            }
            mUtils.mSettings.SaveInt("cardtype", (int)Card.type);
        }

        /// <summary>
        /// Runs through ProgressState with the boxed bool from boardnewgame, so e must be a bool.
        /// The card type is fixed before dealing, and the board is shown again once dealing ends.
        /// </summary>
        private void DoNewGame(object e)
        {
            Data.setggd();
            Data.state = 0;
            Data.stop = 0;
            SetCardType();
            board.newgame((bool)e);
            ButtonsState();
            ProgressState(false);
            if (mVersion.IsTrial && Data.ggd.No1 == 0)
            {
                trialmsg();
            }
        }

        /// <summary>
        /// Same as DoNewGame, but it then sends the board a layout change with the current size of
        /// the board area. A board made for a different engine may not have had its own layout pass
        /// yet.
        /// </summary>
        private void DoNewGame2(object e)
        {
            Data.setggd();
            Data.state = 0;
            Data.stop = 0;
            SetCardType();
            board.newgame((bool)e);
            Android.Views.View.LayoutChangeEventArgs lcea = new Android.Views.View.LayoutChangeEventArgs(0, 0, work.Width, work.Height, 0, 0, 0, 0);
            board.OnLayoutChange(lcea);
            ButtonsState();
            ProgressState(false);
            if (mVersion.IsTrial && Data.ggd.No1 == 0)
            {
                trialmsg();
            }
        }

        /// <summary>
        /// Reads "rpos", default 1, and shows it with 5 in the TRIAL text as a long toast.
        /// </summary>
        private void trialmsg()
        {
            int rpos = mUtils.mSettings.LoadInt("rpos", 1);
            Toast.MakeText(Card._Activity, string.Format(mUtils.Res.ByName("TRIAL"), rpos, 5), ToastLength.Long).Show();
        }

        int LayoutChangeNum = 0;
        int LayoutChangeNum2 = 0;

        private void boardnewgame(bool r = false)
        {
            UnSMsg();
            infoupdate();
            ProgressState(true, new DoSome(DoNewGame), r);
        }

        private void boardnewgame2(bool r = false)
        {
            UnSMsg();
            infoupdate();
            ProgressState(true, new DoSome(DoNewGame2), r);
        }

        /// <summary>
        /// Builds the status line from the optional timer, score and undo-count parts and leaves
        /// the old text if all are off. It also announces a new best score once per game: only when
        /// a best already exists, the running score is above it, and the score mode is 1 or 2.
        /// </summary>
        private void infoupdate()
        {
            RunOnUiThread(() =>
            {
                string s = "";
                if (Data.timer == 1)
                {
                    s += (" X " + mStr.IntToTimeStr2(Data.time) + " ");
                }
                if (Data.score > 0)
                {
                    s += ("Z " + Data.s4et.ToString() + " ");
                }
                // Data.board is read rather than the board property here; both are checked
                // separately for null.
                if (Data.ggd.Undo && Data.board != null)
                {
                    if (Data.board.UndoCount() > 0)
                    {
                        s += ("x " + Data.board.UndoCount().ToString().PadLeft(4) + " ");
                    }
                }
                if (s.Length > 0)
                {
                    statg.Text = s;
                }
                if (Data.informed == 0 && Data.inform == 1)
                {
                    if (mUtils.Stat.score[(int)Data.mode] > 0 && Data.s4et > mUtils.Stat.score[(int)Data.mode])
                    {
                        if (Data.score == 1 || Data.score == 2)
                        {
                            InformAboutAchievement();
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Setting informed to 1 first keeps the sound and message to once per game. nnew, nnewrnd
        /// and NewAfterSelection reset it to 0.
        /// </summary>
        private void InformAboutAchievement()
        {
            Data.informed = 1;
            mUtils.mSound.PlayEffect("/Sound/info.mp3");
            setmsg(mUtils.Res.ByName("NEWRESULT"));
        }
        private void UnSMsg()
        {
            infou.Text = "";
        }

        /// <summary>
        /// true hides the board area and stops the clock; false shows it and starts the clock, even
        /// if it was stopped before. Work passed in is posted to run 150 ms later, after the
        /// visibility change. Each such call must end with ProgressState(false), or the board stays
        /// hidden.
        /// </summary>
        private void ProgressState(bool state, DoSome doit = null, object obj = null)
        {
            if (doit != null)
            {
                _handler.PostDelayed(()=> { doit(obj); }, 150) ;
            }
            if (state)
            {
                GameTimer.Stop();
                work.Visibility = ViewStates.Invisible;
            }
            else
            {
                GameTimer.Start();
                work.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Posted by Work_LayoutChange, so the board lays itself out again while hidden, and is
        /// then shown.
        /// </summary>
        private void UpdateBoard(object e)
        {
            LayoutChangeNum2++;
            if (board != null)
                board.OnLayoutChange(e as Android.Views.View.LayoutChangeEventArgs);
            ProgressState(false);
        }

        /// <summary>
        /// Only real size changes start a relayout. Example: a change from 1080x1656 to 1080x1008
        /// does, while a move with the same width and height does not.
        /// </summary>
        private void Work_LayoutChange(object sender, Android.Views.View.LayoutChangeEventArgs e)
        {
            LayoutChangeNum++;
            if (e.Bottom - e.Top != e.OldBottom - e.OldTop || e.Right - e.Left != e.OldRight - e.OldLeft)
            {
                ProgressState(true, new DoSome(UpdateBoard), e);
            }
        }

        private void About()
        {
            GameAbout sga = new GameAbout(this);
            sga.DismissEvent += Sga_DismissEvent;
            sga.Show();
        }

        private void Sga_DismissEvent(object sender, EventArgs e)
        {
            ProgressState(false);
        }

        int oldbak;
        int oldcbak;
        /// <summary>
        /// Remembers the background and card-back choices before the dialog, so the dismiss handler
        /// reloads images only when they changed.
        /// </summary>
        private void Settings()
        {
            oldbak = mUtils.mSettings.LoadInt("BACKGROUND", 19);
            oldcbak = mUtils.mSettings.LoadInt("CBACK", 5);
            GameSettings sgs = new GameSettings(this);
            sgs.DismissEvent += Sgs_DismissEvent;
            sgs.Show();
        }

        /// <summary>
        /// Reloads every setting, then redraws the board. A new game is dealt if the dialog asked
        /// for one; otherwise the board is simply shown again.
        /// </summary>
        private void Sgs_DismissEvent(object sender, EventArgs e)
        {
            LoadSettings();
            ChkCardType();
            if (board != null)
            {
                board.Update();
            }
            if (oldbak != mUtils.mSettings.LoadInt("BACKGROUND", 19))
            {
                setback();
            }
            if (oldcbak != mUtils.mSettings.LoadInt("CBACK", 5))
            {
                Card.setback();
            }
            if (GameSettings.neednewgame)
            {
                nnew();
            }
            else
            {
                ProgressState(false);
            }
        }

        /// <summary>
        /// Hides the board and stops the clock while the menu is open. The handled tags restore it
        /// either directly or through the dismissal of the dialog they open; QUIT closes the app.
        /// </summary>
        private void Gamburger_cHandler(object sender)
        {
            ProgressState(true);
            MainMenu m = new MainMenu(Card._Activity);
            if (Data.ggd.Restart)
            {
                m.AddItem("C", mUtils.Res.ByName("RRESTART"), "RESTART");
            }
            if (Data.RandomMode == 0)
            {
                m.AddItem("Q", mUtils.Res.ByName("SELECTGAME"), "SELECT");
            }
            if (Data.RandomMode == 0)
            {
                m.AddItem("V", mUtils.Res.ByName("SIMILAR"), "SIMILAR");
            }
            // Restart, select and similar appear only when they apply. The random item shows a
            // different glyph while a random run is active, and zoom is offered only in scroll
            // layout.
            m.AddItem(Data.RandomMode == 0 ? "I" : "t", mUtils.Res.ByName("RandomButton.Text"), "RANDOM");
            m.AddItem(Data.IsFav() ? "~" : "}", mUtils.Res.ByName("SFAV"), "FAV");
            if (!Card.shift)
            {
                m.AddItem(Zoom ? "Ё" : "Ѐ", mUtils.Res.ByName("ZoomButton.Text"), "ZOOM");
            }
            m.AddItem(mUtils.mSound.GetVolume() > 0 ? "A" : "B", mUtils.Res.ByName("SoundButton.Text"), "SOUND");
            m.AddItem(OrientationLock ? "Д" : "Е", mUtils.Res.ByName("LockButton.Text"), "LOCK");
            m.AddItem("N", mUtils.Res.ByName("SETTINGS"), "SETTINGS");
            m.AddItem("P", mUtils.Res.ByName("ABOUT"), "ABOUT");
            m.AddItem("Н", mUtils.Res.ByName("QUIT"), "QUIT");
            m.cHandler += M_cHandler;
            m.DismissEvent += M_DismissEvent;
            m.Show();
        }
        bool OrientationLock;
        /// <summary>
        /// selected false means the menu was closed without a choice, so the board is shown again
        /// here.
        /// </summary>
        private void M_DismissEvent(object sender, EventArgs e)
        {
            if (!(sender as MainMenu).selected)
            {
                ProgressState(false);
            }
        }

        private void Select()
        {
            GameSelect gs = new GameSelect(this);
            GameSelect.current = Data.mode;
            gs.DismissEvent += Gs_DismissEvent;
            gs.Show();
        }

        /// <summary>
        /// The QDialog is closed and unhooked before acting. With "Y", pos 0 deals a new game and
        /// passes true to board.newgame, and any other pos undoes back to that step.
        /// </summary>
        private void Dlg_cHandler(object sender, string tag)
        {
            QDialog qd = sender as QDialog;
            if (qd != null)
            {
                qd.cHandler -= Dlg_cHandler;
                qd.Cancel();
            }
            switch (tag)
            {
                case "Y":
                    if (qd.pos == 0)
                    {
                        nnew(true);
                    }
                    else
                    {
                        UndoTo(qd.pos);
                    }
                    break;
            }

        }

        private void M_cHandler(object sender, string tag)
        {
            MainMenu m = sender as MainMenu;
            if (m != null)
            {
                m.cHandler -= M_cHandler;
                m.Cancel();
                switch (tag)
                {
                    case "RESTART":
                        ProgressState(false);
                        QDialog qd = new QDialog(mUtils.Res.ByName("QRRESTART"), mUtils.Res.ByName("RestartButton.Text"), mUtils.Res.ByName("CONTINUE"), this);
                        qd.cHandler += Dlg_cHandler;
                        qd.Show();
                        break;
                    case "SELECT":
                        // SIMILAR writes byte 30 into "filtr" before opening the list; a plain
                        // SELECT resets it to a single zero byte only if it still holds 30, so
                        // other stored filters stay.
                        byte[] filtr = mUtils.mSettings.LoadBytes("filtr");
                        if (filtr != null && filtr.Length > 0 && filtr[0] == 30)
                        {
                            mUtils.mSettings.SaveBytes("filtr", new byte[1]);
                        }
                        Select();
                        break;
                    case "SIMILAR":
                        mUtils.mSettings.SaveBytes("filtr", new byte[] { 30 });
                        Select();
                        break;
                    case "RANDOM":
                        ProgressState(false);
                        RandomMode();
                        break;
                    case "FAV":
                        if (Data.IsFav())
                        {
                            Data.Fav.RemoveGame(Data.mode);
                            Data.Fav.Save("FavData");
                        }
                        else
                        {
                            Data.Fav.AddGame(Data.mode);
                            Data.Fav.Save("FavData");
                        }
                        ProgressState(false);
                        break;
                    case "ZOOM":
                        Zoom = !Zoom;
                        SetWorkSize();
                        ProgressState(false);
                        break;
                    case "SETTINGS":
                        Settings();
                        break;
                    case "ABOUT":
                        About();
                        break;
                    case "QUIT":
                        FinishAffinity();
                        break;
                    case "LOCK":
                        OrientationLock = !OrientationLock;
                        if (OrientationLock)
                        {
                            RequestedOrientation = ScreenOrientation.Locked;
                        }
                        else
                        {
                            RequestedOrientation = ScreenOrientation.Unspecified;
                        }
                        ProgressState(false);
                        break;
                    case "SOUND":
                        // Muting copies the current "SoundVol", default 0.5, to "SoundBak" and
                        // stores 0. Unmuting restores "SoundBak", so a volume of 0.8 comes back as
                        // 0.8.
                        if (mUtils.mSound.GetVolume() > 0)
                        {
                            mUtils.mSound.SetVolume(0);
                            double sb = mUtils.mSettings.LoadDouble("SoundVol", 0.5d);
                            mUtils.mSettings.SaveDouble("SoundBak", sb);
                            mUtils.mSettings.SaveDouble("SoundVol", 0d);
                        }
                        else
                        {
                            double sv = mUtils.mSettings.LoadDouble("SoundBak", 0.5d);
                            mUtils.mSound.SetVolume((float)sv);
                            mUtils.mSettings.SaveDouble("SoundVol", sv);
                        }
                        ProgressState(false);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Games.last means nothing was picked. Choosing the game already in play deals nothing and
        /// only shows the board again.
        /// </summary>
        private void Gs_DismissEvent(object sender, EventArgs e)
        {
            Games gm = GameSelect.gm;
            if (gm != Games.last && gm != Data.mode)
            {
                NewAfterSelection(gm);
            }
            else
            {
                ProgressState(false);
            }
        }

        /// <summary>
        /// Builds an HTML summary: total time over every index from 0 to Games.last, the last
        /// stored vegas value, random-run results, then the current mode's totals and records.
        /// </summary>
        public static string Statistics()
        {
            string result = "<div><h2>" + mUtils.Res.ByName("STAT") + "</h2></div><br/>";
            uint ats = 0;
            int mm = (int)Data.mode;
            for (int i = 0; i < (int)Games.last + 1; i++)
            {
                ats += mUtils.Stat.atime[i];
            }
            result += mUtils.Res.ByName("ALLGTIME") + " : " + mStr.IntToTimeStr((int)ats) + ".<br/>";
            result += mUtils.Res.ByName("VEGASC") + " : " + mUtils.Stat.vegas.ToString() + ".<br/>";
            result += mUtils.Res.ByName("RMODECAPTION") + " : " + (Data.RandomMode > 0 ? string.Format(mUtils.Res.ByName("RNDSTATC"), Data.RandomModeCurrent, Data.RANDOMMODENUM) : "") + string.Format(mUtils.Res.ByName("RNDSTATALL"), Data.RandomModeWin, Data.RandomModeLost) + ".<br/>";
            result += mUtils.Res.ByName(((Games)mm).ToString()) + " " + mUtils.Res.ByName("ALLTIME") + " : " + mStr.IntToTimeStr((int)mUtils.Stat.atime[mm]) + ". ";
            result += mUtils.Res.ByName("BESTTIME") + " : " + mStr.IntToTimeStr((int)mUtils.Stat.time[mm]) + ". ";
            result += mUtils.Res.ByName("BESTSCORE") + " : " + mUtils.Stat.score[mm].ToString() + ". ";
            result += mUtils.Res.ByName("BESTSCOREV") + " : " + mUtils.Stat.scorev[mm].ToString() + ".<br/>";
            result += mUtils.Res.ByName("WINS") + " : " + mUtils.Stat.w[mm].ToString() + ". ";
            result += mUtils.Res.ByName("LOSTS") + " : " + mUtils.Stat.l[mm].ToString() + ".";
            return result;
        }

        public string help()
        {
            string rstat = Statistics();
            string result = "<h2>" + mUtils.Res.ByName(Data.mode.ToString()) + "</h2><br/>";
            result += Data.Rules(Games.last) + "<br/>";
            result += rstat;
            // Two-character line breaks are replaced first, so each counts as one break and not
            // two.
            result = result.Replace("\n\r", "<br/>");
            result = result.Replace("\r\n", "<br/>");
            result = result.Replace("\n", "<br/>");
            result = result.Replace("\r", "<br/>");
            result += ("<br/><br/><small><b>" + mUtils.Res.ByName("USAGETIPS") + "</b><br/><br/>" + "" + mUtils.Res.ByName("USAGE") + "</small>");
            return result;
        }
        /// <summary>
        /// Opens the rules, statistics and tips as HTML in a full-screen dialog. API 24 and up use
        /// the FromHtml overload with legacy mode; older versions use the one-argument form.
        /// </summary>
        private void Question_cHandler(object sender)
        {
            Dialog dlg = new Dialog(this, Android.Resource.Style.ThemeBlackNoTitleBar);
            ScrollView sv = new ScrollView(this);
            TextView tv = new TextView(this);
            tv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.BottomTop, new int[] {
                (int) Android.Graphics.Color.Argb(255, (byte)235, (byte)188, (byte)116)
                ,(int)Android.Graphics.Color.Argb(255, (byte)238, (byte)191, (byte)123)
                ,(int)Android.Graphics.Color.Argb(255, (byte)226, (byte)183, (byte)130)
                ,(int)Android.Graphics.Color.Argb(255, (byte)207, (byte)171, (byte)119)});

            gd.SetCornerRadius(0f);
            sv.Background = gd;
            tv.SetPadding(10, 10, 10, 10);
            tv.SetTextColor(Android.Graphics.Color.Black);
            tv.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                tv.TextFormatted = Android.Text.Html.FromHtml(help(), Android.Text.FromHtmlOptions.ModeLegacy);
            }
            else
            {
                tv.TextFormatted = Android.Text.Html.FromHtml(help());
            }
            sv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            sv.AddView(tv);
            dlg.DismissEvent += Dlg_DismissEvent;
            dlg.SetContentView(sv);
            dlg.Show();
        }

        /// <summary>
        /// Dialogs bring back the system bars, so they are hidden again on close.
        /// </summary>
        private void Dlg_DismissEvent(object sender, EventArgs e)
        {
            hidekeys();
        }
        /// <summary>
        /// Runs through ProgressState; after undoing, the undo button and status line are refreshed
        /// before the board is shown again.
        /// </summary>
        private void boardundo(object o)
        {
            UnSMsg();
            board.Undo();
            ButtonsState();
            infoupdate();
            ProgressState(false);
        }
        /// <summary>
        /// Ignored while Data.stop is 1.
        /// </summary>
        private void Undo_cHandler(object sender)
        {
            if (Data.stop == 1) 
            {
                return;
            }
            ProgressState(true, new DoSome(boardundo));
        }
        /// <summary>
        /// o must be the boxed int passed in by UndoTo.
        /// </summary>
        private void boardundoto(object o)
        {
            int u = (int)o;
            UnSMsg();
            board.UndoTo(u);
            ButtonsState();
            infoupdate();
            ProgressState(false);
        }
        private void UndoTo(int n)
        {
            ProgressState(true, new DoSome(boardundoto), n);
        }

        /// <summary>
        /// After confirmation, the game being left counts in the per-mode l entry, and its score
        /// and time are recorded the same way as on a win, but without a best-time check. A failure
        /// to save the statistics is ignored so the new deal still happens.
        /// </summary>
        private void Newb_cHandler(object sender)
        {
            new AlertDialog.Builder(this).
            SetTitle("").
            SetPositiveButton(mUtils.Res.ByName("NewButton.Text"), (object sndr, DialogClickEventArgs args) =>
            {
                mUtils.Stat.l[(int)Data.mode]++;
                if (Data.score == 1)
                {
                    if (mUtils.Stat.score[(int)Data.mode] < Data.s4et)
                    {
                        mUtils.Stat.score[(int)Data.mode] = Data.s4et;
                    }
                } else if (Data.score == 2)
                {
                    if (mUtils.Stat.scorev[(int)Data.mode] < Data.s4et)
                    {
                        mUtils.Stat.scorev[(int)Data.mode] = Data.s4et;
                    }
                } else if (Data.score == 3)
                {
                    mUtils.Stat.vegas = Data.s4et;
                }
                Data.s4et = 0;
                if (Data.timer > 0)
                {
                    mUtils.Stat.atime[(int)Data.mode] += (uint)(Data.time);
                }
                Data.time = 0;
                try
                {
                    mUtils.Stat.Save();
                }
                catch { };
                nnew();
            }).
            SetNegativeButton(mUtils.Res.ByName("CONTINUE"), (object sndr, DialogClickEventArgs args) =>
            {
            }).
            SetMessage(mUtils.Res.ByName("QRESTART")).
            Show();
        }

        private void User_cHandler(object sender)
        {
            if(board != null)
            {
                board.SpecialButton();
            }
        }

        /// <summary>
        /// Stops the clock, then writes statistics, recent and favorite games, board state and
        /// settings, since the process may be ended while paused.
        /// </summary>
        protected override void OnPause()
        {
            if (GameTimer.Enabled == true)
            {
                GameTimer.Stop();
            }
            mUtils.Stat.Save();
            if (Data.Last != null)
            {
                Data.Last.Save("LastData");
            }
            if (Data.Fav != null)
            {
                Data.Fav.Save("FavData");
            }
            SaveState();
            mUtils.mSettings.Save();
            base.OnPause();
        }

        /// <summary>
        /// The handler is removed before it is added, so each resume leaves exactly one
        /// subscription. The clock restarts only for a game still in progress, state 0.
        /// </summary>
        protected override void OnResume()
        {
            SetWorkSize();
            Window.DecorView.SystemUiVisibilityChange -= new System.EventHandler<View.SystemUiVisibilityChangeEventArgs>(DecorView_SystemUiVisibilityChange);
            Window.DecorView.SystemUiVisibilityChange += new System.EventHandler<View.SystemUiVisibilityChangeEventArgs>(DecorView_SystemUiVisibilityChange);
            hidekeys();
            if (GameTimer.Enabled == false && Data.state == 0)
            {
                GameTimer.Start();
            }
            base.OnResume();
        }


        const string Base64PublicKey =
            "YOUR_BASE64_LICENSE_PUBLIC_KEY";
        /// <summary>
        /// Static, so one check at a time is shared by all instances; each callback destroys it and
        /// sets it to null, letting a later DoChk start a new check.
        /// </summary>
        static Google.Android.Vending.Licensing.LicenseChecker checker;

        /// <summary>
        /// Uses the Play licensing library's StrictPolicy. A check starts only when none is
        /// pending, and the result arrives through the three callbacks below.
        /// </summary>
        public void DoChk() {
            if (checker == null)
            {
                Google.Android.Vending.Licensing.StrictPolicy Policy = new Google.Android.Vending.Licensing.StrictPolicy();
                checker = new Google.Android.Vending.Licensing.LicenseChecker(this, Policy, Base64PublicKey);
                checker.CheckAccess(this);
            }
        }

        /// <summary>
        /// A licensed answer calls mVersion.set(false) and releases the checker. If the activity is
        /// finishing, it returns at once and leaves the checker in place.
        /// </summary>
        public void Allow(Google.Android.Vending.Licensing.PolicyResponse reason)
        {
            if (this.IsFinishing)
            {
                return;
            }
            mVersion.set(false);
            checker.OnDestroy();
            checker = null;
        }

        /// <summary>
        /// A licensing error changes no version state; it only releases the checker so another
        /// check can run.
        /// </summary>
        public void ApplicationError(Google.Android.Vending.Licensing.LicenseCheckerErrorCode errorCode)
        {
            checker.OnDestroy();
            checker = null;
        }

        /// <summary>
        /// Only a NotLicensed answer calls mVersion.set(true); other refusals change nothing, and
        /// the checker is released in both cases.
        /// </summary>
        public void DontAllow(Google.Android.Vending.Licensing.PolicyResponse reason)
        {
            if (this.IsFinishing)
            {
                return;
            }
            if (reason == Google.Android.Vending.Licensing.PolicyResponse.NotLicensed)
            {
                mVersion.set(true);
            }
            checker.OnDestroy();
            checker = null;
        }

    }
}
