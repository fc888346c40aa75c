/*
 * Shows a dialog with a flowing grid of round icon buttons, each with a caption below it. Tapping
 * one sets selected and raises cHandler with that button's tag. The grid is built in the
 * constructor, so AddItem may be called before the dialog is shown. OnCreate attaches the grid to
 * the llmain layout.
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

namespace fenmevan {
    public class MainMenu: Dialog
    {

        RowLayout menu;
        LinearLayout main;
        int pd=2;
        int sz=2;

        public bool selected=false;

        public delegate
        void ClickHandler(object sender, string tag);

        public event ClickHandler cHandler;

    
/// <summary>
/// Each item is a column 1.5 button widths wide and two tall, and the button is shifted by sz/4 to
/// center it. For example, at density 2 sz is 96, the column is 144 wide and the offset is 24.
/// </summary>
public void AddItem(string icn,string text,string tag)
{
    var fr = new LinearLayout(Card._Activity);
    fr.Orientation=Orientation.Vertical;

    var b1=new TextView(Card._Activity);
    b1.Text = text;
    b1.TextAlignment = TextAlignment.Center;
    b1.Gravity=Android.Views.GravityFlags.CenterHorizontal;

    var b = new cmButton(Card._Activity);
    b.circle=true;
    b.Set(sz);
    b.cHandler+=B_cHandler;
    b.Text = icn;
    b.sTag= tag;
    b.SetX(sz*1.5f/2-(sz)/2);

    fr.AddView(b);
    fr.AddView(b1);

    menu.AddView(fr);
    // Captions use 12sp when the language contains "ru", and 14sp otherwise.
    b1.SetTextSize(Android.Util.ComplexUnitType.Sp,Data.lang.Contains("ru")?12:14);
    b1.SetWidth((int) (sz*1.5));

    fr.SetWH((int) (sz*1.5),sz*2);
}

        #region Инит
        void Init()
        {
            // Spacing is 16dp and the button size is 48dp, converted to pixels with the screen
            // density.
            pd = (int)(16 * Data.metrics.Density);
            sz = (int)(48 * Data.metrics.Density);


            menu = new RowLayout(Card._Activity);
            menu.RemoveAllViews();

            menu.SetPadding(1, pd, 0, 0);

            menu.horizontalSpacing = pd;
            menu.verticalSpacing = pd;
        }
        #endregion

        public MainMenu(Context cn):base(cn,16973833)
        {
            Init();
        }

        public MainMenu(Context cn,int r):base(cn,r)
        {
            Init();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.TextMenu);
           
            main = FindViewById<LinearLayout>(Resource.Id.llmain);
            main.AddView(menu);
        }
        
        
        
        

        void B_cHandler(object sender)
        {
                var b = sender as cmButton;
                if (b!=null)
                {
                    // selected is set before the handler runs, so it is already true inside the
                    // handler.
                    selected=true;
                    if (cHandler!=null)
                        cHandler(this,b.sTag);
                }

        }

    }

}
