/*
 * Builds a full-screen settings dialog and renders the preview images that its option rows
 * display. OnCreate first draws previews for backgrounds, card backs, gradients, card faces and
 * dominoes into drawable lists. It then hands those lists to SettingsItem rows split into groups
 * 1, 2 and 3, and shows the group picked by three tab buttons. Callbacks on the scoring and rule
 * rows set the static neednewgame flag and keep "fromfund" disabled for score choices above index
 * 1. Dismiss disposes every preview drawable, so the lists hold images only between OnCreate and
 * Dismiss.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content.Res;
using Android.Views.InputMethods;
using Android.Text.Method;
using Android.Graphics;

namespace fenmevan
{
	public class GameSettings : Dialog
	{		
		/// <summary>
		/// cmd receives the tab buttons, and content hosts content2, the wrapping row layout the
		/// settings rows are drawn into.
		/// </summary>
		LinearLayout cmd = null;
		LinearLayout main = null;
		LinearLayout content = null;
		RowLayout content2 = null;
		
		/// <summary>
		/// Preview lists are filled by makebitmaps, passed as-is to the picker rows, and emptied by
		/// clearbitmaps.
		/// </summary>
		List<BitmapDrawable> cardback = null;
		
		List<BitmapDrawable> back = null;
		List<BitmapDrawable> domino = null;
		
		List<BitmapDrawable> cardt = null;
		List<BitmapDrawable> cardtype = null;
				
		SettingsItems si = null;
		
		/// <summary>
		/// Being static, the flag outlives the dialog instance, and it stays true once any callback
		/// sets it.
		/// </summary>
		public static bool neednewgame = false;
				
		/// <summary>
		/// Both constructors reset the flag, so each dialog starts with no pending new game.
		/// </summary>
		public GameSettings(Android.Content.Context cn) : base(cn, Android.Resource.Style.ThemeBlackNoTitleBar)
		{
			neednewgame = false;
		}
		
		public GameSettings(Android.Content.Context cn, int r) :base(cn, r)
		{
			neednewgame = false;
		}
		
		/// <summary>
		/// Every rendered preview uses the same width cw, so the pickers line up; with density 2,
		/// cw is 200 px.
		/// </summary>
		void makebitmaps()
		{
			int i;
						
			uint cw = (uint)(100f * Data.metrics.Density);
			uint ch = (uint)Card.shfromw((int)cw);
			
			cardback = new List<BitmapDrawable>(20);
			
			back = new List<BitmapDrawable>(20);
			domino = new List<BitmapDrawable>(4);
			cardt = new List<BitmapDrawable>(4);
			cardtype = new List<BitmapDrawable>(4);
						
			String[] domnames = {"dom/dom1.png", "dom/dom2.png", "dom/dom3.png",  "dom/dom4.png"};
			
			for(i=0; i<MainActivity.cbaks.Length; i++)
			{
				BitmapFactory.Options op = new BitmapFactory.Options();
				op.InPurgeable = true;
				op.InDither = true;
				op.InPreferredConfig = Bitmap.Config.Rgb565;
				// A sample size of 2 decodes at half width and half height (a quarter of the
				// pixels), and Rgb565 stores 2 bytes per pixel.
				op.InSampleSize = 2;
				
				Bitmap bt = mUtils.mBitmap.GetBitmapFromAssets(MainActivity.cbaks[i], Card._Activity, op);
				back.Add(new BitmapDrawable(this.Context.Resources, bt));
				bt.Dispose();
			}
						
			for(i=0; i<Card.cbaks.Length; i++)
			{				
				BitmapFactory.Options op = new BitmapFactory.Options();
				op.InPurgeable = true;
				op.InDither = true;
				op.InPreferredConfig = Bitmap.Config.Rgb565;
				op.InSampleSize = 2;
				
				Bitmap bt = mUtils.mBitmap.GetBitmapFromAssets(Card.cbaks[i], Card._Activity, op);				
				
				cardback.Add(new BitmapDrawable(this.Context.Resources, bt));
				bt.Dispose();
			}
			
			// The loop count comes from the four domnames entries; each index is cast to a
			// DominoType and shows a 3-5 tile.
			for(i=0; i<domnames.Length; i++)
			{
				Domino dom = new Domino((DominoType)i);
				
				dom.set(3, 5);
				dom.Set(cw, -1,-1,-1);
				
				Bitmap bt = dom.GetBitmap(false);
				
				domino.Add(new BitmapDrawable(this.Context.Resources, bt));
				bt.Dispose();
			}
			
			// One random suit (0-3) and rank (1-13) is shared by every gradient preview, so only
			// btoverride varies between them.
			Random ran = new Random(DateTime.Now.Millisecond);
			int suit4 = ran.Next(0, 4);
			int rank = ran.Next(1,14);
			
			for(i=0; i<Card.bts.Length; i++)
			{				
				Card c = new Card(suit4, rank);
				c.typeoverride = CardType.standard;
				c.btoverride = i;
				c.Set(cw, -1,-1,-1);
				
				Bitmap bt = c.GetBitmap(false);
				
				cardt.Add(new BitmapDrawable(this.Context.Resources, bt));
				bt.Dispose();				
			}
			
			// Face-style previews draw a rank from 11 to 13, so each style is shown on the same
			// random card.
			suit4 = ran.Next(0, 4);
			rank = ran.Next(11, 14);
			
			for(i=0; i<CardTypes.suits4.Length; i++)
			{
				Card c = new Card(CardTypes.suits4[i]);
				c.set(suit4, rank);
				c.Set(cw, -1,-1,-1);
				
				Bitmap bt = c.GetBitmap(false);
				
				cardtype.Add(new BitmapDrawable(this.Context.Resources, bt));
				bt.Dispose();				
			}
			
			// An extra info card with the RNDCARDTYPE text is appended, so cardtype ends with
			// suits4.Length + 1 entries.
			Card ct = new Card(CardType.info);
			ct.InfoText = mUtils.Res.ByName("RNDCARDTYPE");
			ct.set(0, 0);
			ct.Set(cw, -1,-1,-1);
			
			Bitmap ibt = ct.GetBitmap(false);
			cardtype.Add(new BitmapDrawable(this.Context.Resources, ibt));
			
			ibt.Dispose();
		}
		
		/// <summary>
		/// Each drawable is disposed and its slot nulled before the list is cleared; the rows still
		/// hold these same list objects, which are then empty.
		/// </summary>
		void clearbitmaps()
		{
			int i;
			
			for(i=0; i<cardback.Count; i++)
			{
				cardback[i].Dispose();
				cardback[i] = null;
			}
			
			cardback.Clear();
			
			for(i=0; i<back.Count; i++)
			{
				back[i].Dispose();
				back[i] = null;
			}
			
			back.Clear();
			
			for(i=0; i<domino.Count; i++)
			{
				domino[i].Dispose();
				domino[i] = null;
			}
			
			domino.Clear();
			
			for(i=0; i<cardt.Count; i++)
			{
				cardt[i].Dispose();
				cardt[i] = null;
				
			}			
			
			cardt.Clear();
			
			for(i=0; i<cardtype.Count; i++)
			{
				cardtype[i].Dispose();
				cardtype[i] = null;
			}
			
			cardtype.Clear();
		}
				
		/// <summary>
		/// Drawables are released before the base dismiss runs.
		/// </summary>
		public override void Dismiss()
		{
			clearbitmaps();
			
			base.Dismiss();
		}
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
			//main dialog layout
			SetContentView(Resource.Layout.DefaultSettingsScreen);
			// This must run before the rows below are built, because they receive the filled
			// lists.
			makebitmaps();
			
			cmd = FindViewById<LinearLayout>(Resource.Id.cmd);
			main = FindViewById<LinearLayout>(Resource.Id.llMain);
			content = FindViewById<LinearLayout>(Resource.Id.content);
			
			content2 = new RowLayout(Card._Activity);
			content.AddView(content2);
			content2.CenterHorizontal = false;
			content2.AllowBr = true;
			content2.horizontalSpacing = 16;
			content2.verticalSpacing = 16;
						
			// The first tab starts blue to match si.go(content2, 1), which opens on group 1; each
			// iTag is the group number that cm_cHandler passes to Group.
			cmButton child = new cmButton(Card._Activity);
			child.Set((int)(48 * Data.metrics.Density));
			child.circle = false;
			child.color = Color.Blue;
			child.Text = "Љ";
			child.iTag = 1;
			child.cHandler += new cmButton.ClickHandler(cm_cHandler);
			cmd.AddView(child);
			
			child = new cmButton(Card._Activity);
			child.Set((int)(48 * Data.metrics.Density));
			child.circle = false;
			child.color = Color.White;
			child.Text = "А";
			child.iTag = 2;
			child.cHandler += new cmButton.ClickHandler(cm_cHandler);
			cmd.AddView(child);
			
			child = new cmButton(Card._Activity);
			child.Set((int)(48 * Data.metrics.Density));
			child.circle = false;
			child.color = Color.White;
			child.Text = "w";
			child.iTag = 3;
			child.cHandler += new cmButton.ClickHandler(cm_cHandler);
			cmd.AddView(child);

			// The cell sizes passed to the pickers are cw by ch2 for cards (height from
			// Card.shfromw) and cw by cw2 for dominoes (from the domino's phw).
			uint cw = (uint)(100 * Data.metrics.Density);
			
			uint ch2 = (uint)Card.shfromw((int)cw);
		
			Domino dom = new Domino(DominoType.black);
			uint cw2 = (uint)dom.phw((int)cw);
			
			si = new SettingsItems();
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("BASETOP"), "BaseTop").SetGroup(1));
			si.Add(new SettingsItem(SettingsItem.ItemType.C8, mUtils.Res.ByName("AUTOFINISH"), "af", new List<int>(){0,1,1}, null).SetGroup(1));
			si.Add(new SettingsItem(SettingsItem.ItemType.C8, mUtils.Res.ByName("SANIMATION"), "sanimation", new List<int>(){0,1,1}, null).SetGroup(1));
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("ALWAYSLONGMOVE"), "alwayslongmove").SetGroup(1));
			si.Add(new SettingsItem().SetGroup(1));
			
			si.Add(new SettingsItem(back, mUtils.Res.ByName("BACKGROUND"), "BACKGROUND").SetGroup(3));
			si.Add(new SettingsItem(cardtype, mUtils.Res.ByName("SettingsCardFace.Header"), "cardntype", null, new List<uint>(){cw, ch2}).SetGroup(3));
			si.Add(new SettingsItem(cardback, mUtils.Res.ByName("CARDBACK"), "CBACK", null, new List<uint>(){cw, ch2}).SetGroup(3));
			si.Add(new SettingsItem(cardt, mUtils.Res.ByName("GRADIENT"), "TBACK", null, new List<uint>(){cw, ch2}).SetGroup(3));
			si.Add(new SettingsItem(domino, mUtils.Res.ByName("DOMINO"), "domino", null, new List<uint>(){cw, cw2}).SetGroup(3));
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("MAHJONGTX"), "mahgr", new List<int>() {2}, new List<string>(mUtils.Res.ByName("MAHJONGTXT").Split(','))).SetGroup(3));
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("RANK"), "Rank", new List<int>() {0}, new List<string>(Card.ranksloc)).SetGroup(3));
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("DIFCLR"), "difclr", new List<int>() {Card.DifferentColors}, new List<string>(mUtils.Res.ByName("CLRSU").Split(','))).SetGroup(3));
			
			si.Add(new SettingsItem(mUtils.Res.ByName("WARNREST")).SetGroup(2));
			si.Add(new SettingsItem().SetGroup(2));
			// The selection starts from Data.score, and gr2combo1 runs when it changes.
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("SCORE"), "score", new List<int>(){Data.score}, new List<string>() { mUtils.Res.ByName("NONE"), mUtils.Res.ByName("STANDARD"), mUtils.Res.ByName("VEGAS"), mUtils.Res.ByName("VEGASC") }).SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2combo1)));
			si.Add(new SettingsItem().SetGroup(2));
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("TIMER"), "timer").SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2cb)));
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("FF"), "fromfund").SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2cb)));
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("FREECELLRESTRICT"), "fcr").SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2cb)));
			si.Add(new SettingsItem(SettingsItem.ItemType.Bool, mUtils.Res.ByName("VEGASLIMIT"), "vegaslimit").SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2cb)));
	
			si.Add(new SettingsItem().SetGroup(2));
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("RMODECAPTION"), "rmmode", new List<int>(){1}, new List<string>() { mUtils.Res.ByName("SIMPLE"), mUtils.Res.ByName("NORMAL"), mUtils.Res.ByName("HARD") }).SetGroup(2).SetAction(new SettingsItem.ItemAction(gr2combo2)));
			si.Add(new SettingsItem(SettingsItem.ItemType.C1, mUtils.Res.ByName("MAHLEVEL"), "MahDLevel", new List<int>(){1}, new List<string>() { mUtils.Res.ByName("NORMAL"), mUtils.Res.ByName("NORMAL"), mUtils.Res.ByName("HARD") }).SetGroup(2));
			
			// At open this applies the same rule as gr2combo1: a score choice above 1 leaves
			// "fromfund" disabled.
			si.EnableButton("fromfund", (Data.score > 1) ? false : true);
			si.go(content2, 1);
		}
		
		/// <summary>
		/// This marks a new game on any toggle without comparing against the old value, and it
		/// always returns true.
		/// </summary>
		public bool gr2cb(SettingsItem it)
		{
			neednewgame = true;
			
			return true;
		}
		
		/// <summary>
		/// For example, picking score index 2 or 3 unchecks and disables "fromfund", while index 0
		/// or 1 only re-enables it and leaves its check state unchanged.
		/// </summary>
		public bool gr2combo1(SettingsItem it)
		{	
			if(it.dataInt[0] > 1)
			{
				it.par.SetButton("fromfund", false);
				it.par.EnableButton("fromfund", false);
			}
			else
			{
				it.par.EnableButton("fromfund", true);
			}
			
			// The stored value is loaded with the current selection passed as the fallback; a new
			// game is flagged only when the two differ.
			int sc = mUtils.mSettings.LoadInt(it.key, it.dataInt[0]);
			
			if(it.dataInt[0] != sc)
			{
				neednewgame = true;
			}
			
			return true;
		}
		
		/// <summary>
		/// This applies the same stored-versus-current comparison as gr2combo1 without the
		/// "fromfund" handling; only the "rmmode" row uses it.
		/// </summary>
		public bool gr2combo2(SettingsItem it)
		{
			int sc = mUtils.mSettings.LoadInt(it.key, it.dataInt[0]);
			
			if(it.dataInt[0] != sc)
			{
				neednewgame = true;
			}
			
			return true;			
		}
		
		/// <summary>
		/// All tab buttons are repainted white, then only the clicked one is painted blue, and the
		/// group matching its iTag is shown.
		/// </summary>
		void cm_cHandler(object sender)
		{
			cmButton c = sender as cmButton;
			
			for(int i=0; i<cmd.ChildCount; i++)
			{
				if(cmd.GetChildAt(i) is cmButton)
				{
					(cmd.GetChildAt(i) as cmButton).color = Color.White;
				}
			}
			
			c.color = Color.Blue;
			
			si.Group(c.iTag);
		}
	}
}
