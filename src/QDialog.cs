/*
 * Asks a yes/no question in a dialog. The text sits above a grid with a green button tagged "Y"
 * and a red one tagged "N". Tapping either button sets selected and raises cHandler with its tag.
 * When undo is enabled and the board holds more than one undo entry, a slider below lets the user
 * pick a step count, stored in pos and shown in a label. The text and captions are kept from the
 * constructor, and all views are built in OnCreate.
 */
using System;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;
using EventArgs = System.EventArgs;
using InvalidOperationException = System.InvalidOperationException;
using ArgumentException = System.ArgumentException;
using ArgumentNullException = System.ArgumentNullException;
using Math=System.Math;
using mTag=Java.Lang.Object;
using System.ComponentModel;

namespace fenmevan    {
    public class QDialog : Dialog    {
        RowLayout menu;
        LinearLayout main;
        TextView _xt;

        int pd=2;
        int sz=2;

        public bool selected=false;

        public delegate
        void ClickHandler(object sender, string tag);    

        public event ClickHandler cHandler;
        public int pos;
        
        /// <summary>
        /// Uses the same layout as the main menu items, plus a button color. Each item is a column
        /// 1.5 button widths wide and two tall, with the button offset by sz/4 to center it.
        /// </summary>
        public void AddItem(string icn,string text,string tag,Color clr)
        {
            var fr = new LinearLayout(Card._Activity);
            fr.Orientation=Orientation.Vertical;

            var b1 = new TextView(Card._Activity);
            b1.Text = text;
            b1.TextAlignment = TextAlignment.Center;
            b1.Gravity = Android.Views.GravityFlags.CenterHorizontal;

            var b = new cmButton(Card._Activity);
            b.circle=true;
            b.Set(sz);
            b.cHandler+=B_cHandler;
            b.Text = icn;
            b.sTag= tag;
            b.SetX(sz*1.5f/2-(sz)/2);
            b.color=clr;
            fr.AddView(b);
            fr.AddView(b1);

            menu.AddView(fr);
            b1.SetTextSize(Android.Util.ComplexUnitType.Sp,Data.lang.Contains("ru")?12:14);
            b1.SetWidth((int) (sz*1.5));

              fr.SetWH((int) (sz*1.5),sz*2);
        }

        #region Инит
        void Init()
        {
            // Spacing of 16dp and buttons of 48dp, converted to pixels with the screen density.
            pd = (int)(16 * Data.metrics.Density);
            sz = (int)(48 * Data.metrics.Density);


            menu = new RowLayout(Card._Activity);
            menu.RemoveAllViews();

            menu.SetPadding(1, pd, 0, 0);

            menu.horizontalSpacing = pd;
            menu.verticalSpacing = pd;

        }
        #endregion
       
        string _text="";
        string _yes="";
        string _no="";
        public QDialog(string text,string yes,string no,Context cn):base(cn,16973833)
        {
            _text=text;
            _yes=yes;
            _no=no;
            Init();
        }

        public QDialog(string text,string yes,string no,Context cn,int r):base(cn,r)
        {
            _text=text;
            _yes=yes;
            _no=no;
            Init();
        }


        /// <summary>
        /// The question text is added before the grid, so it appears above the buttons.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)    {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.QDialog);
            var t1=new TextView(Card._Activity);
            t1.SetTextColor(Color.White);
            t1.SetPadding(0,(int)(48*Data.metrics.Density),0,0);
            t1.SetTextSize(Android.Util.ComplexUnitType.Sp,18);
            t1.Gravity=Android.Views.GravityFlags.CenterHorizontal;
            t1.Text=_text;
            
            main = FindViewById<LinearLayout>(Resource.Id.llmain);
            
            main.AddView(t1);
            main.AddView(menu);

            AddItem("<",_yes,"Y",Color.Green);
            AddItem("U",_no,"N",Color.Red);

            // _xt stays null unless the slider branch runs. Only that branch registers
            // Sb_ProgressChanged, which writes to _xt.
            _xt=null;



            // The slider appears only with at least two undo entries. Its range is 0 to
            // UndoCount-1, so 5 entries give 0..4.
            if (Data.board!=null && Data.ggd.Undo && Data.board.UndoCount()>1 )
            {
                _xt = new TextView(Card._Activity);
                _xt.SetTextColor(Color.White);
                _xt.SetPadding(0,(int)(12*Data.metrics.Density),0,0);
                _xt.SetTextSize(Android.Util.ComplexUnitType.Sp,18);
                _xt.Gravity=Android.Views.GravityFlags.CenterHorizontal;
                _xt.Text="0";
                main.AddView(_xt);

                // pos changes only when the slider moves, and it is not reset here.
                SeekBar sb=new SeekBar(Card._Activity);
                sb.Progress=0;
                sb.Max=Data.board.UndoCount()-1;
                sb.ProgressChanged+=Sb_ProgressChanged;


                main.AddView(sb);
                // The slider is full width and 48dp tall, with 20dp side margins.
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(-1,(int)(48 * Data.metrics.Density));
                lp.SetMargins((int)(20 * Data.metrics.Density),0,(int)(20 * Data.metrics.Density),0);
                sb.LayoutParameters = lp;
                sb.Visibility = ViewStates.Visible;

                sb.SetThumb(new ThumbTextDrawable("x",new Android.Graphics.Color(255,255,255),Typeface.CreateFromAsset(Card._Activity.Assets, "font/sccontrol.ttf")));
            }
        }


        private void Sb_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // The label shows the raw progress, which matches pos.
            pos=e.Progress;
            _xt.Text=pos.ToString();
        }

        void B_cHandler(object sender)
        {
                var b = sender as cmButton;
                if (b!=null)
                {
                    // selected is set before the handler runs.
                    selected=true;
                    if (cHandler!=null)
                        cHandler(this,b.sTag);
                }

        }

    }

}
