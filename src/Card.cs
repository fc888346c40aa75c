/*
 * Represents one playing card as an Android View that draws itself mostly from glyph strings in a
 * custom font, plus shared background and back-image drawables. Shared static tables (glyph
 * strings, colour palettes, drawables, typeface) are filled lazily by setlists, which every Init
 * calls, so the static _Activity must be assigned before any card is built. A card's state is
 * suit, range and a few flags. set, the property setters and Load change that state and call
 * Invalidate. OnDraw then runs VisFromType and settexts to work out which text fields show and
 * what they hold, and paints them with CardPainter according to the effective CardType. Set feeds
 * size and position into SetParams for text-size fractions and layout params, while touches pass
 * through a GestureDetector and the click and drag handlers and are either reported through
 * stateupdated or routed to Data.board and the linked Cards object for drag and drop.
 */
using System;

namespace fenmevan
{
	using System.Linq;
	using System.Text;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Text;
	using Android.Util;
	using Android.Views;
	using Android.Views.Animations;
	using Android.Widget;

	public class Card : View
	{

		#region Vars, consts and props
		public int zpos;

		/// <summary>
		/// Shared host activity: every constructor passes it to the base View, and Init reads its
		/// Resources and Assets, so it must be set before the first card is created.
		/// </summary>
		public static Activity _Activity;

		public static Handler _Handler;

		/// <summary>
		/// Static id counter; Init pre-increments it, so the first card gets 19100002 and each
		/// later card the next integer, which the drop code compares against the clip text.
		/// </summary>
		private static int xId = 19100001;

		/// <summary>
		/// Stored size and top-left position in pixels; Set and the x* properties change them, and
		/// SetParams turns them into layout params and text-size fractions.
		/// </summary>
		private int _Width, _Height, _X, _Y;

		/// <summary>
		/// When false, touch, swipe, click and long-click handling all do nothing.
		/// </summary>
		public bool active = true;

		/// <summary>
		/// Cards object linked to this card: scroll drags check its IsSimpleMoveEnabled,
		/// drop-target checks use it, and a drop calls StartDropEvent on the dragged card's one.
		/// </summary>
		public Cards pd;

		public int Bonus;

		public int posY;

		public int row;

		public int col;

		public static int BigMode = 0;

		protected int suit;

		protected int range;

		/// <summary>
		/// Alternative rank used for layout only when range equals EmptyRange and this is
		/// non-negative; -1 turns it off.
		/// </summary>
		protected int range2 = -1;

		/// <summary>
		/// Non-zero means selected; OnDraw then draws the sel background, and ToString writes the
		/// value as the third field.
		/// </summary>
		protected int selected;

		protected bool _back;

		/// <summary>
		/// Placeholder flag: VisFromType lowers alpha to 0.5 and mostly keeps only the rank fields;
		/// every call to set clears it.
		/// </summary>
		protected bool emptysuit;

		/// <summary>
		/// Text fields filled by settexts before each draw: rank corner texts, the central image
		/// text and suit corner texts.
		/// </summary>
		protected string trange;

		protected string trange2;

		protected string tim;

		protected string tsuit;

		protected string tsuit2;

		protected string infoText = "";

		/// <summary>
		/// Per-field visibility flags that VisFromType recomputes on every draw and that OnDraw
		/// checks before painting each text.
		/// </summary>
		protected bool trangeVisibility;

		protected bool trange2Visibility;

		protected bool timVisibility;

		protected bool tsuitVisibility;

		protected bool tsuit2Visibility;

		/// <summary>
		/// Only cards with this flag react to drags of other cards, with highlighting and drops.
		/// </summary>
		public bool IsDropZone;

		/// <summary>
		/// When false, every click is reported as Tap, with no double-tap timing.
		/// </summary>
		public bool IsDTapAllowed = true;

		/// <summary>
		/// Hover highlight while a dragged card is over this drop zone; OnDraw then draws the mrk
		/// background instead of any other.
		/// </summary>
		private bool mrk1;

		/// <summary>
		/// With both defaults at 0, a range of 0 reaches the HiddenRange branch of VisFromType
		/// first, so an empty card is drawn with every text hidden at ESOpa alpha.
		/// </summary>
		public static int EmptyRange = 0;

		public static int HiddenRange = 0;

		// Цвета. начало
		private static Drawable std = null;

		/// <summary>
		/// Static drawables shared by all cards and loaded once by setlists (bak by setback): sel
		/// marks selection, bak is the back image, mrk the drag hover highlight.
		/// </summary>
		private static Drawable sel = null;

		private static Drawable bak = null;

		private static Drawable mrk = null;

		/// <summary>
		/// These and the sw drawables are the face backgrounds that bts indexes through GetBType.
		/// </summary>
		private static Drawable stdold = null;

		private static Drawable solid = null;

		private static Drawable sw2 = null;

		private static Drawable sw3 = null;

		private static Drawable sw4 = null;

		private static Drawable sw5 = null;

		private static Drawable sw6 = null;

		/// <summary>
		/// Rank numbers used throughout; Joker is 15, the largest value the 4-bit rank field of
		/// Save and Load can hold.
		/// </summary>
		public static int RangeA = 1;

		public static int RangeJ = 11;

		public static int RangeQ = 12;

		public static int RangeK = 13;

		public static int Range10 = 10;

		public static int Joker = 15;

		/// <summary>
		/// Base colours referenced by the palettes below; static field initializers run in textual
		/// order, so these must stay above the arrays that use them.
		/// </summary>
		private static Android.Graphics.Color ColorsRed = mUtils.mColor.FromArgb(255, 224, 5, 1);
		private static Android.Graphics.Color ColorsRed2 = mUtils.mColor.FromArgb(255, 244, 101, 35);
		private static Android.Graphics.Color ColorsBlack2 = mUtils.mColor.FromArgb(255, 46, 48, 148);

		/// <summary>
		/// Suit colours for ganjifa cards, indexed by suit; setlists derives ganjifaclrf from it
		/// for the second suit field.
		/// </summary>
		public static Android.Graphics.Color[] ganjifaclr = new Android.Graphics.Color[] {
			ColorsRed,
			Android.Graphics.Color.Blue,
			Android.Graphics.Color.Yellow,
			Android.Graphics.Color.DarkGreen,
			Android.Graphics.Color.Orange,
			Android.Graphics.Color.White,
			Android.Graphics.Color.Brown,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Olive
		};

		public static Android.Graphics.Color[] ganjifaclrf = null;

		public static bool SAnimation = true;

		/// <summary>
		/// Suit colour palettes of eight entries each, indexed by suit; in stdclr suits 0, 1, 4 and
		/// 5 are red and 2, 3, 6 and 7 black.
		/// </summary>
		public static Android.Graphics.Color[] stdclr = new Android.Graphics.Color[] {
			ColorsRed,
			ColorsRed,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black,
			ColorsRed,
			ColorsRed,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black
		};

		public static Android.Graphics.Color[] oldclr = new Android.Graphics.Color[] {
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black
		};

		public static Android.Graphics.Color[] stdclr2 = new Android.Graphics.Color[] {
			ColorsRed2,
			ColorsRed2,
			ColorsBlack2,
			ColorsBlack2,
			ColorsRed2,
			ColorsRed2,
			ColorsBlack2,
			ColorsBlack2
		};

		public static Android.Graphics.Color[] difclr = new Android.Graphics.Color[] {
			mUtils.mColor.FromArgb(255, 255, 80, 67),
			mUtils.mColor.FromArgb(255, 255,  51,   37),
			mUtils.mColor.FromArgb(255, 29, 178,   91),
			mUtils.mColor.FromArgb(255,  15,  84, 178),

			Android.Graphics.Color.Red,
			Android.Graphics.Color.LightCoral,
			Android.Graphics.Color.Aquamarine,
			Android.Graphics.Color.DarkGray
		};

		public static Android.Graphics.Color[] difclr2 = new Android.Graphics.Color[] {
			mUtils.mColor.FromArgb(255, 255, 165,   0),
			mUtils.mColor.FromArgb(255, 225,  0, 76),
			mUtils.mColor.FromArgb(255, 112, 229,  0),
			mUtils.mColor.FromArgb(255,  16,  71,169),

			Android.Graphics.Color.Red,
			Android.Graphics.Color.MediumVioletRed,
			Android.Graphics.Color.MediumSlateBlue,
			Android.Graphics.Color.Olive
		};

		public static Android.Graphics.Color[] difclr3 = new Android.Graphics.Color[] {
			mUtils.mColor.FromArgb(255, 255, 83, 0),
			mUtils.mColor.FromArgb(255, 166, 54, 0),
			mUtils.mColor.FromArgb(255, 12, 90, 166),
			mUtils.mColor.FromArgb(255, 88, 224, 0),

			Android.Graphics.Color.Red,
			Android.Graphics.Color.Violet,
			Android.Graphics.Color.Aqua,
			Android.Graphics.Color.Brown
		};

		public static Android.Graphics.Color[] declr = new Android.Graphics.Color[] {
			mUtils.mColor.FromArgb(255, 204, 153, 0),
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Green,

			mUtils.mColor.FromArgb(255, 204, 153, 0),
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Green
		};

		/// <summary>
		/// Palette table read in getcolor's default branch as clrss[DifferentColors][suit], so
		/// DifferentColors must stay within 0 to 6 and suit below 8.
		/// </summary>
		public static Android.Graphics.Color[][] clrss = new Android.Graphics.Color[][] {
			stdclr, oldclr, stdclr2, difclr, difclr2, difclr3, declr
		};

		public static int DifferentColors = 0;
		// Цвета. конец

		// Конструкторы

		public Card(byte b) : base(_Activity)
		{
			// Unpacks the layout Save writes: the low four bits are the rank (0 to 15), bits 4 to
			// 6 the suit (0 to 7) and bit 7 the back flag; e.g. 172 gives rank 12, suit 2, face
			// down.
			int num = (int)(b & 15);
			int num2 = (int)((b & 112) >> 4);
			bool back = (b & 128) > 0;
			Init(num2, num);
			Back = back;
		}

		public Card(ushort b) : base(_Activity)
		{
			// Same layout as the byte form plus bit 8 for Disabled, matching Save exactly.
			int num = (int)(b & 15);
			int num2 = (int)((b & 112) >> 4);
			bool back = (b & 128) > 0;
			Init(num2, num);
			Back = back;
			Disabled = (b & 256) > 0;
		}

		public Card(CardType tp) : base(_Activity)
		{
			// Per-card type override; GetCardType prefers it over the static settings for this
			// card only.
			typeoverride = tp;
			Init(0, 0);
		}

		/// <summary>
		/// Constructor the Xamarin runtime uses when wrapping an existing Java object; it still
		/// runs Init, so _Activity must already be set.
		/// </summary>
		public Card(IntPtr a, Android.Runtime.JniHandleOwnership b) : base(a, b)
		{
			Init(0, 0);
		}
		#endregion

		#region Анимация
		/// <summary>
		/// Starts a FlipAnimation on this view, reversed when the card is face down; when it ends,
		/// opaended fires with the animation.
		/// </summary>
		public void Flip(long duration = 600)
		{
			FlipAnimation animation = new FlipAnimation(this);
			animation.Duration = duration;

			if (Back)
				animation.reverse();

			animation.AnimationEnd += FlipAnimation_AnimationEnd;

			StartAnimation(animation);
		}

		private void FlipAnimation_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
		{
			// Detaches the handler so each Flip raises opaended once for its own animation.
			e.Animation.AnimationEnd -= FlipAnimation_AnimationEnd;

			opaended?.Invoke(this, e.Animation);
		}

		public delegate void AnimationEndHandler(object sender, object anymation);

		/// <summary>
		/// Starts with an empty delegate, so raising it needs no listeners.
		/// </summary>
		public event AnimationEndHandler opaended = delegate { };

		/// <summary>
		/// Slides the view by (x1 - x, y1 - y) and, when the slide ends, gives this card the suit
		/// and range that set held when Move was called; with FillAfter false the view snaps back
		/// to its place showing the new face.
		/// </summary>
		public void Move(float x, float x1, float y, float y1, int duration, Card set)
		{
			// Captured now, so later changes to set do not affect what this card receives at the
			// end.
			int ri = set.Range;
			int si = set.Suit;
			var move_anim = new TranslateAnimation(0, x1 - x, 0, y1 - y)
			{
				Duration = duration,
				FillAfter = false
			};

			AnimationSet anim = new AnimationSet(true);
			anim.AddAnimation(move_anim);

			anim.AnimationEnd += (sender, e) => {
				this.set(si, ri);
			};
			StartAnimation(anim);
		}

		public enum Direction
		{
			Left,
			Right,
			Down,
			Up,
			None
		}

		public enum CardFields
		{
			R1,
			R2,
			S1,
			S2,
			TM
		}

		/// <summary>
		/// Slides the card one full width or height in dir from the stored _X/_Y; Direction.None
		/// matches no case and does nothing. E.g. width 90 at _X 10 going Left moves from 10 to
		/// -80.
		/// </summary>
		public void Shi(Direction dir, int duration, Card set)
		{
			switch (dir)
			{
				case Direction.Left:
					Move(_X, _X - _Width, _Y, _Y, duration, set); break;
				case Direction.Right:
					Move(_X, _Width + _X, _Y, _Y, duration, set); break;
				case Direction.Up:
					Move(_X, _X, _Y, _Y - _Height, duration, set); break;
				case Direction.Down:
					Move(_X, _X, _Y, _Height + _Y, duration, set); break;
			}
		}

		/// <summary>
		/// Animates translation toward (toX, toY), with offsets computed from the stored position
		/// rather than the view's current translation.
		/// </summary>
		public void FakeMove(float toX, float toY, long duration)
		{
			Animate()
				.TranslationX(_X).TranslationXBy(toX - _X)
				.TranslationY(_Y).TranslationYBy(toY - _Y)
				.SetDuration(duration)
				.Start();
		}
		#endregion

		#region ctors
		/// <summary>
		/// Builds a face-up card without a size; Set must be called before layout because OnMeasure
		/// reports the stored size.
		/// </summary>
		public Card(int s, int r) : base(_Activity)
		{
			Init(s, r);
		}

		/// <summary>
		/// Copies suit, rank, back flag, size and position; selection, marker and overrides are not
		/// copied.
		/// </summary>
		public Card(Card other) : base(_Activity)
		{
			Init(other.Suit, other.Range);
			Back = other.Back;
			Set(other.xWidth, other.xHeight, other.xX, other.xY);
		}

		#endregion

		#region Инициализация карты от 16 бит
		/// <summary>
		/// Fills the shared tables, resets the texts, assigns a new Id, creates the painter and
		/// gesture detector and hooks the view events; each constructor calls it once, and a second
		/// call would attach every handler again.
		/// </summary>
		public void Init(int s, int r)
		{
			setlists();

			trange = "";
			trange2 = "";
			tsuit = "";
			tsuit2 = "";
			tim = "";

			// Pre-increments the shared counter and stores the result both as the view Id and back
			// into the counter.
			Id = xId = ++xId;

			painter = new CardPainter(_Activity, _Activity.Resources.DisplayMetrics);

			set(s, r);

			var gd = new GestureListener();
			gd.owner = this;

			// The listener keeps a back reference, so swipe and drag code can reach this card's
			// fields.
			_detector = new GestureDetector(gd);

			LongClick += new EventHandler<View.LongClickEventArgs>(Card_LongClick);
			Click += new EventHandler(Card_Click);
			Drag += new EventHandler<View.DragEventArgs>(Card_Drag);
			ViewAttachedToWindow += Card_ViewAttachedToWindow;
		}
		#endregion

		#region Глобальные карт настройки

		public static string otag = "";

		/// <summary>
		/// Background index: per-card btoverride, else staticbtoverride, else baktype, where -1
		/// means not set. The result indexes bts, so it must be 0 to 7.
		/// </summary>
		public int GetBType()
		{
			if (btoverride != -1)
				return btoverride;

			return GetSBType();
		}

		public static int GetSBType()
		{
			if (staticbtoverride != -1)
				return staticbtoverride;

			return baktype;
		}

		/// <summary>
		/// When true, scrolling over a card reports swipes instead of starting a drag.
		/// </summary>
		public static bool shift = false;

		public static CardType type = CardType.standard;

		public static CardType staticoverride = CardType.none;

		/// <summary>
		/// Default index into bts; 1 selects the std drawable.
		/// </summary>
		public static int baktype = 1;

		public static int staticbtoverride = -1;

		/// <summary>
		/// Suit glyphs for ganjifa cards, one for each suit index from 0 to 7, rendered with the
		/// custom font.
		/// </summary>
		protected static string[] ganjifasuits = new string[] {
			"☡",
			"☢",
			"☣",
			"☤",
			"☥",
			"☦",
			"☧",
			"☨"
		};

		/// <summary>
		/// Pip layout templates indexed by rank 0 to 10; setlists replaces each '*' with a suit
		/// glyph to build the tims tables and leaves every other character as it is.
		/// </summary>
		protected static string[] hy2t = null;

		protected static string[] hy4t = null;

		protected static string[] hy1t = null;

		protected static string[] hy3t = null;

		/// <summary>
		/// Prebuilt pip texts indexed [suit][rank], each table pairing one suitsalt array with one
		/// template array; see setlists.
		/// </summary>
		protected static string[][] tims = null;

		protected static string[][] tims2 = null;

		protected static string[][] tims3 = null;

		protected static string[][] tims4 = null;

		protected static string[][] tims5 = null;

		protected static string[][] tims6 = null;

		protected static string[] jqkalt = null;

		protected static string[] jqkbig = null;

		protected static string[] jqkold = null;

		protected static string[] suitsalt = null;

		protected static string[] suitsalt2 = null;

		protected static string[] suitsalt3 = null;

		protected static string[] suitsalt4 = null;

		protected static string[] suitsalt5 = null;

		/// <summary>
		/// Central image characters indexed [suit][rank], one 14-character string per suit, read as
		/// textim[suit][r] for ranks 0 to 13.
		/// </summary>
		protected static string[] textim = null;

		/// <summary>
		/// Rank labels indexed by rank number, split from the CARDSRANGES resource; ModifyRanks can
		/// rewrite the A, J, Q and K entries.
		/// </summary>
		private static string[] ranges = null;
		#endregion


		#region Получение полей по умолчанию

		/// <summary>
		/// Text colour per rank for hanafuda cards (17 entries, ranks 0 to 16), read by getcolor
		/// for every field.
		/// </summary>
		private static Android.Graphics.Color[] hanafudacolos = new Android.Graphics.Color[] {
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Purple,
			Android.Graphics.Color.Blue,
			Android.Graphics.Color.DarkGreen,
			Android.Graphics.Color.Argb(255, 204, 102, 0),
			Android.Graphics.Color.Magenta,
			Android.Graphics.Color.Argb(255, 130, 146, 34),
			Android.Graphics.Color.Argb(255, 75, 0, 130),
			Android.Graphics.Color.Argb(255, 178, 34, 34),
			Android.Graphics.Color.Argb(255, 204, 51, 102),
			Android.Graphics.Color.Argb(255, 0, 0, 139),
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black,
			Android.Graphics.Color.Black
		};

		/// <summary>
		/// Effective type: the per-card override, else the static override, else the global type.
		/// </summary>
		public CardType GetCardType()
		{
			if (typeoverride != CardType.none)
				return typeoverride;

			return GetSCardType();
		}

		public static CardType GetSCardType()
		{
			if (staticoverride != CardType.none)
				return staticoverride;

			return type;
		}

		/// <summary>
		/// Bounded lookup that returns an empty string when the table is not loaded or n is out of
		/// range.
		/// </summary>
		public static string getRange(int n)
		{
			if (ranges != null && n >= 0 && n < ranges.Length)
				return ranges[n];

			return "";
		}

		public static string getSuit(int n)
		{
			if (suitsalt4 != null && n >= 0 && n < suitsalt4.Length)
				return suitsalt4[n];

			return "";
		}

		public static Android.Graphics.Typeface _typeface = null;

		private static Android.Graphics.Color[] spanishcolors = new Android.Graphics.Color[] {
			Android.Graphics.Color.Argb(255, 201, 117, 4),
			Android.Graphics.Color.Red,
			Android.Graphics.Color.Argb(255, 63, 4, 201),
			Android.Graphics.Color.Black
		};

		/// <summary>
		/// Alpha for cards whose rank equals HiddenRange.
		/// </summary>
		public static float ESOpa = 0.3f;

		/// <summary>
		/// Width from height using the type's width-to-height ratio from CardTypes.sizeK,
		/// truncated; with a ratio of 0.7, height 100 gives width 70. hfromw divides instead.
		/// </summary>
		public int wfromh(int h)
		{
			return (int)(h * CardTypes.sizeK(GetCardType()));
		}

		public int hfromw(int w)
		{
			return (int)(w / CardTypes.sizeK(GetCardType()));
		}

		/// <summary>
		/// Static forms that use the global type, for sizing before any card exists.
		/// </summary>
		public static int swfromh(int h)
		{
			return (int)(h * CardTypes.sizeK(GetSCardType()));
		}

		public static int shfromw(int w)
		{
			return (int)(w / CardTypes.sizeK(GetSCardType()));
		}

		public static bool IsSSpanish
		{
			get
			{
				return GetSCardType() == CardType.spanish || GetSCardType() == CardType.spanishs;
			}
		}
		#endregion

		/// <summary>
		/// Both setters go through set, which also clears emptysuit and requests a redraw.
		/// </summary>
		public int Suit
		{
			get { return suit; }
			set { @set(value, range); }
		}

		public int Range
		{
			get { return range; }
			set { @set(suit, value); }
		}

		/// <summary>
		/// Hides the view while disabled; Disabled and Hidden write the same Visibility, so
		/// whichever was set last wins.
		/// </summary>
		public bool Disabled
		{
			get { return _disabled; }
			set
			{
				_disabled = value;
				if (_disabled)
					Visibility = ViewStates.Invisible;
				else
					Visibility = ViewStates.Visible;

			}
		}

		public static int DisableMode
		{
			get { return _DisableMode; }
			set { _DisableMode = value; }
		}

		private static int _DisableMode = 0;

		public bool Hidden
		{
			get { return hidden; }
			set
			{
				hidden = value;
				Visibility = hidden ? ViewStates.Invisible : ViewStates.Visible;
			}
		}

		/// <summary>
		/// Null is stored as an empty string because OnDraw reads marker.Length.
		/// </summary>
		public string Marker
		{
			get { return marker; }
			set
			{
				if (value == null)
					marker = "";
				else
					marker = value;

				Invalidate();
			}
		}


		/// <summary>
		/// Orders by suit first and rank second using key (suit + 1) * 100 + range: suit 0 king =
		/// 113 and suit 1 ace = 201, so the result is negative. Non-card objects compare as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Card)
			{
				Card _card = (Card)obj;
				int Compare1 = (suit + 1) * 100 + range;
				int Compare2 = (_card.suit + 1) * 100 + _card.range;
				return Compare1 - Compare2;
			}
			return 0;
		}
		

		/// <summary>
		/// Formats the rank and then the 1-based suit, e.g. a queen of suit 0 gives "12-1".
		/// </summary>
		public string ToHFS()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}-{1}", range, suit + 1);
			return stringBuilder.ToString();
		}
		

		/// <summary>
		/// Writes suit;range;selected, the format FromString reads back, e.g. "2;10;1".
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0};{1};{2}", suit, range, selected);
			return stringBuilder.ToString();
		}
		

		/// <summary>
		/// Parses suit;range;selected and ignores extra fields; fewer than three fields or a failed
		/// conversion returns false. Suit and range are applied before the third field is parsed,
		/// so a bad third field returns false with them already changed.
		/// </summary>
		public bool FromString(string s)
		{
			var ar = s.Split(';');

			if (ar.Count() < 3)
				return false;

			try
			{
				set(Convert.ToInt32(ar[0]), Convert.ToInt32(ar[1]));
				IsSelected = Convert.ToInt32(ar[2]) == 1;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		#region Свойства

		/// <summary>
		/// Centre text for info-type cards; setting it triggers a redraw.
		/// </summary>
		public string InfoText
		{
			get { return infoText; }
			set { infoText = value; Invalidate(); }
		}

		public bool Mrk1
		{
			get { return mrk1; }
			set { mrk1 = value; Invalidate(); }
		}

		public bool EmptySuit
		{
			get { return emptysuit; }
			set { emptysuit = value; Invalidate(); }
		}

		/// <summary>
		/// View.SetZ exists only from API 21, so older devices skip the call.
		/// </summary>
		public override void SetZ(float z)
		{
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				base.SetZ(z);
			}
		}

		/// <summary>
		/// Renders the view into a bitmap of the stored size through mUtils.
		/// </summary>
		public Android.Graphics.Bitmap GetBitmap(bool bak)
		{
			return mUtils.mBitmap.getViewBitmap(this, _Width, _Height);
		}

		/// <summary>
		/// Packs rank into bits 0 to 3, suit into bits 4 to 6, back into bit 7 and disabled into
		/// bit 8; rank must be 0 to 15 and suit 0 to 7 or the fields overlap. E.g. suit 2, rank 12,
		/// face down gives 12 + 32 + 128 = 172.
		/// </summary>
		public ushort Save()
		{
			return (ushort)(Range + (Suit << 4) + (Back ? 128 : 0) + (Disabled ? 256 : 0));
		}

		/// <summary>
		/// Reverse of Save; rank and suit go through the properties, so set runs twice and
		/// emptysuit ends up cleared.
		/// </summary>
		public void Load(ushort b)
		{
			Range = (int)(b & 15);
			Suit = (int)((b & 112) >> 4);
			Back = (b & 128) > 0;
			Disabled = (b & 256) > 0;
		}

		/// <summary>
		/// True when the two types have different width-to-height ratios, so existing cards need
		/// new sizes.
		/// </summary>
		public static bool IsNeedResize(CardType one, CardType two)
		{
			return !(CardTypes.sizeK(one) == CardTypes.sizeK(two));
		}
		#endregion
		#region Методы

		/// <summary>
		/// Range compares rank * 100 plus suit, adding 5 for the trump suit Data.koz, so the trump
		/// only decides between equal ranks: rank 10 of suit 2 = 1002, rank 10 of trump suit 3 =
		/// 1008. RangeAce14 does the same with an ace counted as 14.
		/// </summary>
		public int CompareTo(Card p2, ComparisonType comparisonMethod)
		{
			int Comppare1 = 0;
			int Comppare2 = 0;

			switch (comparisonMethod)
			{
				case ComparisonType.Range:
					Comppare1 = suit + (Data.koz == suit ? 5 : 0) + range * 100;
					Comppare2 = p2.suit + (Data.koz == p2.suit ? 5 : 0) + p2.range * 100;
					break;
				case ComparisonType.RangeAce14:
					var thisrange = range == RangeA ? 14 : range; // ЭЙС Козырный - самый большой
					var pa = p2.range == RangeA ? 14 : p2.range;

					Comppare1 = suit + (Data.koz == suit ? 5 : 0) + thisrange * 100;
					Comppare2 = p2.suit + (Data.koz == p2.suit ? 5 : 0) + pa * 100;
					break;
				// Groups by suit, raising the trump suit's multiplier to 1000; a non-trump key is
				// at most 815, so the whole trump suit sorts after every other suit. E.g. trump
				// suit 0 rank 5 = 1005, suit 3 rank 13 = 413.
				case ComparisonType.Suit:
					Comppare1 = (suit + 1) * (suit == Data.koz ? 1000 : 100) + range;
					Comppare2 = (p2.Suit + 1) * (p2.Suit == Data.koz ? 1000 : 100) + p2.Range;
					break;
			}
			return Comppare1 - Comppare2;
		}

		public void From(Card from)
		{
			set(from.Suit, from.Range);
		}

		/// <summary>
		/// Exchanges suit and rank with another card; the card's own values are saved first because
		/// set overwrites them.
		/// </summary>
		public void Swap(Card to)
		{
			int r1 = Range;
			int s1 = Suit;

			set(to.Suit, to.Range);
			to.set(s1, r1);
		}

		/// <summary>
		/// New card with the same suit, rank and back flag but no size, so Set must follow before
		/// layout.
		/// </summary>
		public Card Copy()
		{
			Card card = new Card(Suit, Range);
			card.Back = Back;
			return card;
		}

		/// <summary>
		/// Any non-zero selected counts as selected; the setter calls Select or Deselect, so their
		/// alpha and redraw rules apply.
		/// </summary>
		public bool IsSelected
		{
			get { return selected != 0; }
			set { if (value) Select(); else Deselect(); }
		}

		/// <summary>
		/// Marks the card selected without Invalidate, so the change shows only on the next redraw.
		/// </summary>
		public void SelectNA()
		{
			selected = 1;
		}

		public void Select()
		{
			selected = 1;
			Invalidate();
		}

		public void Select05()
		{
			Alpha = 0.7f;
		}

		public void Select001()
		{
			Alpha = 0.0000001f;
		}

		public void Mark()
		{
			Alpha = 0.75f;
		}

		/// <summary>
		/// Undoes only Mark's exact alpha, leaving other alpha states, such as the drag dimming,
		/// untouched.
		/// </summary>
		public void UnMark()
		{
			if (Alpha == 0.75f)
				Alpha = 1f;
		}

		/// <summary>
		/// Alpha is reset only for normal cards, so the dimming VisFromType applies to empty and
		/// hidden cards stays.
		/// </summary>
		public void Deselect()
		{
			selected = 0;
			if (!emptysuit && Range != HiddenRange)
				Alpha = 1f;

			Invalidate();
		}

		/// <summary>
		/// Turns the card into a placeholder; with default settings EmptyRange equals HiddenRange,
		/// so it draws with every text hidden.
		/// </summary>
		public void MakeEmpty()
		{
			emptysuit = true;
			range = EmptyRange;

			Invalidate();
		}

		

		/// <summary>
		/// Sets suit and rank (-1 keeps the current value), then empties the card when r is
		/// EmptyRange or -1; the order matters because set clears emptysuit.
		/// </summary>
		public void setMC(int s = -1, int r = -1)
		{
			set(s, r);

			if (r == EmptyRange || r == -1)
				MakeEmpty();
		}

		/// <summary>
		/// Empties the marker and text fields; for most types settexts refills the text fields on
		/// the next draw.
		/// </summary>
		public void Clear()
		{
			marker = "";
			trange = null;
			trange2 = null;
			tim = null;
			tsuit = null;
			tsuit2 = null;
		}


		#endregion

		/// <summary>
		/// Reloads rank labels from resources. When RangesIndex selects a ranksloc entry (1 and up;
		/// 0 keeps the resource labels), its four characters go into the A, J, Q and K slots in
		/// that order, and those four labels are then mapped through sw2f. E.g. index 1 makes
		/// ranges[RangeJ] "J" and then "#".
		/// </summary>
		public static void ModifyRanks()
		{
			ranges = mUtils.Res.ByName("CARDSRANGES").Split(',');

			if (RangesIndex > 0 && RangesIndex < ranksloc.Length)
			{
				ranges[RangeA] = ranksloc[RangesIndex][0].ToString();
				ranges[RangeJ] = ranksloc[RangesIndex][1].ToString();
				ranges[RangeQ] = ranksloc[RangesIndex][2].ToString();
				ranges[RangeK] = ranksloc[RangesIndex][3].ToString();
			}

			ranges[RangeA] = sw2f(ranges[RangeA]);
			ranges[RangeJ] = sw2f(ranges[RangeJ]);
			ranges[RangeQ] = sw2f(ranges[RangeQ]);
			ranges[RangeK] = sw2f(ranges[RangeK]);
		}

		public static int RangesIndex = 0;

		public static string[] ranksloc = new string[] { "AUTO", "AJQK", "AVDR", "ABDK", "AUOK", "TBДK", "AWDK", "ABVH", "TBMK", "1SRK" };

		#region Ассеты

		/// <summary>
		/// Asset paths of the back images, 26 entries built on the first setback; GetNBack is 0
		/// before that.
		/// </summary>
		public static string[] cbaks = null;

		public static int GetNBack
		{
			get
			{
				return cbaks != null ? cbaks.Length : 0;
			}
		}

		/// <summary>
		/// Loads the back image shared by all cards: n = -1 reads the saved CBACK setting (default
		/// 5), and any index outside 0 to 25 picks a random back.
		/// </summary>
		public static void setback(int n = -1)
		{

			if (cbaks == null)
				cbaks = new string[] {
					"cback/cback9.jpg",
					"cback/cback8.jpg",
					"cback/cback6.jpg",
					"cback/cback7.jpg",
					"cback/cback5.jpg",
					"cback/cback4.jpg",
					"cback/cback3.jpg",
					"cback/cback18.jpg",
					"cback/cback2.jpg",
					"cback/cback17.jpg",
					"cback/cback15.jpg",
					"cback/cback16.jpg",
					"cback/cback14.jpg",
					"cback/cback13.jpg",
					"cback/cback11.jpg",
					"cback/cback12.jpg",
					"cback/cback10.jpg",
					"cback/cback1.jpg",
					"cback/cback26.jpg",
					"cback/cback25.jpg",
					"cback/cback24.jpg",
					"cback/cback23.jpg",
					"cback/cback22.jpg",
					"cback/cback21.jpg",
					"cback/cback19.jpg",
					"cback/cback20.jpg"};

			Random r = new Random(DateTime.Now.Millisecond);

			if (n == -1)
				n = mUtils.mSettings.LoadInt("CBACK", 5);

			// The bitmap gets rounded corners and becomes the static bak drawable, which every
			// card then uses on its next draw.
			var ba = mUtils.mBitmap.GetRoundedBitmap(mUtils.mBitmap.GetBitmapFromAssets(cbaks[n >= 0 && n < cbaks.Length ? n : r.Next(0, cbaks.Length)], _Activity));
			bak = new BitmapDrawable(_Activity.Resources, ba);

			// Dithering is switched on only below API 23.
			if ((int)Build.VERSION.SdkInt < 23)
				bak.SetDither(true);
		}

		/// <summary>
		/// Backgrounds indexed by GetBType: 0 solid, 1 std, 2 stdold, 3 to 7 sw2 to sw6.
		/// </summary>
		public static Drawable[] bts = null;

		/// <summary>
		/// Lazily builds every shared resource; each step has a null guard, so the repeated calls
		/// from Init stay cheap and never rebuild a table. Source arrays are filled before the tims
		/// loops that read them, and that order must be kept.
		/// </summary>
		public static void setlists()
		{
			if (bak == null)
				setback();

			if (ganjifaclrf == null)
			{
				// Second ganjifa colour per suit: the contrast colour of the base, shifted toward
				// brightness 100 by half the gap; base brightness 40 lightens by 30, 160 darkens
				// by 30, and exactly 100 is left as is.
				ganjifaclrf = new Android.Graphics.Color[ganjifaclr.Length];
				for (int i = 0; i < ganjifaclr.Length; i++)
				{
					ganjifaclrf[i] = mUtils.mColor.ContrastColor2(ganjifaclr[i]);

					int lum = mUtils.mColor.PerceivedBrightness(ganjifaclr[i]);

					if (lum < 100)
						ganjifaclrf[i] = mUtils.mColor.Lighter(ganjifaclrf[i], (byte)((100 - lum) / 2));
					else if (lum > 100)
						ganjifaclrf[i] = mUtils.mColor.Darker(ganjifaclrf[i], (byte)((lum - 100) / 2));
				}
			}

			if (std == null)
				std = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.stand);

			if (stdold == null)
				stdold = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.standold);

			if (solid == null)
				solid = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.solid);

			if (sw2 == null)
				sw2 = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sw2);

			if (sw3 == null)
				sw3 = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sw3);

			if (sw4 == null)
				sw4 = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sw4);

			if (sw5 == null)
				sw5 = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sw5);

			if (sw6 == null)
				sw6 = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sw6);

			if (mrk == null)
				mrk = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.markd);

			if (sel == null)
				sel = mUtils.mExtensions.GetDrawable(_Activity, Resource.Drawable.sel);

			// Every glyph string is drawn with this font.
			if (_typeface == null)
				_typeface = Typeface.CreateFromAsset(_Activity.Assets, "font/skcnormal.ttf");

			if (bts == null)
				bts = new Drawable[] {
					solid,
					std,
					stdold,
					sw2,
					sw3,
					sw4,
					sw5,
					sw6
				};

			if (jqkalt == null)
				jqkalt = new string[] {
				"[",
				"\\",
				"]"
			};

			if (jqkbig == null)
				jqkbig = new string[] {
					"y",
					"z",
					"{"
				};

			if (jqkold == null)
				jqkold = new string[] {
					"|",
					"}",
					"~"};


			if (Card.hy1t == null)
				Card.hy1t = new string[] {
				"",
				"",
				"*\n\n\n*",
				"*\n\n*\n\n*",
				"*°*\n\n\n\n*°*",
				"*°*\n\n*\n\n*°*",
				"*°*\n\n*°*\n\n*°*",
				"*°*\n*\n*\n*\n*°*",
				"*°*\n*°*\n\n*°*\n*°*",
				"*°*\n*°*\n*\n*°*\n*°*",
				"*°*\n*\n*°*\n*°*\n*\n*°*"
			};

			if (hy2t == null)
				hy2t = new string[] {
				"",
				"",
				"*\n*¡¡¡",
				"*\n*¡*",
				"*°*\n*°*",
				"*\n*°*\n*°*°°°¡¡",
				"*\n*°*\n*°*°*",
				"*°*\n*°*°*\n*°*°°°¡¡",
				"*°*\n*°*°*\n*°*°*",
				"*°*°*\n*°*°*\n*°*°*",
				"*\n*°*\n*°*°*\n*°*°*°*"
			};

			if (hy3t == null)
				hy3t = new string[] {
				"",
				"",
				"*\n\n*",
				"*¡¡*\n\n*",
				"*°¡*\n\n*¡°*",
				"*°°*\n*\n*°°*",
				"*\n*°*\n*°*°*",
				"*°*\n*°*°*\n*°*",
				"*°*\n*°*°*\n*°*°*",
				"*°*°*\n*°*°*\n*°*°*",
				"*°*°*\n*°*°*\n*°*°*\n*"
			};


			if (hy4t == null)
				hy4t = new string[] {
				"",
				"",
				"*\n\n\n\n*",
				"*\n\n*\n\n*",
				"*°¡*\n\n\n\n*¡°*",
				"*°°*\n\n*\n\n*°°*",
				"*°°*\n\n*°°*\n\n*°°*",
				"*°°*\n*\n*°°*\n\n*°°*",
				"*°°*\n*\n*°°*\n*\n*°°*",
				"*°°*\n*\n*°°*\n*°°*\n*°°*",
				"*°°*\n*°°*\n*°°*\n*°°*\n*°°*"
			};

			// Suit glyph sets with eight entries each, indexed by suit; the tims loops use only
			// the first character of each entry.
			if (suitsalt == null)
				suitsalt = new string[] {
				"h",
				"i",
				"j",
				"k", // UNION
				"◍",
				"◎",
				"●",
				"◐"
			};

			if (suitsalt2 == null)
				suitsalt2 = new string[] {
				"u",
				"v",
				"w",
				"x", // UNION
				"◍",
				"◎",
				"●",
				"◐"
			};

			if (suitsalt3 == null)
				suitsalt3 = new string[] { // STEPH
				"ø",
				"ù",
				"ú",
				"û", // UNION
				"◍",
				"◎",
				"●",
				"◐"
			};

			if (suitsalt5 == null)
				suitsalt5 = new string[] { // estet
				"╖",
				"╗",
				"╘",
				"╙",
				"☜",
				"☝",
				"☞",
				"☟"
			};

			if (suitsalt4 == null)
				suitsalt4 = new string[] {
				"h",
				"i",
				"j",
				"k", // UNION
				"◍",
				"◎",
				"●",
				"◐"
			};

			// Loaded straight from resources, without the sw2f mapping that ModifyRanks applies.
			if (ranges == null)
				ranges = mUtils.Res.ByName(Resource.String.CARDSRANGES).Split(',');

			if (textim == null)
				textim = new string[] {
				" hMLKJIHGFENOP",
				" iZYXWVUTSRNOP",
				" jgfedcba`_NOP",
				" ktsrqponmlNOP"
			};

			// tims[suit][rank] is hy1t[rank] with each '*' replaced by the suit's first suitsalt
			// character, giving an 8 by 11 table.
			if (tims == null)
			{
				int i, j;

				tims = new string[suitsalt.Length][];
				for (i = 0; i < suitsalt.Length; i++)
				{
					tims[i] = new string[hy1t.Length];
					for (j = 0; j < hy1t.Length; j++)
						tims[i][j] = hy1t[j].Replace('*', suitsalt[i][0]);
				}
			}

			// The remaining tables follow the same scheme with other pairs: tims2 suitsalt4 with
			// hy2t, tims3 suitsalt with hy3t, tims4 suitsalt with hy4t, tims5 suitsalt4 with hy4t,
			// tims6 suitsalt5 with hy3t.
			if (tims2 == null)
			{
				int i, j;
				tims2 = new string[suitsalt4.Length][];
				for (i = 0; i < suitsalt4.Length; i++)
				{
					tims2[i] = new string[hy2t.Length];
					for (j = 0; j < hy2t.Length; j++)
						tims2[i][j] = hy2t[j].Replace('*', suitsalt4[i][0]);
				}
			}

			if (tims3 == null)
			{
				int i, j;
				tims3 = new string[suitsalt.Length][];
				for (i = 0; i < suitsalt.Length; i++)
				{
					tims3[i] = new string[hy3t.Length];
					for (j = 0; j < hy3t.Length; j++)
						tims3[i][j] = hy3t[j].Replace('*', suitsalt[i][0]);
				}
			}

			if (tims4 == null) // tim4 estets
			{
				int i, j;
				tims4 = new string[suitsalt.Length][];
				for (i = 0; i < suitsalt.Length; i++)
				{
					tims4[i] = new string[hy4t.Length];
					for (j = 0; j < hy4t.Length; j++)
						tims4[i][j] = hy4t[j].Replace('*', suitsalt[i][0]);
				}
			}

			if (tims5 == null) // tim5 standard new symbolics
			{
				int i, j;
				tims5 = new string[suitsalt4.Length][];
				for (i = 0; i < suitsalt4.Length; i++)
				{
					tims5[i] = new string[hy4t.Length];
					for (j = 0; j < hy4t.Length; j++)
						tims5[i][j] = hy4t[j].Replace('*', suitsalt4[i][0]);
				}
			}

			if (tims6 == null) // tim6 estets me4
			{
				int i, j;
				tims6 = new string[suitsalt5.Length][];
				for (i = 0; i < suitsalt5.Length; i++)
				{
					tims6[i] = new string[hy3t.Length];
					for (j = 0; j < hy3t.Length; j++)
						tims6[i][j] = hy3t[j].Replace('*', suitsalt5[i][0]);
				}
			}
		}
		#endregion

		/// <summary>
		/// Core setter: a negative s or r keeps the current value, and every call clears emptysuit
		/// and requests a redraw, which recomputes the texts.
		/// </summary>
		public void set(int s = -1, int r = -1)
		{
			if (s >= 0)
				suit = s;

			if (r >= 0)
				range = r;

			emptysuit = false;
			Invalidate();
		}

		/// <summary>
		/// Redraws only when the value actually changes.
		/// </summary>
		public bool Back
		{
			get { return _back; }
			set
			{
				if (_back != value)
				{
					_back = value;
					Invalidate();
				}
			}
		}

		public bool Gray
		{
			get { return gray; }
			set
			{
				gray = value;
				Invalidate();
			}
		}

		protected bool gray;

		/// <summary>
		/// Text colour for a field. Gray overrides everything. Ganjifa has its own per-field
		/// colours, hanafuda colours by rank, and kabufuda highlights the image of suit 0 ranks 1
		/// and 4. Spanish types colour by suit (0 to 3), and all others use
		/// clrss[DifferentColors][suit].
		/// </summary>
		private Android.Graphics.Color getcolor(bool gr, CardFields field)
		{
			if (gr)
				return Android.Graphics.Color.Gray;

			switch (GetCardType())
			{
				case CardType.ganjifa:

					if (field == CardFields.TM)
						return Android.Graphics.Color.Gray;

					if (field == CardFields.S1)
						return _back ? Android.Graphics.Color.SaddleBrown : ganjifaclr[suit];

					if (field == CardFields.S2)
						return _back ? Android.Graphics.Color.Gray : ganjifaclrf[suit];

					return Android.Graphics.Color.Gray;
				case CardType.hanafuda:
					return hanafudacolos[Range];
				case CardType.kabufuda:
					if (field == CardFields.TM)
						return (Suit == 0 && (Range == 1 || Range == 4)) ? Android.Graphics.Color.Argb(255, 255, 175, 0) : Android.Graphics.Color.Black;

					return Android.Graphics.Color.Argb(100, 155, 115, 0);
				case CardType.spanish:
					return spanishcolors[suit];
				case CardType.spanishs:
					return spanishcolors[suit];
				default:
					return clrss[DifferentColors][suit];
			}
		}

		public void Size()
		{
			Size(_Width, _Height);
		}

		/// <summary>
		/// Applies a new size and optional position; a NaN width is ignored.
		/// </summary>
		public void Size(float w, float h, int x = -1, int y = -1)
		{
			if (float.IsNaN(w))
				return;

			Set((int)w, (int)h, x, y);
		}

		/// <summary>
		/// Recomputes alpha and the five visibility flags from type, rank and emptysuit; OnDraw
		/// calls it first on every draw.
		/// </summary>
		protected void VisFromType()
		{
			// Effective rank: range2 replaces an EmptyRange rank when set, so range 0 with range2
			// 13 is laid out as a king.
			int r = range2 >= 0 && range == EmptyRange ? range2 : range;

			if (emptysuit) Alpha = 0.5f; else Alpha = 1.0f;

			// Checked before the type switch, so hidden placeholders look the same in every type.
			if (Range == HiddenRange)
			{
				trange2Visibility = false;
				tsuit2Visibility = false;
				trangeVisibility = false;
				tsuitVisibility = false;
				timVisibility = false;

				Alpha = ESOpa;
				return;
			}

			// Jokers show the suit fields and the image whatever the type.
			if (range == Joker)
			{
				trange2Visibility = false;
				tsuit2Visibility = true;
				trangeVisibility = false;
				tsuitVisibility = true;
				timVisibility = true;
				return;
			}

			switch (GetCardType())
			{
				case CardType.ganjifa:
					trange2Visibility = false;
					tsuit2Visibility = true;
					timVisibility = true;
					trangeVisibility = false;
					tsuitVisibility = true;
					return;
				// This case and most that follow share one scheme: an EmptyRange rank shows suit
				// texts without the image, and a real rank shows rank, image and suit. emptysuit
				// then overrides this: face cards and aces keep rank and image, and other ranks
				// keep only the rank. vsharl never shows the second rank or suit field.
				case CardType.vsharl:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.mediumsolnum:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.stephanie:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.standard:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.standard3:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.standard4:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				case CardType.standard2:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = true;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				// cats and estet: emptysuit shows both rank corners only; otherwise suits always
				// show, and the rank and image fields depend on whether r is EmptyRange.
				case CardType.cats:
					timVisibility = Card.EmptyRange == r ? false : true;
					tsuit2Visibility = true;
					tsuitVisibility = true;
					trangeVisibility = Card.EmptyRange == r ? false : true;
					trange2Visibility = Card.EmptyRange == r ? false : true;

					if (emptysuit)
					{
						tsuit2Visibility = false;
						tsuitVisibility = false;
						trange2Visibility = true;
						trangeVisibility = true;
						timVisibility = false;
					}
					return;
				case CardType.estet:
					timVisibility = Card.EmptyRange == r ? false : true;
					tsuit2Visibility = true;
					tsuitVisibility = true;
					trangeVisibility = Card.EmptyRange == r ? false : true;
					trange2Visibility = Card.EmptyRange == r ? false : true;

					if (emptysuit)
					{
						tsuit2Visibility = false;
						tsuitVisibility = false;
						trange2Visibility = true;
						trangeVisibility = true;
						timVisibility = false;
					}
					return;
				// info shows all five fields unconditionally.
				case CardType.info:
					trange2Visibility = true;
					tsuit2Visibility = true;
					trangeVisibility = true;
					timVisibility = true;
					tsuitVisibility = true;
					return;
				case CardType.bigtext:
					timVisibility = true;
					trangeVisibility = Card.EmptyRange == r ? false : true;
					trange2Visibility = Card.EmptyRange == r ? false : true;
					tsuitVisibility = true;
					tsuit2Visibility = true;

					if (emptysuit)
					{
						trange2Visibility = true;
						tsuit2Visibility = false;
						trangeVisibility = true;
						tsuitVisibility = false;
					}
					return;
				case CardType.spanishs:
					timVisibility = true;
					trangeVisibility = Card.EmptyRange == r ? false : true;
					trange2Visibility = Card.EmptyRange == r ? false : true;
					tsuitVisibility = true;
					tsuit2Visibility = true;

					if (emptysuit)
					{
						trange2Visibility = true;
						tsuit2Visibility = false;
						trangeVisibility = true;
						tsuitVisibility = false;
					}
					return;
				// spanish never shows the second fields; emptysuit leaves only the rank.
				case CardType.spanish:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						trangeVisibility = true;
						timVisibility = false;
						tsuitVisibility = false;
					}
					return;
				// hanafuda shows no suit fields; emptysuit leaves only the rank, and kabufuda
				// below follows the same rule.
				case CardType.hanafuda:
					if (emptysuit)
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						trangeVisibility = true;
						tsuitVisibility = false;
						timVisibility = false;
					}
					else
					{
						trangeVisibility = true;
						tsuitVisibility = false;
						trange2Visibility = true;
						tsuit2Visibility = false;
						timVisibility = true;
					}
					return;
				case CardType.kabufuda:
					if (emptysuit)
					{
						trange2Visibility = false;
						tsuit2Visibility = false;
						trangeVisibility = true;
						tsuitVisibility = false;
						timVisibility = false;
					}
					else
					{
						trangeVisibility = true;
						tsuitVisibility = false;
						trange2Visibility = false;
						tsuit2Visibility = false;
						timVisibility = Card.EmptyRange == r ? false : true;
					}
					return;
				case CardType.square3:
					if (Card.EmptyRange == r)
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						timVisibility = false;
						trangeVisibility = false;
						tsuitVisibility = true;
					}
					else
					{
						trange2Visibility = false;
						tsuit2Visibility = true;
						trangeVisibility = true;
						timVisibility = true;
						tsuitVisibility = true;
					}

					if (emptysuit)
					{
						if (r == RangeK || r == RangeJ || r == RangeQ || r == RangeA)
						{
							trange2Visibility = false;
							tsuit2Visibility = true;
							trangeVisibility = true;
							timVisibility = true;
							tsuitVisibility = false;
						}
						else
						{
							trange2Visibility = false;
							tsuit2Visibility = false;
							trangeVisibility = true;
							timVisibility = false;
							tsuitVisibility = false;
						}
					}
					return;
				// Any other type keeps the flags from the previous draw.
				default:
					return;
			}
		}

		/// <summary>
		/// Fills tim, trange, trange2, tsuit and tsuit2 from lookup tables or character offsets for
		/// the current type and effective rank; OnDraw calls it after VisFromType on every draw.
		/// Fields a case does not assign keep their previous values.
		/// </summary>
		private void settexts()
		{
			int r = range2 >= 0 && range == EmptyRange ? range2 : range;

			char c;

			if (range == Joker)
			{
				// The joker's image follows the clock's quarter minute; second 37 falls in 30 to
				// 44 and picks the third glyph.
				int s = DateTime.Now.Second;

				tim = s < 15 ? "┗" : (s < 30 ? "┘" : (s < 45 ? "┙" : "┚"));
				tsuit = "";
				tsuit2 = "";

				// Suit fields list every suitsalt4 glyph, one per line in tsuit and side by side
				// in tsuit2.
				for (int i = 0; i < Card.suitsalt4.Length; i++)
				{
					tsuit += (Card.suitsalt4[i] + "\n");
					tsuit2 += (Card.suitsalt4[i]);
				}
				return;
			}

			switch (GetCardType())
			{
				case CardType.ganjifa:
					tim = "☠";
					trange = "";
					trange2 = "";
					tsuit = "☠";
					// A face-down ganjifa card shows one fixed glyph. Face up, it shows the ace
					// label, the number for 1 to 10, or one of two glyphs for 11 and above, with
					// the suit glyph below.
					tsuit2 = _back ? "☫" : r == Card.RangeA ? Card.ranges[r] + "\n" + Card.ganjifasuits[Suit] : (Range <= 10 ? Range.ToString() : (Range == 11 ? "☩" : "☪")) + "\n" + Card.ganjifasuits[Suit];
					break;
				case CardType.stephanie:

					// Court images are a base character plus the suit number, so the four suits
					// use four consecutive glyphs; a suit 2 jack uses the base plus 2.
					if (r == Card.RangeJ)
					{
						c = '¶';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();

					}
					else if (r == Card.RangeQ)
					{
						c = 'º';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '¾';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else
					{
						// textim[suit][r] picks the r-th character of the suit's string.
						tim = Card.textim[suit][r].ToString();
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt[suit].ToString();
					tsuit2 = Card.suitsalt[suit].ToString();
					break;
				case CardType.vsharl:
					if (r == Card.RangeA)
					{
						if (suit == 0)
						{
							tim = Card.suitsalt3[suit].ToString();
						}
						else
							tim = Card.textim[suit][r].ToString();
					}
					else if (r == Card.RangeJ)
					{
						c = '╚';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = '╞';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '╢';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else
					{
						tim = Card.tims3[suit][r];
					}

					// vsharl stacks rank and suit in one corner text and leaves out the suit when
					// emptysuit is set.
					trange = Card.ranges[r] + (emptysuit ? "" : "\n" + Card.suitsalt[suit].ToString());
					tsuit = (emptysuit ? "" : Card.suitsalt[suit].ToString() + "\n") + Card.ranges[r];
					break;
				case CardType.mediumsolnum:
					// mediumsolnum shows the plain range number in the centre, not the effective
					// rank.
					tim = range.ToString();
					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.standard:
					if (r == Card.RangeA)
					{
						tim = Card.suitsalt4[suit].ToString();
					}
					else
					if (r == Card.RangeJ)
					{
						c = '€';
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = '№';
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '™';
						tim = c.ToString();
					}
					else
					{
						// Pip ranks use the prebuilt [suit][rank] text, which covers ranks up to
						// 10.
						tim = Card.tims5[suit][r];
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.standard3:
					if (r == Card.RangeA)
					{
						tim = Card.suitsalt4[suit].ToString();
					}
					else if (r == Card.RangeJ)
					{
						c = '╏';
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = '═';
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '║';
						tim = c.ToString();
					}
					else
					{
						tim = Card.tims2[suit][r];
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.standard4:
					if (r == Card.RangeA)
					{
						tim = Card.suitsalt4[suit].ToString();
					}
					else
					if (r == Card.RangeJ)
					{
						c = 'y';
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = 'z';
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '{';
						tim = c.ToString();
					}
					else
					{
						tim = Card.tims5[suit][r];
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.estet:

					if (r == Card.RangeJ)
					{
						c = '━';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = '┅';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '┉';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else if (r == Card.RangeA)
					{
						c = '┍';
						c = (char)(c + (ushort)Suit);
						tim = c.ToString();
					}
					else
					{
						tim = Card.tims6[suit][r];
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt5[suit].ToString();
					tsuit2 = Card.suitsalt5[suit].ToString();
					break;
				case CardType.cats:

					if (r == Card.RangeJ)
					{
						c = 'Æ';
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = 'È';
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = 'Ç';
						tim = c.ToString();
					}
					else if (r == Card.RangeA)
					{
						c = 'Å';
						tim = c.ToString();
					}
					else if (r == Card.Range10)
					{
						c = 'Ñ';
						tim = c.ToString();
					}
					else
					{
						// Pips 2 to 9 are consecutive characters starting at 'É': rank 5 gives the
						// base plus 3.
						c = 'É';
						c = (char)(c + (ushort)(r - 2));
						tim = c.ToString();
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.standard2:
					if (r == Card.RangeA)
					{
						tim = Card.suitsalt4[suit].ToString();
					}
					else
					if (r == Card.RangeJ)
					{
						c = '└';
						tim = c.ToString();
					}
					else if (r == Card.RangeQ)
					{
						c = '┕';
						tim = c.ToString();
					}
					else if (r == Card.RangeK)
					{
						c = '┖';
						tim = c.ToString();
					}
					else
					{
						tim = Card.tims5[suit][r];
					}

					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.info:
					// info shows InfoText in the centre and the first four suitsalt4 glyphs in the
					// corners, independent of the card's own suit.
					tim = infoText;
					trange = Card.suitsalt4[0].ToString();
					trange2 = Card.suitsalt4[1].ToString();
					tsuit = Card.suitsalt4[2].ToString();
					tsuit2 = Card.suitsalt4[3].ToString();
					break;
				case CardType.bigtext:
					tim = "☔";
					trange = Card.ranges[r];
					trange2 = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
				case CardType.spanishs:
					// Only suits 0 to 3 with a positive rank get texts; otherwise the fields keep
					// what they held.
					if (suit <= 3 && Range > 0)
					{
						var spsuits = new char[] {
							'☕',
							'☖',
							'☗',
							'☘'
						};
						tim = "☙";
						trange = Range.ToString();
						tsuit = spsuits[suit].ToString();

						trange2 = Range.ToString();
						tsuit2 = spsuits[suit].ToString();
					}
					break;
				case CardType.spanish:
					if (suit <= 3 && Range > 0)
					{
						var spsuits = new char[] {
							'☐',
							'☑',
							'☒',
							'☓'
						};
						c = '◛';
						// Each suit and rank has its own glyph at base plus Suit * 13 + Range, so
						// suit 1 rank 5 gives the base plus 18.
						c = (char)(c + (ushort)(Suit * 13 + Range));
						tim = c.ToString();
						trange = Range.ToString();
						tsuit = spsuits[suit].ToString();
					}
					break;
				case CardType.hanafuda:
					c = '╦';
					// Four glyphs per rank, with suits in reverse order: base plus (Range - 1) * 4
					// + (3 - Suit), so rank 2 suit 0 gives the base plus 7.
					c = (char)(c + (ushort)((Range - 1) * 4));
					c = (char)(c + (ushort)(3 - Suit));
					tim = c.ToString();
					trange = Range.ToString();
					trange2 = (Suit + 1).ToString();
					tsuit = "";
					tsuit2 = "";
					break;
				case CardType.kabufuda:
					c = '◐';
					c = (char)(c + (ushort)Range);

					// The image exists only for ranks 1 to 10 and the number only for 2 to 9;
					// other ranks get empty strings.
					if (Range >= 1 && Range <= 10)
						tim = c.ToString();
					else
						tim = "";

					if (Range >= 2 && Range <= 9)
						trange = Range.ToString();
					else
						trange = "";

					trange2 = "";
					tsuit = "";
					tsuit2 = "";
					break;
				case CardType.square3:
					if (r == Card.RangeJ)
					{
						tim = Range.ToString();
					}
					else if (r == Card.RangeQ)
					{
						tim = Range.ToString();
					}
					else if (r == Card.RangeK)
					{
						tim = Range.ToString();
					}
					else if (r == Card.RangeA)
					{
						tim = Card.textim[suit][r].ToString();
					}
					else
					{
						tim = Card.tims2[suit][r];
					}

					trange = Card.ranges[r];
					trange = Card.ranges[r];
					tsuit = Card.suitsalt4[suit].ToString();
					tsuit2 = Card.suitsalt4[suit].ToString();
					break;
			}
		}

		/// <summary>
		/// Reports the stored size whatever the parent's constraints, so a card never given a size
		/// through Set measures 0 by 0.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(_Width, _Height);
		}

		/// <summary>
		/// Maps a one-character label to the character at the same index in the font string, so "K"
		/// (index 3) becomes "%"; any other input, including longer labels, is returned unchanged.
		/// f2sw does the reverse.
		/// </summary>
		public static string sw2f(string s)
		{
			String sw = "AJQKBTMVWRSHDД";

			String f = "\"#$%&'()*+,-./";

			for (int i = 0; i < sw.Length; i++)
				if (sw.Substring(i, 1) == s)
					return f.Substring(i, 1);

			return s;
		}

		public static string f2sw(string s)
		{
			String sw = "AJQKBTMVWRSHDД";

			String f = "\"#$%&'()*+,-./";

			for (int i = 0; i < f.Length; i++)
				if (f.Substring(i, 1) == s)
					return sw.Substring(i, 1);

			return s;
		}

		/// <summary>
		/// Paints the card. It derives flags and texts, sets painter margins of 2, and then draws
		/// the ganjifa layout, the back image, or a face with background and type-specific text
		/// placement. Text sizes are the ii fractions from SetParams, so they scale with the card's
		/// smaller side.
		/// </summary>
		protected override void OnDraw(Android.Graphics.Canvas canvas)
		{
			//begin paint
			int r = range2 >= 0 && range == EmptyRange ? range2 : range;
			VisFromType();

			settexts();

			painter.SetCanvas(canvas);

			painter.Left = 2;
			painter.Right = 2;
			painter.Top = 2;
			painter.Bottom = 2;

			// This Save and the Restore at the end of each branch bracket all drawing on the
			// canvas.
			painter.Save();

			// Ganjifa draws no background except the selection one and always draws its three
			// texts; face down only changes the second suit text and its size.
			if (GetCardType() == CardType.ganjifa)
			{
				if (selected > 0)
					painter.Draw(sel);

				painter.Draw(tim, ii - ii10, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

				painter.Draw(tsuit, ii - ii8, getcolor(gray, CardFields.S1), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

				if (_back)
				{
					painter.Draw(tsuit2, ii, getcolor(gray, CardFields.S2), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
				}
				else
				{
					painter.Draw(tsuit2, ii2, getcolor(gray, CardFields.S2), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
				}

				painter.Restore();
			}
			else if (_back)
			{
				painter.Draw(bak);
				painter.Restore();
			}
			else
			{
				// Background priority: drag hover highlight, then selection, then the chosen bts
				// background.
				if (mrk1)
					painter.Draw(mrk);
				else if (selected > 0)
					painter.Draw(sel);
				else
					painter.Draw(bts[GetBType()]);

				// Jokers share one layout across types: suit lists in the top corners and the
				// image at the bottom.
				if (range == Joker)
				{
					painter.Draw(tsuit, ii6, getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);
					painter.Draw(tsuit2, ii6, getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

					painter.Draw(tim, ii, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, false);
				}
				else
				{
					switch (GetCardType())
					{
						case CardType.info:

							painter.Draw(tim, ii6, Android.Graphics.Color.Black, Typeface.Default, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
							painter.Draw(trange, ii6, Android.Graphics.Color.Red, _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);
							painter.Draw(trange2, ii6, Android.Graphics.Color.Red, _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							painter.Draw(tsuit, ii6, Android.Graphics.Color.Black, _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);
							painter.Draw(tsuit2, ii6, Android.Graphics.Color.Black, _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							break;
						case CardType.mediumsolnum:

							if (timVisibility)
								painter.Draw(tim, (int)(ii2 + ii12 + ii8), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii4 + ii6), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii4 + ii6), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii4 + ii6), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

							break;
						case CardType.standard:
						case CardType.standard4:
						case CardType.standard3:
						case CardType.standard2:
							// Court ranks, aces and pips each get a different image size.
							if (r >= RangeJ && r <= RangeK)
							{
								if (timVisibility)
									painter.Draw(tim, (int)(ii + ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
							}
							else if (r == RangeA)
							{
								if (timVisibility)
									painter.Draw(tim, ii, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
							}
							else
							{
								// For a 90-pixel side this is 15 - 7 + 11 = 19.
								if (timVisibility)
									painter.Draw(tim, (int)(ii6 - ii12 + ii8), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
							}

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii4 + ii6), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii4 + ii6), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii4 + ii6), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							break;

						case CardType.stephanie:
							if (r >= RangeJ && r <= RangeK)
							{
								if (timVisibility)
									painter.Draw(tim, (int)(ii + ii2 + ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

								if (trangeVisibility)
									painter.Draw(trange, (int)(ii6 + ii12), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (trange2Visibility)
									painter.Draw(trange2, (int)(ii6 + ii12), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							}
							else
							{
								if (timVisibility)
									painter.Draw(tim, r == RangeA ? ii : (int)(ii + ii8), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

								if (trangeVisibility)
									painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (trange2Visibility)
									painter.Draw(trange2, (int)(ii4 + ii6), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

								if (tsuitVisibility)
									painter.Draw(tsuit, (int)(ii4 + ii6), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (tsuit2Visibility)
									painter.Draw(tsuit2, (int)(ii4 + ii6), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							}
							break;
						case CardType.estet:
							if (r >= RangeJ && r <= RangeK)
							{
								if (timVisibility)
									painter.Draw(tim, (int)(ii + ii2 + ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

								if (trangeVisibility)
									painter.Draw(trange, (int)(ii6 + ii12), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (trange2Visibility)
									painter.Draw(trange2, (int)(ii6 + ii12), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

								if (tsuitVisibility)
									painter.Draw(tsuit, (int)(ii6 + ii12), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (tsuit2Visibility)
									painter.Draw(tsuit2, (int)(ii6 + ii12), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							}
							else
							{
								if (timVisibility)
								{
									if (r == RangeA)
										painter.Draw(tim, ii, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
									else
										painter.Draw(tim, ii4, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 1, null, false);
								}

								if (trangeVisibility)
									painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (trange2Visibility)
									painter.Draw(trange2, (int)(ii4 + ii6), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);

								if (tsuitVisibility)
									painter.Draw(tsuit, (int)(ii4 + ii6), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

								if (tsuit2Visibility)
									painter.Draw(tsuit2, (int)(ii4 + ii6), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, true);
							}
							break;
						case CardType.vsharl:
							if (timVisibility)
							{
								if (r >= RangeJ && r <= RangeK)
									painter.Draw(tim, ii + ii2 + ii4, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
								else if (r == RangeA)
									painter.Draw(tim, ii - ii6, getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
								else
									painter.Draw(tim, (int)(ii6 + ii12), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
							}

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii6 + ii8), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 1, null, false);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii6 + ii8), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.AlignLeft, 1, null, true);
							break;
						case CardType.bigtext:
							// This case and the next two draw flush to the edges and place corner
							// texts with explicit CardPainter margins.
							painter.Left = 0;
							painter.Right = 0;
							painter.Top = 0;
							painter.Bottom = 0;
							if (timVisibility)
								painter.Draw(tim, (int)(ii2 + ii4 + ii6), Android.Graphics.Color.Gray, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii2 + ii4), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(r == 10 ? 1 : ii12, ii12, 0, 0), false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii2 + ii4), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, r == 10 ? 1 : ii12, ii12 / 2), true);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii2), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii12 / 2, ii12, 0), false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii2), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(ii12, 0, 0, 0), true);
							break;
						case CardType.cats:
							painter.Left = 0;
							painter.Right = 0;
							painter.Top = 0;
							painter.Bottom = 0;
							if (timVisibility)
								painter.Draw(tim, ii + ii4, Android.Graphics.Color.Gray, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii2 + ii4), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(r == 10 ? 1 : ii12, ii12, 0, 0), false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii2 + ii4), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, r == 10 ? 1 : ii12, ii12 / 2), true);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii2), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii12 / 2, ii12, 0), false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii2), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(ii12, 0, 0, ii12), true);
							break;
						case CardType.spanishs:
							painter.Left = 0;
							painter.Right = 0;
							painter.Top = 0;
							painter.Bottom = 1;
							if (timVisibility)
								painter.Draw(tim, (int)(ii2 + ii4 + ii6), Android.Graphics.Color.Gray, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii2 + ii4), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(r == 10 ? 1 : ii12, ii12, 0, 0), false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii2 + ii4), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, r == 10 ? 1 : ii12, ii12 / 2), true);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii2), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii12 / 2, ii12, 0), false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii2), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(ii12, 0, 0, 0), true);
							break;
						case CardType.square3:
							painter.Left = 1;
							painter.Right = 1;
							painter.Top = 1;
							painter.Bottom = 1;

							if (timVisibility)
							{
								if (r >= 11 && r <= 13)
									painter.Draw(tim, (int)(ii2 + ii4), getcolor(gray, CardFields.TM), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, ii12, 0), false);
								else
									painter.Draw(tim, (int)(ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.AlignRight, LayoutRules.AlignBottom, LayoutRules.AlignRight, 1, new CardPainter.CPMargin(0, 0, 0, 0), false);
							}

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii2 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (tsuitVisibility)
								painter.Draw(tsuit, (int)(ii2), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, 0, 0), false);

							if (tsuit2Visibility)
								painter.Draw(tsuit2, (int)(ii2), getcolor(gray, CardFields.S2), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, 0, 0, 0), false);

							break;
						case CardType.spanish:
							// Two-digit ranks get a narrower left margin.
							painter.Left = r >= 10 ? 2 : 4;
							painter.Right = 1;
							painter.Top = 1;
							painter.Bottom = 1;
							if (timVisibility)
								painter.Draw(tim, (int)(ii + ii2 + ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.AlignRight, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							// The suit glyph size depends on the suit: 0 uses ii4 + ii6, 1 ii2, 2
							// ii and 3 ii2 + ii6.
							if (tsuitVisibility)
								painter.Draw(tsuit, suit == 2 ? ii : (suit == 3 ? ii2 + ii6 : (suit == 1 ? ii2 : ii4 + ii6)), getcolor(gray, CardFields.S1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(Suit == 0 ? 0 : ii12, 0, 0, 0), false);
							break;
						case CardType.hanafuda:
							painter.Left = 2;
							painter.Right = 2;
							painter.Top = 1;
							painter.Bottom = 1;
							if (timVisibility)
								painter.Draw(tim, (int)(ii + ii6), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);

							if (trange2Visibility)
								painter.Draw(trange2, (int)(ii4 + ii6), getcolor(gray, CardFields.R2), _typeface, LayoutRules.AlignRight, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);
							break;
						case CardType.kabufuda:
							if (timVisibility)
								painter.Draw(tim, (int)(ii + ii2 + ii4), getcolor(gray, CardFields.TM), _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

							if (trangeVisibility)
								painter.Draw(trange, (int)(ii4 + ii6), getcolor(gray, CardFields.R1), _typeface, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, null, false);
							break;

						default:
							break;
					}
				}


				// The marker is drawn only in the face branch, on top of the texts.
				if (marker.Length > 0)
					painter.Draw(marker, ii, markercolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

				painter.Restore();
			}
			//end paint
		}

		
		private CardPainter painter;

		private bool _disabled;

		private bool hidden;

		/// <summary>
		/// Width and height fractions from SetParams; ii to ii12 copy those of the smaller side and
		/// serve as text sizes in OnDraw.
		/// </summary>
		private int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12;
		private int ii, ii2, ii4, ii6, ii8, ii10, ii12;

		/// <summary>
		/// Recomputes the size fractions and layout params after a size or position change; e.g. 90
		/// by 120 gives ii = 90, ii2 = 45, ii4 = 22, ii6 = 15, ii8 = 11, ii10 = 9, ii12 = 7 with
		/// integer division.
		/// </summary>
		private void SetParams()
		{
			SetMinimumHeight(_Height);
			SetMinimumWidth(_Width);

			iw2 = _Width / 2;
			ih2 = _Height / 2;
			iw4 = _Width / 4;
			ih4 = _Height / 4;
			iw6 = _Width / 6;
			ih6 = _Height / 6;
			iw8 = _Width / 8;
			ih8 = _Height / 8;
			iw10 = _Width / 10;
			ih10 = _Height / 10;
			iw12 = _Width / 12;
			ih12 = _Height / 12;

			if (_Width < _Height)
			{
				ii = _Width;
				ii2 = iw2;
				ii4 = iw4;
				ii6 = iw6;
				ii8 = iw8;
				ii10 = iw10;
				ii12 = iw12;
			}
			else
			{
				ii = _Height;
				ii2 = ih2;
				ii4 = ih4;
				ii6 = ih6;
				ii8 = ih8;
				ii10 = ih10;
				ii12 = ih12;
			}

			// Inside a RelativeLayout the card is placed by top and left margins from the parent's
			// top-left corner; other parents get only the size, and with no parent only the
			// fractions change.
			if (Parent is RelativeLayout)
			{
				var l = new RelativeLayout.LayoutParams(_Width, _Height);
				l.AddRule(LayoutRules.AlignParentLeft);
				l.AddRule(LayoutRules.AlignParentTop);
				l.TopMargin = _Y;
				l.LeftMargin = _X;
				LayoutParameters = l;
			}
			else if (Parent != null)
			{
				LayoutParameters.Width = _Width;
				LayoutParameters.Height = _Height;
			}

			Invalidate();
		}

		public void Set(float w = -1, float h = -1, float x = -1, float y = -1)
		{
			Set((int)w, (int)h, (int)x, (int)y);
		}

		/// <summary>
		/// Updates size and position, where -1 means keep. Giving w and h sets both, only w derives
		/// h with hfromw, and only h derives w with wfromh; other negative sizes change nothing.
		/// All four at -1 returns without running SetParams.
		/// </summary>
		public void Set(int w = -1, int h = -1, int x = -1, int y = -1)
		{
			if (w == -1 && h == -1 && x == -1 && y == -1)
				return;

			if (w >= 0 && h >= 0)
			{
				_Width = w;
				_Height = h;
			}
			if (w >= 0 && h == -1)
			{
				_Width = w;
				_Height = hfromw(w);
			}

			if (w == -1 && h >= 0)
			{
				_Width = wfromh(h);
				_Height = h;
			}

			if (x >= 0)
			{
				_X = x;
			}

			if (y >= 0)
			{
				_Y = y;
			}

			SetParams();
		}

		/// <summary>
		/// Each setter reruns SetParams, so changing several values this way recomputes the layout
		/// every time, whereas Set does it once.
		/// </summary>
		public int xWidth
		{
			get { return _Width; }
			set { _Width = value; SetParams(); }
		}

		public int xHeight
		{
			get { return _Height; }
			set { _Height = value; SetParams(); }
		}

		public int xX
		{
			get { return _X; }
			set { _X = value; SetParams(); }
		}

		public int xY
		{
			get { return _Y; }
			set { _Y = value; SetParams(); }
		}

		protected string marker = "";
		public Android.Graphics.Color markercolor = Android.Graphics.Color.Green;
		#region Диалоги и прочее события

		public delegate void StateUpdatedHandler(object sender, CardArgs e);

		/// <summary>
		/// Reports Tap, DTap, LongTap and Swip actions to listeners, with the touch point or scroll
		/// step.
		/// </summary>
		public event StateUpdatedHandler stateupdated = delegate { };

		private GestureDetector _detector;

		private long previousClickTime;

		/// <summary>
		/// Largest gap in milliseconds between two clicks that still counts as a double tap.
		/// </summary>
		private const int doubletaptime = 250;
		#endregion

		public CardType typeoverride = CardType.none;

		/// <summary>
		/// Per-card bts index override; -1 falls back to the static settings.
		/// </summary>
		public int btoverride = -1;
		/// <summary>
		/// Gesture callbacks for one card, reached through owner: a scroll starts a drag, or
		/// reports a swipe when Card.shift is set.
		/// </summary>
		public class GestureListener : GestureDetector.SimpleOnGestureListener
		{
			/// <summary>
			/// Minimum movement in pixels before a swipe is reported.
			/// </summary>
			private const int SWIPE_THRESHOLDV = 8;
			private const int SWIPE_THRESHOLDH = 8;
			private const int SWIPE_VELOCITY_THRESHOLD = 8;
			/// <summary>
			/// Shared by all cards, reset on each touch-down and set after a swipe, so one gesture
			/// reports at most one swipe.
			/// </summary>
			private static bool StopSwipe = false;
			/// <summary>
			/// Card dragged through the scroll path, for drag handlers that get no local state;
			/// drops and long-click drags clear it.
			/// </summary>
			public static Card CurrentDrag;
			public Card owner;
			public override bool OnDown(MotionEvent e)
			{
				// The touch-down point is kept on the card and sent with tap events.
				owner.Point0.X = (int)e.GetX();
				owner.Point0.Y = (int)e.GetY();

				StopSwipe = false;
				return base.OnDown(e);
			}

			public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
			{
				bool result = false;

				float swyv = e2.GetY() - e1.GetY();
				float swyh = e2.GetX() - e1.GetX();

				// Inactive cards and gestures that have already swiped fall back to the default
				// handling.
				if (!owner.active || StopSwipe)
					return base.OnScroll(e1, e2, distanceX, distanceY);

				// Without shift, a scroll starts a drag when AlwaysLongMove is 0, the card is face
				// up, and both the board and the linked Cards allow the move.
				if (!Card.shift)
				{
					if (Data.AlwaysLongMove == 0 && !owner._back && Data.board != null && owner.pd != null && Data.board.ForMove(owner) && owner.pd.IsSimpleMoveEnabled)
					{
						// The drag starts on the UI thread; the clip text carries the card Id, so
						// a drop target can recognise the dragged card.
						Card._Activity.RunOnUiThread(() =>
						{
							ClipData data = ClipData.NewPlainText("ID", owner.Id.ToString());
							CurrentDrag = null;
							CurrentDrag = owner;
							// StartDragAndDrop replaced StartDrag in API 24.
							if ((int)Build.VERSION.SdkInt >= 24)
							{
								owner.StartDragAndDrop(data, new View.DragShadowBuilder(owner), owner, DragFlags.Opaque);
							}
							else
							{
								owner.StartDrag(data, new View.DragShadowBuilder(owner), owner, 0);
							}
						});

						return true;
					}

					return base.OnScroll(e1, e2, distanceX, distanceY);
				}

				// The dominant axis, measured from the down event, sets the direction: 20 left and
				// 5 down gives Left. The point sent holds the last scroll step, not the total
				// movement.
				if (Math.Abs(swyh) > Math.Abs(swyv))
				{
					if (Math.Abs(swyh) > SWIPE_THRESHOLDH)
					{
						if (swyh > 0)
						{
							owner.stateupdated?.Invoke(owner, new CardArgs(CardAction.Swip, new Android.Graphics.Point((int)distanceX, (int)distanceY), Card.Direction.Right));

						}
						else
						{
							owner.stateupdated?.Invoke(owner, new CardArgs(CardAction.Swip, new Android.Graphics.Point((int)distanceX, (int)distanceY), Card.Direction.Left));
						}

						StopSwipe = true;
						result = true;
					}
				}
				else if (Math.Abs(swyv) > SWIPE_THRESHOLDV)
				{
					if (swyv > 0)
					{
						owner.stateupdated?.Invoke(owner, new CardArgs(CardAction.Swip, new Android.Graphics.Point((int)distanceX, (int)distanceY), Card.Direction.Down));
					}
					else
					{
						owner.stateupdated?.Invoke(owner, new CardArgs(CardAction.Swip, new Android.Graphics.Point((int)distanceX, (int)distanceY), Card.Direction.Up));
					}
					StopSwipe = true;
					result = true;
				}

				if (result)
					return result;
				else
					return base.OnScroll(e1, e2, distanceX, distanceY);
			}
		}
		/// <summary>
		/// Last touch-down position, written by the gesture listener.
		/// </summary>
		private Android.Graphics.Point Point0 = new Android.Graphics.Point();

		/// <summary>
		/// Raises Tap on each click and DTap when a click comes within doubletaptime of the stored
		/// click time, so a double tap is preceded by a Tap for its first click. DTap does not
		/// reset the stored time, so later quick clicks measure from that same earlier click.
		/// Face-down cards, or IsDTapAllowed false, get Tap only.
		/// </summary>
		private void Card_Click(object sender, EventArgs e)
		{
			if (active)
			{
				if (IsDTapAllowed && !_back)
				{
					long now = Java.Lang.JavaSystem.CurrentTimeMillis();
					if (previousClickTime == 0 || (now - previousClickTime) > doubletaptime)
					{
						previousClickTime = now;
					}
					else
					{
						stateupdated?.Invoke(this, new CardArgs(CardAction.DTap, Point0));
						return;
					}
					if (previousClickTime != 0)
						stateupdated?.Invoke(this, new CardArgs(CardAction.Tap, Point0));
				}
				else
					stateupdated?.Invoke(this, new CardArgs(CardAction.Tap, Point0));
			}
		}



		private void Card_ViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Handles drag events both for the dragged card and for drop zones; the dragged card comes
		/// from the local state or, failing that, from GestureListener.CurrentDrag.
		/// </summary>
		private void Card_Drag(object sender, View.DragEventArgs e)
		{
			var dragObject = e.Event.LocalState as Card;

			if (dragObject == null && GestureListener.CurrentDrag != null)
				dragObject = GestureListener.CurrentDrag;

			// Branch for drags of other cards; cards that are not drop zones ignore them.
			if (dragObject == null || !dragObject.Equals(this))
			{
				if (!IsDropZone)
					return;

				switch (e.Event.Action)
				{
					// Setting Handled on Started makes Android send this view the later events of
					// the drag; it accepts when the dragged card is unknown or the board reports
					// this card or its Cards as a valid target.
					case DragAction.Started:
						var glob = dragObject == null;

						if (Data.board != null && dragObject != null)
						{
							if (pd != null && Data.board.IsTarget(dragObject, pd))
								glob = true;
							else if (Data.board.IsTarget(dragObject, this))
								glob = true;
						}

						e.Handled = glob;
						break;
					case DragAction.Entered:
						Mrk1 = true;

						break;
					case DragAction.Ended:
						Mrk1 = false;
						e.Handled = true;
						break;
					case DragAction.Drop:
						e.Handled = true;
						Mrk1 = false;
						// A drop on the card whose Id is in the clip is skipped; otherwise the
						// dragged card's Cards runs the drop with the drop point, this card's
						// Cards and this card.
						if (e.Event.ClipData.GetItemAt(0).Text != Id.ToString() && dragObject != null && dragObject.pd != null)
							dragObject.pd.StartDropEvent(dragObject, new Android.Graphics.Point((int)e.Event.GetX(), (int)e.Event.GetY()), pd, this);

						GestureListener.CurrentDrag = null;

						break;
					case DragAction.Exited:
						Mrk1 = false;

						break;
				}
				return;
			}

			// The dragged card dims during the drag and is restored only if its alpha still holds
			// the dimmed value.
			switch (e.Event.Action)
			{
				case DragAction.Started:
					dragObject.Alpha = 0.475f;
					e.Handled = true;
					break;
				case DragAction.Drop:
				case DragAction.Ended:
					if (dragObject.Alpha == 0.475f)
						dragObject.Alpha = 1f;

					e.Handled = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The gesture detector sees touches only while active; unhandled events go to View so
		/// click and long click still fire, and their handlers check active themselves.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (active && _detector.OnTouchEvent(e))
				return true;

			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// A long click starts a drag when the board lets this card move, passing the card as local
		/// state so CurrentDrag is not needed; otherwise it reports LongTap.
		/// </summary>
		private void Card_LongClick(object sender, View.LongClickEventArgs e)
		{
			if (active && !_back && Data.board != null && pd != null)
			{
				if (Data.board.ForMove(this))
				{
					ClipData data = ClipData.NewPlainText("ID", Id.ToString());
					GestureListener.CurrentDrag = null;
					if ((int)Build.VERSION.SdkInt >= 24)
					{
						StartDragAndDrop(data, new View.DragShadowBuilder(this), this, DragFlags.Opaque);
					}
					else
					{
						StartDrag(data, new View.DragShadowBuilder(this), this, 0);
					}
				}
				else
				{
					stateupdated?.Invoke(this, new CardArgs(CardAction.LongTap, Point0));
				}
			}
		}
	}
}
