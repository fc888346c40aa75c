/*
 * Represents one tile as an Android View with a value from 0 to 41 grouped into families, a
 * disabled flag, a hidden flag, a selected flag, a size and a position, and handlers that turn
 * touches into tap, double-tap, long-tap, swipe and drag-and-drop events. Size changes flow
 * through Set, xWidth and xHeight into SetParams, which recomputes layout params, cached size
 * fractions and the shared gradients. OnDraw then paints a shadow, a gradient face, an optional
 * selection tint, the glyph for the value and a marker. The font, gradients, _tz, card type,
 * texture count and shift flag are static, so they are shared by every tile, and one tile's resize
 * changes what all tiles draw. Card._Activity must be set before any tile is built.
 */
using System;
using System.Text;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Java.Util.Zip;
using Java.Lang;
using Android.Provider;
using Android.Media;
using Android.Util;
using Android.Views.Animations;
using Android.Animation;
using Android.Renderscripts;
using Android.Text;
using Java.Nio;
using Exception = System.Exception;
using Process = Android.OS.Process;
using Buffer = System.Buffer;
using String = System.String;
using Math = Java.Lang.Math;
using Object = Java.Lang.Object;
using Math2 = Java.Lang.Math;
using Double = System.Double;
using Android.Graphics.Drawables.Shapes;

namespace fenmevan
{
    public class Mah : View
    {
        public delegate void AnimationEndHandler(object sender, object anymation);
        public event AnimationEndHandler opaended = delegate { };

        public enum MahFamily { None, Bamboo, Character, Circle, Dragon, Wind, Flower, Seasons }
        public enum Direction { Left, Right, Down, Up, None}
        /// <summary>
        /// Raised for Tap, DTap, LongTap and Swip; the empty default delegate lets it be invoked
        /// without a null check.
        /// </summary>
        public event StateUpdatedHandler stateupdated = delegate { };
        public int zpos;
        public delegate void StateUpdatedHandler(object sender, MahArgs e);
        /// <summary>
        /// Touch-down position in view coordinates, written by mahListener.OnDown and sent with
        /// Tap, DTap and LongTap events.
        /// </summary>
        private Point Point0 = new Point();

        /// <summary>
        /// Static counter for view Ids; Init pre-increments it, so the first tile gets 19100002 and
        /// each later tile the next number. Card_Drag compares these Ids with the drag clip text.
        /// </summary>
        private static int xId = 19100001;

        public bool active = true;
        /// <summary>
        /// Size and position in pixels, changed through Set, xWidth, xHeight, xX and xY, which all
        /// end in SetParams.
        /// </summary>
        private int _Width, _Height, _X, _Y;

        /// <summary>
        /// When false, every click is reported as Tap and the double-tap timing in Card_Click is
        /// skipped.
        /// </summary>
        public bool IsDTapAllowed = true;
        /// <summary>
        /// Owner passed to the board's target checks and asked to start drop events; long-click
        /// dragging needs it non-null.
        /// </summary>
        public Mahs pd;
        public static Typeface _typeface = null;
        public static int BigMode = 0;
        public int Bonus;
        /// <summary>
        /// Shadow offset in pixels, set to width / 16 in SetParams. It is static, so the last tile
        /// laid out sets it for every tile's OnDraw and for the gradients.
        /// </summary>
        public static int _tz=0;
        public static bool SAnimation = true;
        public static string otag = "";
        /// <summary>
        /// Static switch for swipe detection: mahListener.OnScroll emits swipes only while it is
        /// true.
        /// </summary>
        public static bool shift = false;
        /// <summary>
        /// Card type used when neither an instance override nor the static override is set; see
        /// GetCardType.
        /// </summary>
        public static MahType type = MahType.classic;
        public static MahType staticoverride = MahType.none;
        public int posY;
        public static int TextureMode=2;
        /// <summary>
        /// A value of 5 lets each tile choose its own TextureType; any other value replaces each
        /// assignment to TextureType with this number.
        /// </summary>
        private static int _DifferentTextures = 0;
        public static float ESOpa = 0.3f;
        public Android.Graphics.Rect rect;
        public Android.Graphics.Rect rect2;
        public Android.Graphics.Rect rect3;
        public MahType typeoverride = MahType.none;
        public int row, col;
        /// <summary>
        /// Nonzero means selected; it is drawn as a translucent tint in OnDraw and written as the
        /// second field by ToString.
        /// </summary>
        protected int selected;
        protected int _Value;
        /// <summary>
        /// Glyph text drawn on the face, rebuilt by settexts at each OnDraw.
        /// </summary>
        protected string tim;
        protected string marker = "";
        public Color markercolor = Color.Green;
        protected bool timVisibility;
        public bool IsDropZone;
        /// <summary>
        /// Per-tile painter, bound to the current canvas at the start of each OnDraw.
        /// </summary>
        CardPainter painter;
        private bool _disabled;
        private bool hidden;
        private GestureDetector _detector;
        private long previousClickTime;
        /// <summary>
        /// Largest gap in milliseconds between two clicks for Card_Click to report a double tap.
        /// </summary>
        private const int doubletaptime = 250;

        /// <summary>
        /// Per-type table indexed by the integer value of GetSCardType(); wh and hw read its wtoh
        /// ratio. It holds one entry, so that integer value must be 0 for the lookup to succeed.
        /// </summary>
        public static thItem [] ths = {
            new thItem (0.79, Color.Black, Color.DarkGray, Color.DarkGray, Color.Argb (255,  64,  64 , 64) , Color.Orange)
        };

        private int _TextureType;
        /// <summary>
        /// Glyph colours indexed by MahColor: 0 to 3 for circles, bamboo, characters and winds, 4
        /// to 6 for the three dragons, 7 for flowers and 8 for seasons.
        /// </summary>
        public static Color[] mhcolors = new Color[] {
            Color.Argb(255, 191,55, 24), 
            Color.Argb(255, 0, 130, 70), 
            Color.Argb(255, 0, 0, 0), 
            Color.Argb(255, 42, 60, 146), 
            Color.Argb(255, 190, 55, 24), 
            Color.Argb(255, 0, 130, 70), 
            Color.Argb(255, 0, 0, 0),
            Color.Argb(255, 0, 102, 51), 
            Color.Argb(255, 102, 51, 0)
        };
        /// <summary>
        /// Five face gradients shared by all tiles, built by makegradients and picked by
        /// _TextureType in OnDraw.
        /// </summary>
        static LinearGradient[] lgb = null;

        /// <summary>
        /// Builds five diagonal gradients from the top-left corner to (_Width - _tz, _Height -
        /// _tz), the same rectangle OnDraw uses for the face, so each gradient spans exactly the
        /// face. Clamp tiling holds the end colours beyond the stops. The array is allocated once,
        /// and its entries are replaced on every call.
        /// </summary>
        private void makegradients()
        {
            if (lgb == null)
                lgb = new LinearGradient[5];

            lgb[0] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz, new int[] {
                    mUtils.mExtensions.ToColor (0xffF3D09A),
                    mUtils.mExtensions.ToColor (0xffF0D097), 
                    mUtils.mExtensions.ToColor (0xffFFE1A8),
                    mUtils.mExtensions.ToColor (0xffF6D79E),
                    mUtils.mExtensions.ToColor (0xffE6C78E),
                    mUtils.mExtensions.ToColor (0xffEBCD91)
                }, new float[] { 0f, 0.20000096f, 0.39999953f, 0.6000005f, 0.79999906f, 1f }, Shader.TileMode.Clamp);
            lgb[1] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz, new int[] { Color.Argb(255, 235, 188, 116), Color.Argb(255, 238, 191, 123), Color.Argb(255, 226, 183, 130), Color.Argb(255, 207, 171, 119) }, new float[] { 0f, 0.30825225f, 0.6165045f, 0.92475677f }, Shader.TileMode.Clamp);
            lgb[2] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz, new int[] {
                mUtils.mExtensions.ToColor (0xffEBEBEB),
                mUtils.mExtensions.ToColor (0xffEAEAEA),
                mUtils.mExtensions.ToColor (0xffE7E7E7),
                mUtils.mExtensions.ToColor (0xffDDDDDD),
                mUtils.mExtensions.ToColor (0xffD6D6D6),
                mUtils.mExtensions.ToColor (0xffD6D6D6),
                mUtils.mExtensions.ToColor (0xffCBCBCB) 
            }, new float[] { 0f, 0.14285867f, 0.2857138f, 0.5714276f, 0.67142755f, 0.8571449f, 1f }, Shader.TileMode.Clamp);
            lgb[3] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz, new int[] {
                mUtils.mExtensions.ToColor (0xffDEB59F),
                mUtils.mExtensions.ToColor (0xffDCB49B),
                mUtils.mExtensions.ToColor (0xffE0B89F),
                mUtils.mExtensions.ToColor (0xffD9B198),
                mUtils.mExtensions.ToColor (0xffDCB49B),
                mUtils.mExtensions.ToColor (0xffECC4AB),
                mUtils.mExtensions.ToColor (0xffE8C0A7),
                mUtils.mExtensions.ToColor (0xffD6AE95),
                mUtils.mExtensions.ToColor (0xffD0A88F),
                mUtils.mExtensions.ToColor (0xffD8B097)
            }, new float[] { 0f, 0.111110665f, 0.22222267f, 0.33333334f, 0.444444f, 0.5555547f, 0.6666667f, 0.7777773f, 0.8888893f, 1f }, Shader.TileMode.Clamp);
            // The last stop is 0.8, so with Clamp the final colour fills the remaining fifth of
            // the diagonal.
            lgb[4] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz, new int[] {
                mUtils.mExtensions.ToColor (0xffBF9E8F),
                mUtils.mExtensions.ToColor (0xffBF9E8F),
                mUtils.mExtensions.ToColor (0xffBC9B8A),
                mUtils.mExtensions.ToColor (0xffBB9A89),
                mUtils.mExtensions.ToColor (0xffC1A08F),
                mUtils.mExtensions.ToColor (0xffC2A190),
                mUtils.mExtensions.ToColor (0xffC3A293)
            }, new float[] { 0f, 0.19999929f, 0.39999858f, 0.5000018f, 0.60000145f, 0.70000106f, 0.8000007f }, Shader.TileMode.Clamp);
        }

        /// <summary>
        /// Loads the tile font from the app assets on first use; later calls keep the cached
        /// Typeface. Card._Activity must be set first.
        /// </summary>
        public static void setlists()
        {
            if (_typeface == null)
            {
                _typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/skscmah.ttf");
            }
        }
        
        /// <summary>
        /// The low six bits give the value and bit 0x40 the disabled flag; for example 0x4A gives
        /// value 10, disabled and therefore invisible.
        /// </summary>
        public Mah (int b) : base(Card._Activity)
        {
            Init (b & 0x3F);
            Disabled = (b & 0x40) != 0;
        }
        /// <summary>
        /// Same decoding as the int constructor, for bytes produced by ToByte.
        /// </summary>
        public Mah (byte b) : base(Card._Activity)
        {
            Init (b & 0x3F);
            Disabled = (b & 0x40) != 0;
        }
        /// <summary>
        /// Copies the value, disabled flag, size and position; selection, marker and alpha start
        /// fresh.
        /// </summary>
        public Mah (Mah other) : base(Card._Activity)
        {
            Init (other.Value);
            Disabled = other.Disabled;
            Set (other.xWidth, other.xHeight, other.xX, other.xY);
        }
        /// <summary>
        /// Constructor used by the Android runtime when wrapping an existing Java object. Init(-1)
        /// leaves the value at its default 0, because set ignores negative values.
        /// </summary>
        public Mah(IntPtr a, JniHandleOwnership b) : base(a, b)
        {
            Init(-1);
        }

        /// <summary>
        /// Orders tiles by value through the difference, so 5 against 12 gives -7. Any argument
        /// that is not a Mah compares equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Mah)
            {
                Mah other = (Mah)obj;
                return _Value - other._Value;
            }
            return 0;
        }

        /// <summary>
        /// Writes "value;selected", for example "12;1" for a selected tile of value 12, which is
        /// the format FromString reads.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("{0};{1}", _Value, selected);
            return sb.ToString();
        }

        /// <summary>
        /// Needs at least two ';'-separated fields. The value is applied before the selection is
        /// parsed, so if the second field fails to parse, the method returns false with the value
        /// already changed. A negative value keeps the current one, because set ignores it.
        /// </summary>
        public bool FromString(string s)
        {
            string[] parts = s.Split(';', StringSplitOptions.None);
            if (parts.Count() < 2)
                return false;
            try
            {
                set(Convert.ToInt32(parts[0]));
                // Only exactly 1 selects; any other number deselects.
                IsSelected = Convert.ToInt32(parts[1]) == 1;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override void SetZ(float z)
        {
            // Z is only available from API 21; on older devices the call does nothing.
            if ((int)Build.VERSION.SdkInt >= 21)
                base.SetZ(z);
        }

        public Android.Graphics.Bitmap GetBitmap (bool bak)
        {   
            return mUtils.mBitmap.getViewBitmap (this, _Width, _Height);
        }

        /// <summary>
        /// Inverse of FromByte: the value plus 0x40 when disabled, so value 10 disabled gives 74.
        /// Values must stay below 64 to keep the flag bit free.
        /// </summary>
        public byte ToByte ()
        {
            return (byte)(Value + (Disabled ? 0x40 : 0));
        }
        public void FromByte (byte b)
        {
            Value = b & 0x3F;
            Disabled = (b & 0x40) != 0;
        }
        /// <summary>
        /// Copies only the value; the disabled state, size and selection stay as they were.
        /// </summary>
        public void From (Mah from)
        {
            set (from.Value);
        }
        /// <summary>
        /// Exchanges values with another tile; both tiles repaint through set.
        /// </summary>
        public void Swap (Mah to)
        {
            var t = Value;
            set (to.Value);
            to.set (t);
        }
        /// <summary>
        /// Builds a new tile from the value alone, so the copy is enabled and has zero size until
        /// Set is called.
        /// </summary>
        public Mah Copy ()
        {
			return new Mah ((byte)Value);
        }

        public bool IsSelected {
            get { return selected != 0; } 
            set {
                if (value)
                    Select ();
                else
                    Deselect ();
            }
        }

        /// <summary>
        /// Marks the tile selected without Invalidate, so the tint appears only at the next redraw.
        /// </summary>
        public void SelectNA ()
        {
            selected = 1;
        }
        public void Select ()
        {
            selected = 1;
            Invalidate ();
        }
        /// <summary>
        /// Select05, Select001 and Mark change only Alpha; Deselect resets Alpha to 1 and so undoes
        /// all of them.
        /// </summary>
        public void Select05 ()
        {
            Alpha = 0.7f;
        }
        public void Select001 ()
        {
            // A tiny non-zero alpha makes the tile practically invisible while its Visibility
            // stays unchanged.
            Alpha = 0.0000001f;
        }
        public void Mark ()
        {
            Alpha = 0.75f;
        }
        /// <summary>
        /// Restores full opacity only when Alpha is exactly the 0.75 set by Mark, so a tile faded
        /// by Select05 stays faded.
        /// </summary>
        public void UnMark ()
        {
            if (Alpha == 0.75f)
                Alpha = 1f;
        }
        public void Deselect ()
        {
            selected = 0;
            Alpha = 1f;
            Invalidate ();
        }

        
        /// <summary>
        /// Maps value ranges: 0 to 8 Circle, 9 to 17 Bamboo, 18 to 26 Character, 27 to 30 Wind, 31
        /// to 33 Dragon, 34 to 37 Flower and 38 to 41 Seasons. Anything else, including negatives,
        /// gives None; for example 29 is Wind.
        /// </summary>
        public MahFamily Family {
            get {
				if (_Value >= 0 && _Value < 9) {
					return MahFamily.Circle;
				}
				if (_Value>=9 && _Value < 18) {
					return MahFamily.Bamboo;
				}
				if (_Value>=18 && _Value < 27) {
					return MahFamily.Character;
				}
				if (_Value>=27 && _Value < 31) {
					return MahFamily.Wind;
				}
				if (_Value==31) {
					return MahFamily.Dragon;
				}
				if (_Value==32) {
					return MahFamily.Dragon;
				}
				if (_Value==33) {
					return MahFamily.Dragon;
				}
				if (_Value>=34 && _Value < 38) {
					return MahFamily.Flower;
				}
				if (_Value>=38 && _Value < 42) {
					return MahFamily.Seasons;
                }
                    return MahFamily.None;
            }
        }

        /// <summary>
        /// Gives the 1-based rank inside the family, using the same ranges as Family. For example
        /// 12 gives 12 - 9 + 1 = 4 in Bamboo, 32 gives 2 among the dragons, and out-of-range values
        /// give 0.
        /// </summary>
        public int PosInFamily {
            get {
				if (_Value>=0 && _Value < 9) {
					return _Value + 1;
				}
				if (_Value>=9 && _Value < 18) {
					return _Value - 9 + 1;
				}
				if (_Value>=18 && _Value < 27) {
					return _Value - 18 + 1;
				}
				if (_Value>=27 && _Value < 31) {
					return _Value - 27 + 1;
				}
				if (_Value==31) {
					return 1;
				}
				if (_Value==32) {
					return 2;
				}
				if (_Value==33) {
					return 3;
                }
                    if (_Value >= 34 && _Value < 38)
				{
					return _Value - 34 + 1;
				}
				if (_Value>=38 && _Value < 42) {
					return _Value - 38 + 1;
                    }
                    return 0;
            }
        }
        
		/// <summary>
		/// Picks the gradient index used by OnDraw. Only when DifferentTextures is 5 is the
		/// assigned value used: negatives become 0 and values above 4 wrap with % 4, so 6 becomes 2
		/// and 5 becomes 1. Otherwise the assignment is replaced by DifferentTextures itself.
		/// </summary>
		public int TextureType { 
            get { return _TextureType; }
            set {
                if (_DifferentTextures == 5)
                {
                    _TextureType = value;
                    if (_TextureType < 0)
                        _TextureType = 0;
                    if (_TextureType > 4)
                        _TextureType %= 4;
                }
                else
                    _TextureType = _DifferentTextures;
                Invalidate ();   
            }
        }
        
        /// <summary>
        /// Changing this does not affect existing tiles until their TextureType is assigned again.
        /// </summary>
        public static int DifferentTextures {
            get { 
                return _DifferentTextures;
            }
            set {
                    _DifferentTextures = value;
            }
        }
        
        /// <summary>
        /// Persisted in settings under "MahDLevel" with a default of 2; values outside 0 to 2 are
        /// not saved.
        /// </summary>
        public static int DifLevel {
            get { 
                return mUtils.mSettings.LoadInt ("MahDLevel", 2);
            }
            set {
                if (value >= 0 && value <= 2)
                    mUtils.mSettings.SaveInt ("MahDLevel", value);
            }
        }
        
        /// <summary>
        /// Shares Visibility with Hidden: whichever of the two was assigned last decides whether
        /// the tile shows, so clearing one while the other is true still makes the view Visible.
        /// </summary>
        public bool Disabled { 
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

        public bool Hidden {
            get { return hidden; }
            set
            {
                hidden = value;
                Visibility = hidden ? ViewStates.Invisible : ViewStates.Visible;
            }
        }

        /// <summary>
        /// Null becomes an empty string, which OnDraw treats as no marker.
        /// </summary>
        public string Marker {
            get { return marker; }
            set {
                if (value == null)
                    marker="";
                else
                    marker = value;
                Invalidate ();
            }
        }

        /// <summary>
        /// Does not Invalidate. The glyph text is rebuilt by settexts on the next OnDraw, and the
        /// cleared marker disappears only when the view next redraws.
        /// </summary>
        public void Clear()
        {
            marker = "";
            tim = null;
        }

        /// <summary>
        /// Negative values, including the default -1, keep the current value and only force a
        /// redraw; the Value setter goes through here too.
        /// </summary>
        public void set (int s=-1)
        {
            if (s >= 0)
                _Value = s;
            Invalidate ();
        }
        public int Value { get { return _Value;} set { set(value); } }

        /// <summary>
        /// Reapplies the current size through Set, which skips rebuilding the gradients when the
        /// size is unchanged.
        /// </summary>
        public void Size ()
        {
            Size (_Width, _Height);                
        }
        /// <summary>
        /// Returns without any change when w is NaN; otherwise each float is truncated by the int
        /// cast.
        /// </summary>
        public void Size(float w, float h, int x = -1, int y = -1)
        {
            if (Single.IsNaN (w))
                return;
            Set((int)w, (int)h, x, y);
        }

        /// <summary>
        /// Only the classic type turns the glyph flag on; other types leave timVisibility as it
        /// was.
        /// </summary>
        protected void VisFromType ()
        {
            var tt = GetCardType ();

            switch (tt) {
            case MahType.classic:
                timVisibility = true;
                break;
            }
        }
        /// <summary>
        /// For classic tiles the glyph is the character at code 32 + value in the tile font, so
        /// value 5 gives code 37; other types keep the previous text.
        /// </summary>
        private void settexts ()
        {
            var type = GetCardType ();
            
            switch (type) {
                case MahType.classic:
                    char c = ' ';
					c = (char)(c + _Value);
                    tim = c.ToString ();
                    break;
            }
        }
        
		/// <summary>
		/// Picks the glyph colour using the same ranges as Family; values outside 0 to 41 fall back
		/// to black.
		/// </summary>
		Color MahColor ()
        {
			Color r = Color.Black;
			if (_Value >= 0 && _Value < 9) {
				r = mhcolors[0];
			}
			if (_Value>=9 && _Value < 18) {
				r = mhcolors[1];
			}
			if (_Value>=18 && _Value < 27) {
				r = mhcolors[2];
			}
			if (_Value>=27 && _Value < 31) {
				r = mhcolors[3];
			}
			if (_Value==31) {
				r = mhcolors[4];
			}
			if (_Value==32) {
				r = mhcolors[5];
			}
			if (_Value==33) {
				r = mhcolors[6];
			}
			if (_Value>=34 && _Value < 38) {
				r = mhcolors[7];
			}
			if (_Value>=38 && _Value < 42) {
				r = mhcolors[8];
			}
			return	r;	
        }
        /// <summary>
        /// Size fractions cached by SetParams; the ii fields follow the smaller side, and ii sets
        /// the glyph size in OnDraw.
        /// </summary>
        int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12, ii, ii2, ii4, ii6, ii8, ii10, ii12;
        /// <summary>
        /// Ignores the parent's measure specs and always reports the size set through Set.
        /// </summary>
        protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
        {
            base.SetMeasuredDimension(_Width, _Height);
        }

        /// <summary>
        /// Paint order matters: the shadow rectangle is offset by _tz and drawn first, the face
        /// covers its top-left part, the selection tint goes over the face, and the glyph and
        /// marker come last. For width 80 and height 100 with _tz set from that width, _tz is 5,
        /// the shadow runs from (5,5) to (80,100), the face from (0,0) to (75,95), and the corner
        /// radius is 8.
        /// </summary>
        protected override void OnDraw (Canvas canvas)
        {
            VisFromType ();
            settexts ();

			// The painter is rebound to the new canvas on every draw; this Save pairs with the
			// Restore at the end.
			painter.SetCanvas (canvas);

			painter.Left = 0;
			painter.Right = 0;
			painter.Top = 0;
			painter.Bottom = 0;
			painter.Save ();

			CardPainter.CPMargin ma = new CardPainter.CPMargin (_tz, _tz, _Width, _Height);
			// (float)(_Width/10) divides as integers first, so width 85 gives radius 8.
			painter.Draw(ma, (float)(_Width/10), Color.DarkGray, null);

			CardPainter.CPMargin ma2 = new CardPainter.CPMargin (0, 0, _Width-_tz, _Height-_tz);
            // Needs lgb to be built, which happens in SetParams, and _TextureType to be between 0
            // and 4.
            painter.Draw (ma2, (float)(_Width / 10), Color.Gray, lgb [_TextureType]);
			if (selected > 0) {
				// Translucent alpha-85 tint, inset by one pixel and laid over the face gradient.
				painter.Draw (ma2, (float)(_Width / 10), Color.Gray, new LinearGradient (ma2.l+1, ma2.t+1, ma2.r-1, ma2.b-1, Color.Argb(85,68,170,170), Color.Argb(85, 255, 34, 34), Shader.TileMode.Clamp));
			}

			MahType type = GetCardType ();
			switch (type) {
			case MahType.classic:
				// The glyph is drawn at size ii, the smaller side, centred in the face rectangle.
				painter.Draw (tim, ii, MahColor(), _typeface, LayoutRules.CenterInParent, LayoutRules.CenterVertical, LayoutRules.CenterInParent, 0, ma2, false);
				break;
			}

			if (marker.Length>0)
				painter.Draw (marker, ii, markercolor, _typeface, LayoutRules.CenterInParent, LayoutRules.CenterVertical, LayoutRules.CenterInParent, 0, null, false);
			painter.Restore ();
        }
        /// <summary>
        /// Recomputes everything derived from size and position. ii takes the smaller side, or the
        /// height when both are equal, so 80x100 gives ii 80 and ii2 40. It also rewrites the
        /// static _tz. In a RelativeLayout the tile is pinned top-left with margins _X and _Y;
        /// under any other parent only the existing params' width and height change, so _X and _Y
        /// have no effect there. Gradients are rebuilt when the size changed or when none exist
        /// yet.
        /// </summary>
        private void SetParams(bool cupdated = true)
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
            _tz = _Width / 16;
            if (Parent is RelativeLayout)
            {	
                var rl = new RelativeLayout.LayoutParams(_Width, _Height);
                rl.AddRule(LayoutRules.AlignParentLeft);
                rl.AddRule(LayoutRules.AlignParentTop);
                rl.TopMargin = _Y;
                rl.LeftMargin = _X;
                LayoutParameters = rl;
            }
            else
            {
                // Without a parent, the layout params are left alone.
                if (Parent != null)
                {	
                    LayoutParameters.Width = _Width;
                    LayoutParameters.Height = _Height;
                }
            }
            if (cupdated || lgb == null)
                makegradients();
            Invalidate();
        }


        /// <summary>
        /// The setter acts only on a real change, and then rebuilds the gradients.
        /// </summary>
        public int xWidth { get { return _Width;} set {
                if (_Width != value) {
                    _Width = value;
                    SetParams ();
                }
            } }
        public int xHeight { get { return _Height; } set {
                if (_Height != value) {
                    _Height = value;
                    SetParams ();
                }
            } }
        /// <summary>
        /// The position setters always relayout, but pass false so the gradients are not rebuilt.
        /// </summary>
        public int xX { get { return _X; } set { _X = value; SetParams(false); } }
        public int xY { get { return _Y; } set { _Y = value; SetParams(false); } }

        /// <summary>
        /// Truncates each argument, so -1f still means keep the current value.
        /// </summary>
        public void Set(float w = -1, float h = -1, float x = -1, float y = -1)
        {
            Set ((int)w, (int)h, (int)x, (int)y);
        }
        /// <summary>
        /// -1 means keep. When both sizes are given, they are applied, and the gradients rebuilt,
        /// only if they differ. When one size is given, the other comes from the card ratio through
        /// hw or wh, and the gradients are always rebuilt. A negative x or y keeps the position.
        /// With all four at -1 the method returns without touching the layout.
        /// </summary>
        public void Set (int w=-1, int h=-1, int x=-1, int y=-1)
        {
            if (w == -1 && h == -1 && x == -1 && y == -1)
                return;

            bool cupdated = false;
            if (w >= 0 && h >= 0)
            {
                if (_Width != w || _Height != h)
                {
                    _Width = w;
                    _Height = h;
                    cupdated = true;
                }
            }
            if (w >= 0 && h == -1)
            {
                _Width = w;
                _Height = hw (w);
                cupdated = true;
            }
            if (w == -1 && h >= 0)
            {
                _Width = wh (h);
                _Height = h;
                cupdated = true;
            }

            if (x >=0)
                _X = x;
            if (y >=0)
                _Y = y;
            SetParams(cupdated);
        }


		/// <summary>
		/// Derives a width from a height using the current type's wtoh ratio, truncated; with a
		/// ratio of 0.8, height 100 gives 80.
		/// </summary>
		public static int wh (int h)
		{
            return (int)(h * ths [(int)GetSCardType ()].wtoh);
		}
        /// <summary>
        /// Inverse of wh, dividing the width by the ratio; because both directions truncate,
        /// hw(wh(h)) can come out below h.
        /// </summary>
        public static int hw (int w)
        {
            return (int)(w / ths [(int)GetSCardType ()].wtoh);
        }

        /// <summary>
        /// Precedence: this tile's typeoverride, then the static override, then the static type.
        /// </summary>
        public MahType GetCardType ()
        {
            if (typeoverride != MahType.none)
                return typeoverride;
            return GetSCardType ();
        }
        public static MahType GetSCardType ()
        {
            if (staticoverride != MahType.none)
                return staticoverride;
            return type;
        }

        /// <summary>
        /// Loads the font if needed, assigns a fresh Id, creates this tile's painter and gesture
        /// detector, and subscribes the click, long-click, drag and attach handlers. The value goes
        /// through set, so a negative s leaves it unchanged.
        /// </summary>
        public void Init (int s)
        {
            setlists ();
            tim = "";
            Id = ++xId;
            painter = new CardPainter (Card._Activity, Card._Activity.Resources.DisplayMetrics);
            
            Value = s;

            mahListener mm = new mahListener();
			mm.owner = this;
			_detector = new GestureDetector (mm);


            LongClick += Card_LongClick;
            Click += Card_Click;
            Drag += Card_Drag;
            ViewAttachedToWindow += Card_ViewAttachedToWindow;
        }

        /// <summary>
        /// While the tile is active, the gesture detector sees each event first. Only when it
        /// reports the event handled, as after a swipe, is base processing skipped for that event;
        /// that base processing is what raises Click and LongClick.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (active && _detector.OnTouchEvent(e))
                return true;
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// The first click, or a click more than 250 ms after the recorded time, records the time
        /// and raises Tap. A click within 250 ms raises DTap without updating the recorded time, so
        /// further clicks within 250 ms of that first click also count as DTap. For example, clicks
        /// at 1000, 1200 and 1300 ms give Tap, DTap and then Tap.
        /// </summary>
        private void Card_Click(object sender, EventArgs e)
        {
            if (!active)
                return;
            if (IsDTapAllowed)
            {
                long currentTime = JavaSystem.CurrentTimeMillis();
                if (previousClickTime == 0 || (currentTime - previousClickTime) > doubletaptime)
                {
                    previousClickTime = currentTime;
                    if (previousClickTime != 0)
                        stateupdated(this, new MahArgs(MahAction.Tap, Point0));
                }
                else
                    stateupdated(this, new MahArgs(MahAction.DTap, Point0));
            }
            else
                stateupdated(this, new MahArgs(MahAction.Tap, Point0));
        }

        /// <summary>
        /// Repaints once the view is attached, so the tile shows its current state.
        /// </summary>
        void Card_ViewAttachedToWindow (object sender, View.ViewAttachedToWindowEventArgs e)
        {
            Invalidate ();
        }

        /// <summary>
        /// Only drop zones take part. On Started the drag is accepted if the local state is not a
        /// tile, or if the board marks the dragged tile as a target for pd or for this tile;
        /// returning false here drops this view from the rest of that drag. On Drop the clip text,
        /// which Card_LongClick sets to the dragged tile's Id, is compared with this Id so dropping
        /// a tile on itself does nothing. Otherwise the dragged tile's owner starts the drop event
        /// with the drop point in this view.
        /// </summary>
        private void Card_Drag (object sender, Android.Views.View.DragEventArgs e)
        {
            if (!IsDropZone)
                return;
            Mah c = e.Event.LocalState as Mah;
            var action = e.Event.Action;
            switch (action)
            {
                case DragAction.Started:
                    bool r = (c == null);
                    if (Data.board != null && c != null)
                        if ((pd != null && Data.board.IsTarget(c, pd)) || Data.board.IsTarget(c, this))
                            r = true;
                    e.Handled = r;
                    break;
                case DragAction.Drop:
                    e.Handled = true;
                    if (e.Event.ClipData.GetItemAt(0).Text != Id.ToString() && c != null && c.pd != null)
                        c.pd.StartDropEvent(c, new Point((int)e.Event.GetX(), (int)e.Event.GetY()), pd, this);
                    break;
                case DragAction.Ended:
                    e.Handled = true;
                    break;
                case DragAction.Location:
                    break;
                case DragAction.Entered:
                    break;
                case DragAction.Exited:
                    break;
            }
        }

        /// <summary>
        /// Needs the tile to be active, a board and an owner pd. When the board allows moving this
        /// tile, a drag starts with this tile as local state and its Id as clip text, using
        /// StartDragAndDrop with an opaque shadow from API 24 and the older StartDrag before that.
        /// When moving is not allowed, a LongTap is raised instead.
        /// </summary>
        private void Card_LongClick(object sender, View.LongClickEventArgs e)
        {
            if (!active)
                return;
            if (Data.board != null)
                if (pd != null)
                {
                    if (Data.board.ForMove(this))
                    {
                        ClipData dd = Android.Content.ClipData.NewPlainText("_Value", Id.ToString());
                        if ((int)Build.VERSION.SdkInt >= 24)
                            StartDragAndDrop(dd, new DragShadowBuilder(this), this, DragFlagOpaque);
                        else
                            StartDrag(dd, new DragShadowBuilder(this), this, 0);
                    }
                    else
                        stateupdated(this, new MahArgs(MahAction.LongTap, Point0));
                }
        }

        /// <summary>
        /// Slides the view by (x1 - x, y1 - y) and, when the animation ends, takes the value that
        /// set had when Move was called. FillAfter is false, so the view jumps back to its place
        /// showing the new value. The parameter set hides the set method, hence this.set in the
        /// handler.
        /// </summary>
        public void Move(float x, float x1, float y, float y1, int duration, Mah set)
        {
            int rt = set.Value;
            TranslateAnimation ar = new TranslateAnimation(0, x1 - x, 0, y1 - y);
            ar.Duration = (long)duration;
            ar.FillAfter = false;
            AnimationSet s = new AnimationSet(true);
            s.AddAnimation(ar);
            s.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) =>
            {
                this.set(rt);
            };
            StartAnimation(s);
        }

        /// <summary>
        /// Moves one tile width or height in the given direction, and None does nothing; for
        /// example, Left from _X 100 with width 80 animates to 20.
        /// </summary>
        public void Shi(Direction dir, int duration, Mah set)
        {
            switch (dir)
            {
                case Direction.Left:
                    Move(_X, _X - _Width, _Y, _Y, duration, set);
                    break;
                case Direction.Right:
                    Move(_X, _Width + _X, _Y, _Y, duration, set);
                    break;
                case Direction.Up:
                    Move(_X, _X, _Y, _Y - _Height, duration, set);
                    break;
                case Direction.Down:
                    Move(_X, _X, _Y, _Height + _Y, duration, set);
                    break;
            }
        }

        /// <summary>
        /// Uses the view property animator, so unlike Move the translation remains after the
        /// animation ends.
        /// </summary>
        public void FakeMove(float toX,  float toY, long duration)
        {
            Animate().TranslationX(_X).TranslationXBy(toX - _X).TranslationY(_Y).TranslationYBy(toY - _Y).SetDuration(duration).Start();
        }

        /// <summary>
        /// Turns scroll gestures into at most one Swip per touch and reports it to the owner.
        /// </summary>
        private class mahListener : GestureDetector.SimpleOnGestureListener
        {
            public Mah owner;
            private const int SWIPE_THRESHOLD = 8;
            private const int SWIPE_VELOCITY_THRESHOLD = 8;
            /// <summary>
            /// Static, so it is shared by the listeners of all tiles; OnDown clears it and the
            /// first detected swipe sets it.
            /// </summary>
            private static bool StopSwipe;

            /// <summary>
            /// Returns the base result, which is false for SimpleOnGestureListener, so down events
            /// still reach the view's click handling.
            /// </summary>
            public override bool OnDown(MotionEvent e)
            {
                owner.Point0.X = (int)e.GetX();
                owner.Point0.Y = (int)e.GetY();
                StopSwipe = false;
                return base.OnDown(e);
            }

            /// <summary>
            /// Uses the total movement since touch down, from e1 to e2, to pick the dominant axis,
            /// and needs more than 8 pixels along it: diffX 12 with diffY -5 gives Right. A tie
            /// goes to the vertical axis. The event carries the latest scroll step, distanceX and
            /// distanceY, rather than the total, together with the direction.
            /// </summary>
            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                bool swiped = false;
                float diffY = e2.GetY() - e1.GetY();
                float diffX = e2.GetX() - e1.GetX();
                if (!owner.active || !shift || StopSwipe)
                    return base.OnScroll(e1, e2, distanceX, distanceY);

                Direction dir = Direction.None;
                if (System.Math.Abs(diffX) > System.Math.Abs(diffY))
                {
                    if (System.Math.Abs(diffX) > SWIPE_THRESHOLD)
                        dir = diffX > 0 ? Direction.Right : Direction.Left;
                }
                else if (System.Math.Abs(diffY) > SWIPE_THRESHOLD)
                    dir = diffY > 0 ? Direction.Down : Direction.Up;

                if (dir != Direction.None)
                {
                    owner.stateupdated?.Invoke(owner, new MahArgs(MahAction.Swip, new Point((int)distanceX, (int)distanceY), dir));
                    StopSwipe = true;
                    swiped = true;
                }
                return swiped || base.OnScroll(e1, e2, distanceX, distanceY);
            }
        }
    }
}
