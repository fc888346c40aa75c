using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Provider;
using Android.Net;
using Android.Util;
using mUtils;


namespace fenmevan
{
	public partial class DLPBoard : CGameEngine
	{ 
		private DeckMT[] deck;
		private DeckUniversal[] target;
		private DeckUniversal coloda;
		public LinearLayout panel;
		
		public RowLayout main, main2;

		private Cards list;		
		private bool allow = false;
		
		private System.Collections.Generic.List<int> numdecks;
		private System.Collections.Generic.List<Card> m_cards;
		private System.Collections.Generic.List<Card> m_target;
		private System.Collections.Generic.List<View> tomovebase;
		
		private Card T_sr;
		private DeckUniversal T_sd2; 
		private DeckUniversal T_td;
		
		private int dy;
		private int panelWidth, panelHeight;
			
		public DLPBoard(RelativeLayout cnv) : base(cnv)
		{
			panel = new LinearLayout(Card._Activity);
			main = new RowLayout(Card._Activity);
			main2 = new RowLayout(Card._Activity);
			list = new Cards();
			
			Card.DisableMode = 1;
		
			canva.AddView(panel);
			panel.Orientation = Android.Widget.Orientation.Vertical;

			Stat.Load();
		}
	}
}
