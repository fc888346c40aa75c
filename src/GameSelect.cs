/*
 * Shows a full-screen dialog that lists games and lets the user narrow the list by category and by
 * first letter, then choose a game by tapping the same row twice. The static fields current, filtr
 * and gm are shared with the rest of the program: filtr is loaded from settings on create and
 * saved when the category panel closes, and gm holds the confirmed game. The category panel and
 * the letter panel are added to main in place of the list while shown. Each filter change calls
 * the adapter's make with a letter and filtr, refreshes the list, scrolls to the reported row and
 * updates the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Content;
using Android.OS;

namespace fenmevan
{
    public class GameSelect : Dialog
{
		/// <summary>
		/// Game highlighted by the first tap on a row; static, so the highlight survives the dialog
		/// being created again.
		/// </summary>
		public static Games current = Games.ONECARD;
		/// <summary>
		/// Selected category values stored as bytes; a single 0 is the default entry that
		/// BCat_cHandler falls back to when nothing else is selected.
		/// </summary>
		public static byte[]  filtr  = new byte[] {0};
		/// <summary>
		/// Reset to Games.last on every OnCreate and replaced only when a row is tapped twice, so
		/// Games.last after dismissal means no game was confirmed here.
		/// </summary>
		public static Games gm = Games.last;

        ListView listview;
        LinearLayout cmd;
        LinearLayout main;
        TextView counter;

        RowLayout abclayout = null;
        RowLayout catlayout = null;
        ScrollView catscroll = null;
        /// <summary>
        /// Side of each category button in pixels, 48 density-independent units; at density 2 this
        /// is 96.
        /// </summary>
        int sz;

		cmButton cat;
		cmButton abc;

        Drawable rbk;

		/// <summary>
		/// Display order of the category buttons; each button keeps its index in this array in
		/// iTag.
		/// </summary>
		GSCat[] gscorder = new GSCat[] {GSCat.GSCatSAL, GSCat.GSCatSFAV, GSCat.GSFeatured, GSCat.GSCatSLAST, GSCat.GSCatSCLA, GSCat.GSCatSYUK, GSCat.GSCatCASTLE,
			GSCat.GSCatFREECELL, GSCat.GSCatCANFIELD, GSCat.GSCatGOLF, GSCat.GSCatSPIDER, GSCat.GSCatPAIRS, GSCat.GSCatMONTANA, GSCat.GSCatFAN, GSCat.GSCatBUILDING,
			GSCat.GSHanafuda, GSCat.GSSpanish, GSCat.GSDomino, GSCat.GSMah, GSCat.GSChess, GSCat.GSGanjifa, GSCat.GSCatSOTH, GSCat.GSCatSNOWASTE,
			GSCat.GSCatS1D, GSCat.GSCatS2D, GSCat.GSCatS3D, GSCat.GSCatS4D, GSCat.GSCatStrip,
			GSCat.GSCatSSVE, GSCat.GSCatSSE, GSCat.GSCatSSM, GSCat.GSCatSSH, GSCat.GSCatSSVH,
			GSCat.GSCatSSL, GSCat.GSCatSSML, GSCat.GSCatSSB, GSCat.GSCatSSMS, GSCat.GSCatSSS,
			GSCat.GSCatLAST20, GSCat.GSCatSIMILAR
		};
		/// <summary>
		/// Indexed by the category's numeric value, not by its position in gscorder, so entries
		/// must stay in GSCat value order.
		/// </summary>
		string[] razdel = new string[] {mUtils.Res.ByName("SAL"), mUtils.Res.ByName("SFAV"), mUtils.Res.ByName("SYUK"), 
			mUtils.Res.ByName("SOTH"), mUtils.Res.ByName("CASTLE"), mUtils.Res.ByName("SNOWASTE"),
			mUtils.Res.ByName("S1D"), mUtils.Res.ByName("S2D"), mUtils.Res.ByName("S3D"), 
			mUtils.Res.ByName("FREECELL"), mUtils.Res.ByName("SCLA"), mUtils.Res.ByName("CANFIELD"),
			mUtils.Res.ByName("GOLF"), mUtils.Res.ByName("SPIDER"), mUtils.Res.ByName("PAIRS"),
			mUtils.Res.ByName("MONTANA"), mUtils.Res.ByName("SLAST"), mUtils.Res.ByName("FAN"),
			mUtils.Res.ByName("SSVE"), mUtils.Res.ByName("SSE"), mUtils.Res.ByName("SSM"), mUtils.Res.ByName("SSH"), mUtils.Res.ByName("SSVH"),
			mUtils.Res.ByName("SSL"), mUtils.Res.ByName("SSML"), mUtils.Res.ByName("SSB"), mUtils.Res.ByName("SSMS"), mUtils.Res.ByName("SSS"),
			mUtils.Res.ByName("BUILDING"), mUtils.Res.ByName("LAST20"), mUtils.Res.ByName("SIMILAR"), mUtils.Res.ByName("STRIPPEDDECK"),
			mUtils.Res.ByName("S4D"),
			mUtils.Res.ByName("HANAFUDACAT"), mUtils.Res.ByName("SPANISHCAT"), mUtils.Res.ByName("DOMINO"), mUtils.Res.ByName("MAH"), mUtils.Res.ByName("FEATURED"), mUtils.Res.ByName("CHESS"), mUtils.Res.ByName("GANJIFA")};
		/// <summary>
		/// Button labels indexed the same way as razdel, so both arrays must keep the same length
		/// and order.
		/// </summary>
		string[] razdelI = new string[]{"i", "D", "e", "j", "b", "l", "W", "WW", "WWW", "f", "d", "o", "k", "a", "m", "g", "X",
			"c", "^]]]]", "^^]]]", "^^^]]", "^^^^]", "^^^^^", "_", "__`", "_`", "_``", "`",
			"p", "n", "q", "h", "WWWW",  "r", "s", "{", "Ї", "x", "Г", "О"};

    public GameSelect(Context cn) : base(cn, Android.Resource.Style.ThemeBlackNoTitleBar) {}
    public GameSelect(Context cn, int r) : base(cn, r){ }
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
				gm = Games.last;
				SetContentView(Resource.Layout.Boot);
				listview = FindViewById<ListView>(Resource.Id.bootList);
				counter = FindViewById<TextView> (Resource.Id.counter);
				cmd = FindViewById<LinearLayout>(Resource.Id.cmd);
				main = FindViewById<LinearLayout>(Resource.Id.mainView);

				// Replaces the static filter with the stored one on every create; it is written
				// back only when the category panel is closed with the cat button.
				filtr = mUtils.mSettings.LoadBytes("filtr");

				sz = (int)(Data.metrics.Density * 48);
				listview.Adapter = new GameSelectAdapter(Card._Activity);
				listview.ItemLongClick += Listview_ItemLongClick;
				listview.ItemClick += Listview_ItemClick;

				counter.SetTextSize(Android.Util.ComplexUnitType.Px, Data.metrics.Density * 20);
				// Shows visible rows over total games, for example 37 rows out of (int)Games.last.
				counter.Text = listview.Adapter.Count.ToString () + "/"+((int)Games.last);

				// The letter and category buttons exist only when the stored filter lacks the
				// similar-games category; abcviews and catviews use abc and cat, which are reached
				// only through these buttons.
				if(!filtr.Contains((byte)GSCat.GSCatSIMILAR)){
					abc = new cmButton (Card._Activity);
					abc.Set ((int)(Data.metrics.Density * 48));
					abc.circle = false;
					abc.Text = "R";
					abc.cHandler += new cmButton.ClickHandler (Abc_cHandler);
					cat = new cmButton (Card._Activity);
					cat.Set ((int)(Data.metrics.Density * 48));
					cat.circle = false;
					cat.Text = "S";
					cat.cHandler += new cmButton.ClickHandler (Cat_cHandler);
					cmd.AddView (abc);
					cmd.AddView (cat);
				}
				// Jumps once to the row the adapter reports, and only when xpos gives a
				// non-negative position.
				if ((listview.Adapter as GameSelectAdapter).firstresult) {
					(listview.Adapter as GameSelectAdapter).firstresult = false;
					int k = (listview.Adapter as GameSelectAdapter).xpos ();
					if (k >= 0) {
						listview.SetSelection (k);
					}
				}
    }
		/// <summary>
		/// While the letter panel is open, hides the list and the category button and relabels abc
		/// so the same button closes the panel.
		/// </summary>
		void abcviews(bool t){
			if (t) {
				listview.Visibility = ViewStates.Gone;
				cat.Visibility = ViewStates.Gone;
				abc.Text = "U";

			} else {
				listview.Visibility = ViewStates.Visible;
				cat.Visibility = ViewStates.Visible;
				abc.Text = "R";
			}
		}
		/// <summary>
		/// Mirror of abcviews for the category panel, hiding the letter button instead.
		/// </summary>
		void catviews(bool t){
			if (t) {
				listview.Visibility = ViewStates.Gone;
				abc.Visibility = ViewStates.Gone;
				cat.Text = "<";
			} else {
				listview.Visibility = ViewStates.Visible;
				abc.Visibility = ViewStates.Visible;
				cat.Text = "S";
			}
		}

		/// <summary>
		/// Toggles the category panel; closing it persists filtr, opening it builds the button grid
		/// on first use only and reuses it afterwards.
		/// </summary>
		void Cat_cHandler (object sender)
		{
			if (catscroll != null && catscroll.Parent == main) {
				main.RemoveView (catscroll);
				catviews (false);
				mUtils.mSettings.SaveBytes ("filtr", filtr);
			} 
			else {
				if (catscroll == null) {
					catscroll = new ScrollView (Card._Activity);
					if (catlayout == null) catlayout = new RowLayout (Card._Activity);
					catlayout.horizontalSpacing = (int)(Data.metrics.Density * 12);
					catscroll.AddView (catlayout);
					for (int i = 0; i < gscorder.Count (); i++)
					{
						// The similar-games category never gets a button.
						if (gscorder [i] != GSCat.GSCatSIMILAR) {
							LinearLayout lw = new LinearLayout (Card._Activity);
							lw.Orientation = Orientation.Vertical;
							TextView tv = new TextView (Card._Activity);
							tv.Text = razdel[(int)gscorder[i]]; tv.TextAlignment = TextAlignment.Center; tv.Gravity = GravityFlags.CenterHorizontal;tv.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
							cmButton c;

							// ChkType gives 0 for an unselected category, so selected ones,
							// whether 1 or 2, are drawn blue.
							int shl = ChkType (gscorder [i]);
							c = new cmButton(Card._Activity);
							c.circle = false;
							c.Set(sz);
							c.color = (shl == 0) ? Color.White : Color.Blue;
							c.cHandler += new cmButton.ClickHandler(BCat_cHandler);
							// iTag points into gscorder for BCat_cHandler, iTag2 keeps the
							// category value for markcat, and sTag records the selection state
							// only at build time.
							c.Text = razdelI[(int)gscorder[i]]; c.iTag = i;c.sTag = shl.ToString (); 
							c.iTag2 = (int)gscorder [i];
							// Centres the button in a column one and a half buttons wide: with sz
							// 96 the column is 144 and the offset is 72 - 48 = 24.
							c.SetX (sz * 1.5f / 2 - sz / 2);
							lw.AddView(c);
							lw.AddView(tv);
							catlayout.AddView (lw);
							tv.SetWidth ((int)(sz * 1.5));
							mUtils.ViewGroupExtensions.SetWH (lw, (int)(sz * 1.5), sz * 2);
						}
					}
				}
				main.AddView (catscroll);
				markcat ();
				catviews (true);
			}
		}

		/// <summary>
		/// Recolours every category button from the current filtr; relies on each child being a
		/// LinearLayout whose first child is the cmButton, as built in Cat_cHandler.
		/// </summary>
		void markcat(){   
			for (int i = 0; i < catlayout.ChildCount; i++) {
				var lw = catlayout.GetChildAt (i) as LinearLayout;
				var c = lw.GetChildAt (0) as cmButton;
				int shl = ChkType ((GSCat)(c.iTag2));
				c.color = (shl == 0) ? Color.White : Color.Blue;
			}
		}

		void BCat_cHandler (object sender)
		{
			cmButton b = sender as cmButton;
			if (b != null) {
				// Each of the three groups is mutually exclusive: selecting one member removes the
				// other members of the same group, so at most one per group stays in filtr.
				byte [] first = new byte[] { 6, 7, 8, 32, 31 };
				byte [] drugoe = new byte[] { 23, 24, 25, 26, 27 };
				byte [] e = new byte[] { 18, 19, 20, 21, 22 };
				int i = b.iTag;
				byte f =(byte) (int)gscorder [i];
				// Tapping the category whose value is 0 clears every other selection.
				if ((int)gscorder [i] == 0) { filtr = new byte[]{0}; }
				else {
					List<byte> l = filtr.ToList ();
					// Any real selection drops the default 0 entry; tapping an already selected
					// category removes it, otherwise it is added.
					if (l.Contains ((byte)0)) { l.Remove ((byte)0); }
					if (l.Contains (f)) { l.Remove (f); }
					else {l.Add (f);
            
						// With filtr {0}, tapping 7 gives {7}; tapping 8 then removes 7 and gives
						// {8}; tapping 8 again empties the list.
						if (first.Contains(f))
						{
							for (int j = 0; j < first.Length; j++)
							{
								if ((first[j] != f) && l.Contains(first[j]))
									l.Remove(first[j]);
							}
						}
						if (drugoe.Contains(f))
						{
							for (int j = 0; j < drugoe.Length; j++)
							{
								if ((drugoe[j] != f) && l.Contains(drugoe[j]))
									l.Remove(drugoe[j]);
							}
						}
						if (e.Contains(f))
						{
							for (int j = 0; j < e.Length; j++)
							{
								if ((e[j] != f) && l.Contains(e[j]))
									l.Remove(e[j]);
							}
						}
						}

            // An emptied selection falls back to {0}.
            if (l.Count == 0) {
							l.Add ((byte)0);
						}
						filtr = new byte[l.Count];
						for (int j = 0; j < filtr.Length; j++)filtr [j] = l [j];
					}

				// Rebuilds the rows with no letter restriction and the new filter, so a letter
				// chosen earlier is dropped.
				bool firstresult = (listview.Adapter as GameSelectAdapter).make ("", filtr);
				(listview.Adapter as GameSelectAdapter).NotifyDataSetChanged ();
				if (firstresult) {
					int k = (listview.Adapter as GameSelectAdapter).xpos ();
					if (k >= 0) {
						listview.SetSelection (k);
					}
				}
				counter.Text = listview.Adapter.Count.ToString () + "/"+((int)Games.last);

				markcat ();
			}
		}
		static bool ChkVis(GSCat t){
			if(new byte[]{0,5,31,22,27}.Contains((byte)t)) return true; return false;
		}
		/// <summary>
		/// Returns 0 when t is not in filtr, 2 when it is selected and belongs to one of the
		/// exclusive groups used by BCat_cHandler, otherwise 1.
		/// </summary>
		static int ChkType(GSCat t){
			byte [] first = new byte[] { 6, 7, 8, 32, 31, 23, 24, 25, 26, 27, 18, 19, 20, 21, 22 };
			if (filtr.Contains((byte)(int)t))
			{
				if(first.Contains((byte)(int)t)) return 2;
				return 1;}
			else return 0;
		}

		void Abc_cHandler (object sender)
		{
			// The shared button background is loaded once and reused by every letter button.
			if (rbk == null) {
				rbk = mUtils.mExtensions.GetDrawable (Card._Activity, Resource.Drawable.choisebg, null);
			}
			if (abclayout != null && abclayout.Parent == main) {
				main.RemoveView (abclayout);
				abcviews (false);
			} else {
				// The panel object is kept but its buttons are rebuilt on every opening from the
				// adapter's current _cat list.
				if (abclayout == null) {
					abclayout = new RowLayout (Card._Activity);
				}
				abclayout.horizontalSpacing = (int)(Data.metrics.Density * 12);
				abclayout.RemoveAllViews ();
				for (int i = 0; i < GameSelectAdapter._cat.Count; i++) {
							cmButton b;
							b = new cmButton (Card._Activity);
							b.circle = false;
							b.userBackground = rbk;
							b.color = Color.Black;
							b.Set ((int)(Data.metrics.Density * 48));
							b.typeface = Typeface.Default;
							b.cHandler += new cmButton.ClickHandler (B_cHandler);
							b.Text = GameSelectAdapter._cat [i];
							abclayout.AddView (b);

					}
					// An extra button labelled first-last, for example A-Z, follows the letters;
					// its text is longer than one character, which B_cHandler treats as no letter.
					if(GameSelectAdapter._cat.Count>0) {
						cmButton b = new cmButton (Card._Activity);
						b.cHandler += new cmButton.ClickHandler (B_cHandler);
						b.circle = false;
						b.userBackground = rbk;
						b.color = Color.Black;
						b.Set ((int)(Data.metrics.Density * 48));
						b.typeface = Typeface.Default;
						b.Text = GameSelectAdapter._cat [0] + "-" + GameSelectAdapter._cat [GameSelectAdapter._cat.Count - 1];
						abclayout.AddView (b);
					}
				abcviews (true);
					main.AddView (abclayout);

			}
		}
		void B_cHandler(object sender){   // letters
			if (abclayout != null && abclayout.Parent == main) {
				main.RemoveView (abclayout);
			}
			abcviews (false);
			cmButton b = sender as cmButton;
			// Single-character labels filter by that letter; any longer label passes an empty
			// string and shows every letter.
			bool firstresult = (listview.Adapter as GameSelectAdapter).make (b.Text.Length > 1?"":b.Text, filtr);
			(listview.Adapter as GameSelectAdapter).NotifyDataSetChanged ();
			listview.Visibility = ViewStates.Visible;
			if (firstresult) {
				int k = (listview.Adapter as GameSelectAdapter).xpos ();
				if (k >= 0) {
					listview.SetSelection (k);
				}
			}
			counter.Text = listview.Adapter.Count.ToString () + "/"+((int)Games.last);
		}

		void Listview_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
		}
		void Listview_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The first tap on a game only highlights it; a second tap on the same game stores it
			// in gm and closes the dialog.
			var g = (listview.Adapter as GameSelectAdapter) [e.Position];
			if (g != null) {
				if (current != g.ID) {
					current = g.ID;
					(listview.Adapter as GameSelectAdapter).NotifyDataSetChanged ();
					}
				else
				{
					gm = g.ID; Dismiss ();
				}
			}
		}

				public override void Show ()
				{
					base.Show ();
				}

				public override void Dismiss ()
				{
					base.Dismiss ();
				}
			} // of class

}
