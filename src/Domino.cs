/*
 * Models a domino tile as a custom Android View that holds a top and bottom value, draws itself
 * through a CardPainter and turns touches into game events. Touches reach a GestureDetector whose
 * listener either starts a drag or reports a swipe, while the Click and LongClick handlers report
 * taps, double taps and long taps through the stateupdated event as DominoArgs. Drag events arrive
 * at every tile: the dragged tile dims itself, and drop-zone tiles ask Data.board whether to
 * accept the tile and pass accepted drops to the dragged tile's Dominos group. Size and position
 * go through Set, which recomputes the layout fractions, the shared static gradients and the
 * layout parameters that OnDraw relies on. Tiles can be saved and restored as a
 * "top;bottom;selected" string or as one packed byte.
 */
using System;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Animation;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Util;
using Java.Interop;
using System.Linq;
using Android;
using Android.Content;
using static Android.Views.View;
using Android.Views.Animations;
using DragEventArgs = Android.Views.View.DragEventArgs;
using AndroidUri = Android.Net.Uri;
using Android.Webkit;
using Android.Transition;
using Android.Content.Res;

namespace fenmevan
{
    /// <summary>
    /// A tile view that must be built after Card._Activity is set, because every non-JNI
    /// constructor and Init use it as the context and as the asset source.
    /// </summary>
    public class Domino : View
    {
        /// <summary>
        /// When false, OnTouchEvent skips the gesture detector and the click and long-click
        /// handlers return early, so the tile raises no game events.
        /// </summary>
        public bool active = true;

        public int zpos = 0;

        private int _Width, _Height, _X, _Y;
        /// <summary>
        /// Enables the Tap/DTap split in Card_Click; when false every click is reported as a single
        /// Tap.
        /// </summary>
        public bool IsDTapAllowed = true;
        /// <summary>
        /// Group this tile belongs to; drags start only when it is set, and drops are handed to the
        /// dragged tile's group.
        /// </summary>
        public Dominos pd;
        public int Bonus = 0;
        public int posY;
        /// <summary>
        /// Per-tile type that takes precedence over staticoverride and type in GetCardType;
        /// DominoType.none means no override.
        /// </summary>
        public DominoType typeoverride = DominoType.none;

        /// <summary>
        /// Lets a face-down tile still raise tap, double-tap and long-click events.
        /// </summary>
        public bool activeback = false;
        public int row = 0;
        public int col = 0;

        public delegate void AnimationEndHandler(object sender, object anymation);
        public delegate void StateUpdatedHandler(object sender, DominoArgs e);

        /// <summary>
        /// Turns raw gestures on one tile into either a drag start or a single swipe event per
        /// gesture, depending on the static shift flag.
        /// </summary>
        public class GestureListener : GestureDetector.SimpleOnGestureListener
        {
            public Domino owner;
            /// <summary>
            /// Tile being dragged, shared across all listeners; Card_Drag falls back to it when the
            /// drag event carries no local state.
            /// </summary>
            public static Domino CurrentDrag;
            /// <summary>
            /// Pixel distance from the down point that a scroll must exceed on its dominant axis
            /// before it counts as a swipe.
            /// </summary>
            private const int SWIPE_THRESHOLD = 8;
            private const int SWIPE_VELOCITY_THRESHOLD = 8;

            /// <summary>
            /// Static, so it is shared by every tile; it keeps one gesture from reporting several
            /// swipes until the next OnDown clears it.
            /// </summary>
            private static bool StopSwipe = false;

            /// <summary>
            /// Remembers where the finger went down, so later Tap, DTap and LongTap events report
            /// this point.
            /// </summary>
            public override bool OnDown(MotionEvent e)
            {
                // Point0 is a private field of the enclosing Domino; a nested class may access it.
                owner.Point0.X = (int)e.GetX();
                owner.Point0.Y = (int)e.GetY();
                // A new gesture clears the lock set by an earlier swipe.
                GestureListener.StopSwipe = false;

                return base.OnDown(e);
            }

            /// <summary>
            /// With shift off, scrolling can only start a drag; with shift on, it reports at most
            /// one directional swipe per gesture.
            /// </summary>
            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                bool result = false;
                // Totals are measured from the down event e1, not from the last scroll step, so
                // slow drags still reach the threshold.
                float diffY = e2.GetY() - e1.GetY();
                float diffX = e2.GetX() - e1.GetX();

                // Inactive tiles and gestures that have already swiped fall through to default
                // handling.
                if (owner.active == false || GestureListener.StopSwipe)
                {
                    return base.OnScroll(e1, e2, distanceX, distanceY);
                }

                // When shift is off, this branch always returns, so the swipe code below runs only
                // while shift is true.
                if (shift == false)
                {
                    // This if has no braces, so it governs the whole drag-start block below; a
                    // nonzero AlwaysLongMove leaves dragging to the long-click path.
                    if (Data.AlwaysLongMove == 0)

                        if ((owner._back == false) && (Data.board != null) && (owner.pd != null) && (Data.board.ForMove(owner)) && (owner.pd.IsSimpleMoveEnabled))
                        {
                            // The clip text carries the tile's view Id, which a drop target
                            // compares with its own Id to ignore drops onto itself.
                            ClipData mData = ClipData.NewPlainText("ID", owner.Id.ToString());
                            CurrentDrag = null;
                            // Unlike the long-click path, this also stores the tile in CurrentDrag
                            // as a fallback for Card_Drag.
                            CurrentDrag = owner;
                         
                                // API 24 and later use StartDragAndDrop with an opaque shadow;
                                // older systems use the earlier StartDrag call with no flags.
                                if ((int)Build.VERSION.SdkInt >= 24)
                                {
                                    owner.StartDragAndDrop(mData, new DragShadowBuilder(owner), owner, (int)DragFlags.Opaque);

                                }
                                else owner.StartDrag(mData, new DragShadowBuilder(owner), owner, 0);
                            // Consuming the scroll keeps the detector from treating the same
                            // movement as anything else.
                            return true;

                        }
                    // Reached when any drag precondition fails; no swipe is reported in this mode.
                    return base.OnScroll(e1, e2, distanceX, distanceY);
                }

                // The larger absolute offset decides the axis. For example, diffX = 12 and diffY =
                // 3 is horizontal, and because 12 > 8 and diffX is positive, Right is reported.
                if (Math.Abs(diffX) > Math.Abs(diffY)) // ngang
                {
                    if (Math.Abs(diffX) > GestureListener.SWIPE_THRESHOLD)
                    {
                        // The Point in the event holds the last step's distanceX/distanceY from
                        // the detector, not the total offset used to pick the direction.
                        if (diffX > 0)
                            owner.stateupdated?.Invoke(owner, new DominoArgs(DominoAction.Swip, new Point((int)distanceX, (int)distanceY), Direction.Right));
                        else
                            owner.stateupdated?.Invoke(owner, new DominoArgs(DominoAction.Swip, new Point((int)distanceX, (int)distanceY), Direction.Left));

                        // Blocks further swipe reports until the next OnDown.
                        GestureListener.StopSwipe = true;
                        result = true;

                    }
                }
                else if (Math.Abs(diffY) > GestureListener.SWIPE_THRESHOLD)
                {
                    // Screen Y grows downward, so a positive diffY is reported as Down.
                    if (diffY > 0)
                        owner.stateupdated?.Invoke(owner, new DominoArgs(DominoAction.Swip, new Point((int)distanceX, (int)distanceY), Direction.Down));
                    else
                        owner.stateupdated?.Invoke(owner, new DominoArgs(DominoAction.Swip, new Point((int)distanceX, (int)distanceY), Direction.Up));

                    GestureListener.StopSwipe = true;
                    result = true;

                }
                // Returns true only when a swipe was reported in this call; otherwise the default
                // handler decides.
                return result ? true : base.OnScroll(e1, e2, distanceX, distanceY);
            }
        }

        /// <summary>
        /// Seed for view Ids; Init raises it before each assignment, so the first tile gets
        /// 19100002 and later tiles count upward.
        /// </summary>
        private static int xId = 19100001;
        /// <summary>
        /// Loaded lazily by setlists and shared by all tiles for drawing every glyph.
        /// </summary>
        public static Android.Graphics.Typeface _typeface = null;
        public static int BigMode = 0;
        public static int HiddenRange = 7;
        public static bool SAnimation = true;
        public static int DifferentColors = 0;
        public static string otag = "";
        /// <summary>
        /// Global mode switch read by every GestureListener: false makes scrolling start drags,
        /// true makes it report swipes.
        /// </summary>
        public static bool shift = false;

        /// <summary>
        /// Per-type look: width-to-height ratio, face text color, back glyph color, two contour
        /// colors and the accent color. It is indexed by the integer value of the card type, so the
        /// entry order must follow DominoType's numeric order.
        /// </summary>
        public static thItem[] ths = new thItem[]
        {
                new thItem (0.620, Color.Black, Color.LightGray, Color.LightGray, Color.Gray, Color.Orange), // Grey
                new thItem (0.613, Color.White, Color.DarkGray, Color.DarkGray, Color.Argb(255, 64, 64, 64), Color.Orange), // White
                new thItem (0.620, Color.Argb(190, 0, 0, 0), Color.Argb(190, 0, 0, 0), Color.Argb(255, 218, 194, 194), Color.Argb(255, 160, 90, 90), Color.White), // Black
                new thItem (0.800, Color.Black, Color.LightGray, Color.LightGray, Color.Gray, Color.Orange), // VP
                new thItem (0.613, Color.Argb(128, 255, 0, 0), Color.White, Color.White, Color.Argb(255, 27, 10, 10), Color.Argb(200,255, 255, 255)) // Red


                };


        /// <summary>
        /// Global default type, used when neither the per-tile nor the static override is set.
        /// </summary>
        public static DominoType type = DominoType.small;
        public static DominoType staticoverride = DominoType.none;
        protected static string textim = "=";
        /// <summary>
        /// Glyph tables indexed by the pip values; settexts reads only ranges, so top and bottom
        /// values must stay within 0..7 to avoid an index error.
        /// </summary>
        public static string[] ranges = null;
        public static string[] ranges2 = null;
        private static int _DisableMode = 0;
        public static float ESOpa = 0.30f;
        /// <summary>
        /// Down point of the current gesture, written by GestureListener.OnDown and sent with tap
        /// events.
        /// </summary>
        private Android.Graphics.Point Point0 = new Android.Graphics.Point();

        /// <summary>
        /// Outline offset, equal to width/16. It is static, so whichever tile last ran SetParams
        /// sets the contour offset for every tile drawn afterward.
        /// </summary>
        public static int _tz = 0;
        /// <summary>
        /// Six face and back gradients shared by all tiles and rebuilt from the current tile's size
        /// by makegradients.
        /// </summary>
        private static LinearGradient[] lgb = null;

        /// <summary>
        /// Hit rectangles built by MakeRect: the plain bounds plus versions stretched upward or
        /// downward.
        /// </summary>
        public Android.Graphics.Rect rorig, rtop, rbottom;

        /// <summary>
        /// dtop and dbottom are the tile's two values; selected is nonzero while the tile is
        /// selected.
        /// </summary>
        protected int dtop, dbottom, selected;
        int shadow = 0;
        public bool IsDropZone;
        /// <summary>
        /// Face-down flag; while set, OnDraw shows only the back design and taps need activeback.
        /// </summary>
        protected bool _back = false;
        protected string ttop, tbottom, tmiddle, tback;
        protected bool ttopVisibility, tbottomVisibility, tmiddleVisibility, tbackVisibility;

        /// <summary>
        /// Builds the three rectangles at (x, y) from the current size. For example, width 60 and
        /// height 98 at (10, 20) give rtop a top of 20 - 20 = 0 and rbottom a bottom of 20 + 98 +
        /// 32 = 150. The upward stretch uses width/3 while the downward one uses height/3.
        /// </summary>
        public void MakeRect(int x, int y)
        {
            rorig = new Android.Graphics.Rect(x, y, x + _Width, y + _Height);
            rtop = new Android.Graphics.Rect(x, y - _Width / 3, x + _Width, y + _Height);
            rbottom = new Android.Graphics.Rect(x, y, x + _Width, y + _Height + _Height / 3);

        }


        /// <summary>
        /// Any nonzero value switches OnDraw to the alternate contour offset; setting it schedules
        /// a redraw.
        /// </summary>
        public int Shadow
        {
            get
            {
                return shadow;
            }
            set
            {
                shadow = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Resolution order: per-tile typeoverride, then the static override, then the static
        /// default.
        /// </summary>
        public DominoType GetCardType()
        {
            if (typeoverride != DominoType.none) return typeoverride;
            return GetSCardType();
        }

        /// <summary>
        /// Ignores the per-tile override, so the static wh/hw helpers size every tile by the global
        /// type.
        /// </summary>
        public static DominoType GetSCardType()
        {
            if (staticoverride != DominoType.none) return staticoverride;
            return type;
        }
        /// <summary>
        /// Swaps the two values in place and redraws.
        /// </summary>
        public void TopBottom()
        {
            set(dbottom, dtop);
        }

        /// <summary>
        /// Converts height to width by the global type's ratio, truncated toward zero; with ratio
        /// 0.800, a height of 100 gives 80.
        /// </summary>
        public static int wh(int h)
        {
            return (int)(h * ths[(int)GetSCardType()].wtoh);
        }

        /// <summary>
        /// Inverse of wh: divides width by the ratio. The int cast truncates, so a round trip
        /// through wh and hw can lose a pixel.
        /// </summary>
        public static int hw(int w)
        {
            return (int)(w / ths[(int)GetSCardType()].wtoh);
        }

        /// <summary>
        /// Same as wh but uses this tile's own type, including typeoverride; Set uses it when only
        /// a height is given.
        /// </summary>
        public int pwh(int h)
        {
            return (int)(h * ths[(int)GetCardType()].wtoh);
        }

        public int phw(int w)
        {
            return (int)(w / ths[(int)GetCardType()].wtoh);
        }


        /// <summary>
        /// Setting TOP changes only the top value; BOTTOM likewise changes only the bottom, because
        /// set ignores -1.
        /// </summary>
        public int TOP
        {
            get { return dtop; }
            set { set(value); }
        }
        public int BOTTOM
        {
            get { return dbottom; }
            set { set(-1, value); }
        }

        /// <summary>
        /// Elevation is applied only on Lollipop and later; on older systems the call does nothing.
        /// </summary>
        public override void SetZ(float z)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Code to run on L devices.
                base.SetZ(z);
            }
        }
        //
        // private attributes:
        //
        private CardPainter painter;
        /// <summary>
        /// Disabled and hidden both drive the one Visibility property, so the view follows
        /// whichever of the two was set last.
        /// </summary>
        private bool _disabled = false;

        private bool hidden;
        private bool accented = false;


        // class attributes to perform layout:

        private int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12, ii, ii2, ii4, ii6, ii8, ii10, ii12;

        /// <summary>
        /// Built in Init with a GestureListener bound to this tile; OnTouchEvent feeds it every
        /// touch while the tile is active.
        /// </summary>
        private Android.Views.GestureDetector _detector;
        /// <summary>
        /// Time of the last click reported as a single Tap; 0 means no click yet.
        /// </summary>
        private long previousClickTime = 0;
        /// <summary>
        /// Maximum gap between two clicks for the second to count as a double tap.
        /// </summary>
        private const int doubletaptime = 250; //milliseconds



        // 
        // Decorations
        // 

        public bool Disabled
        {
            // Setting this also toggles view visibility; it is bit 0x40 in ToByte.
            get { return _disabled; }
            set
            {
                _disabled = value;
                if (_disabled == true)
                {
                    Visibility = ViewStates.Invisible;
                }
                else
                {
                    Visibility = ViewStates.Visible;
                }
            }
        }



        /// <summary>
        /// Global setting that is only stored and returned here.
        /// </summary>
        public static int DisableMode
        {
            get { return _DisableMode; }
            set { _DisableMode = value; }
        }



        /// <summary>
        /// Hides the view without changing its values, selection or disabled flag.
        /// </summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                hidden = value;
                if (hidden == true) Visibility = ViewStates.Invisible;
                else Visibility = ViewStates.Visible;
            }
        }

        // -----------------------------------------------------------------------------
        // public method: Marker GET and SET (text drawn over the card) 
        // -----------------------------------------------------------------------------

        protected string marker = "";
        /// <summary>
        /// Color used by OnDraw for the marker text drawn centered over the face.
        /// </summary>
        public Color markercolor = Color.Green;

        /// <summary>
        /// A null value is stored as an empty string so OnDraw can read marker.Length without a
        /// null check; setting it redraws.
        /// </summary>
        public string Marker
        {
            get
            {
                return marker;
            }
            set
            {
                if (value == null)
                {
                    marker = "";
                }
                else
                {
                    marker = value;
                }
                Invalidate();
            }
        }
        /// <summary>
        /// Clears the marker without calling Invalidate, so the old marker stays on screen until
        /// something else redraws the tile.
        /// </summary>
        public void Clear()
        {
            marker = "";
        }


        /// <summary>
        /// Orders tiles by top value first, then by bottom: 3/5 gives (3+1)*100+5 = 405 and 2/6
        /// gives 306, so the result is 99. Any non-Domino compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Domino)
            {
                Domino other = (Domino)obj;
                int tval = (this.dtop + 1) * 100 + dbottom;
                int oval = (other.dtop + 1) * 100 + other.dbottom;
                return (tval - oval);
            }
            return 0;
        }

        // -----------------------------------------------------------------------------
        // public method: convert to/from string (Q: save/load state) 
        // -----------------------------------------------------------------------------

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Format is "top;bottom;selected", for example "3;5;1" for a selected 3/5 tile;
            // FromString reads the same layout.
            result.AppendFormat("{0};{1};{2}", dtop, dbottom, selected);
            return result.ToString();
        }

        /// <summary>
        /// Returns false when there are fewer than three fields or a field fails to parse; fields
        /// after the third are ignored.
        /// </summary>
        public bool FromString(string s)
        {
            string[] sv = s.Split(';');

            if (sv.Count() < 3)
            {
                return false;
            }

            // set runs before the selection field is parsed, so a bad third field returns false
            // with the two values already applied.
            try
            {
                set(Convert.ToInt32(sv[0]), Convert.ToInt32(sv[1]));
                IsSelected = Convert.ToInt32(sv[2]) == 1 ? true : false;
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Renders the view at its current logical width and height.
        /// </summary>
        public Bitmap GetBitmap(bool bak)
        {
            return mUtils.mBitmap.getViewBitmap(this, _Width, _Height);
        }

        /// <summary>
        /// Packs the tile into one byte: bits 0-2 hold bottom, bits 3-5 top, 0x40 Disabled and 0x80
        /// Back. For example, top 5 and bottom 2 give 2 + 40 = 42, or 170 when face down. Values
        /// above 7 would spill into the flag bits.
        /// </summary>
        public byte ToByte()
        {
            return (byte)(BOTTOM + (TOP << 3) + ((Back ? 0x80 : 0)) + ((Disabled ? 0x40 : 0)));
        }

        /// <summary>
        /// Unpacks a ToByte value: (b &amp; 0x38) &gt;&gt; 3 is the top and b &amp; 7 the bottom,
        /// so 170 gives top 5, bottom 2, face down.
        /// </summary>
        public void FromByte(byte b)
        {
            set((b & 0x38) >> 3, b & 0x7);
            Back = (b & 0x80) != 0;
            Disabled = (b & 0x40) != 0;
        }

        /// <summary>
        /// Produces a sort key for DominoComparer; the difference of the two keys gives order.
        /// </summary>
        public int CompareTo(Domino p2, DominoComparisonType comparisonMethod)
        {
            int tval = 0, oval = 0;
            switch (comparisonMethod)
            {

                // The bottom value dominates (times 100), and a top equal to Data.koz adds 5. With
                // koz 2, tile 2/3 scores 2 + 5 + 300 = 307, ahead of 6/3 at 306.
                case DominoComparisonType.Range:
                    tval = dtop + ((Data.koz == dtop) ? 5 : 0) + dbottom * 100;
                    oval = p2.dtop + ((Data.koz == p2.dtop) ? 5 : 0) + p2.dbottom * 100;
                    break;
                // The top value dominates, and a top equal to Data.koz is weighted by 1000 instead
                // of 100. With koz 1, tile 1/4 scores 2*1000 + 4 = 2004, ahead of 6/0 at 700.
                case DominoComparisonType.Suit:
                    tval = ((dtop + 1) * ((dtop == Data.koz) ? 1000 : 100)) + dbottom;
                    oval = ((p2.TOP + 1) * ((p2.TOP == Data.koz) ? 1000 : 100)) + p2.BOTTOM;
                    break;
                // Both keys stay 0, so every pair compares equal.
                case DominoComparisonType.None:
                    break;
            }
            return (tval - oval);
        }

        /// <summary>
        /// Copies only the two values; face, size and selection are unchanged.
        /// </summary>
        public void From(Domino from)
        {
            set(from.TOP, from.BOTTOM);
        }

        /// <summary>
        /// Captures this tile's values before overwriting them, then gives them to the other tile;
        /// both tiles redraw.
        /// </summary>
        public void Swap(Domino to)
        {
            var rt = this.BOTTOM;
            var st = this.TOP;
            this.set(to.TOP, to.BOTTOM);
            to.set(st, rt);
        }

        /// <summary>
        /// The copy gets values and Back but keeps its default size and position, and it needs
        /// Card._Activity like other constructors.
        /// </summary>
        public Domino Copy()
        {
            return new Domino(TOP, BOTTOM) { Back = this.Back };
        }

        /// <summary>
        /// True when the two tiles are the pairs (t1,b1) and (t2,b2) in either assignment, each
        /// pair matching in either orientation.
        /// </summary>
        public bool CompareTo(Domino p2, int t1, int b1, int t2, int b2)
        {
            if ((TOP == t1 && BOTTOM == b1) || (TOP == b1 && BOTTOM == t1))
            {
                if ((p2.TOP == t2 && p2.BOTTOM == b2) || (p2.TOP == b2 && p2.BOTTOM == t2)) return true;
            }

            // Tries the crossed assignment: this tile as the second pair and p2 as the first.
            if ((TOP == t2 && BOTTOM == b2) || (TOP == b2 && BOTTOM == t2))
            {
                if ((p2.TOP == t1 && p2.BOTTOM == b1) || (p2.TOP == b1) && (p2.BOTTOM)==t1) return true;
            }

            return false;
        }

        /// <summary>
        /// Reads as true for any nonzero selected; writing routes through Select or Deselect so the
        /// tile redraws.
        /// </summary>
        public bool IsSelected
        {
            get { return selected == 0 ? false : true; }
            set
            {
                if (value == true) Select(); else Deselect();
            }
        }

        /// <summary>
        /// Marks the tile selected without invalidating, so the highlight shows only on the next
        /// redraw.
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

        /// <summary>
        /// Dims the tile by view alpha without touching selected.
        /// </summary>
        public void Select05()
        {
            this.Alpha = .7f;
        }

        /// <summary>
        /// Makes the tile practically invisible while it stays laid out and keeps receiving
        /// touches.
        /// </summary>
        public void Select001()
        {
            this.Alpha = 0.0000001f;
        }

        /// <summary>
        /// Uses the exact alpha 0.75 as a tag so UnMark can tell its own dimming from other alpha
        /// states.
        /// </summary>
        public void Mark()
        {
            this.Alpha = 0.75f;
        }

        public void UnMark()
        {
            // Restores full opacity only if the alpha is still exactly the Mark value, leaving
            // drag or Select05 dimming alone.
            if (this.Alpha == 0.75f) this.Alpha = 1f;
        }

        /// <summary>
        /// Also resets any alpha dimming to fully opaque.
        /// </summary>
        public void Deselect()
        {
            selected = 0;
            Alpha = 1f;
            Invalidate();
        }

        /// <summary>
        /// Lazy one-time setup of the static glyph tables and font shared by all tiles; Init calls
        /// it before any drawing.
        /// </summary>
        public static void setlists()
        {
            // Each table has 8 entries, so values 0..7 can be indexed.
            if (ranges == null) ranges = new string[] { "A", "B", "C", "D", "E", "F", "G", "" };
            if (ranges2 == null) ranges2 = new string[] { "A", "O", "I", "J", "K", "L", "M", "" };
            // The font is loaded once from the app assets through Card._Activity, which must be
            // set before the first tile exists.
            if (_typeface == null)
            {
                _typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/skdomino.ttf");

            }
        }
        /// <summary>
        /// A negative argument means keep that value, which lets TOP and BOTTOM change one side
        /// only.
        /// </summary>
        public void set(int s = -1, int r = -1)
        {
            if (s >= 0) dtop = s;
            if (r >= 0) dbottom = r;
            Invalidate();
        }
        /// <summary>
        /// Setting the same face again does not trigger a redraw.
        /// </summary>
        public bool Back
        {
            get { return _back; }
            set
            {
                if (_back != value) { _back = value; Invalidate(); }
            }
        }


        /// <summary>
        /// Reapplies the current size; since nothing changes, the gradients are kept but layout
        /// parameters and redraw are redone.
        /// </summary>
        public void Size()
        {
            Size(_Width, _Height);
        }

        /// <summary>
        /// A NaN width is ignored entirely; otherwise the values are truncated and passed to Set
        /// with -1 meaning keep.
        /// </summary>
        public void Size(float w, float h, int x = -1, int y = -1)
        {
            if (Single.IsNaN(w)) return;
            Set((int)w, (int)h, x, y);
        }



        /// <summary>
        /// Runs at the start of every OnDraw and sets Alpha each time, so alpha set elsewhere lasts
        /// only until the next redraw.
        /// </summary>
        protected void VisFromType()
        {
            // A bottom value equal to HiddenRange suppresses all glyphs and draws the tile at 0.3
            // alpha.
            if (BOTTOM == HiddenRange)
            {
                tbottomVisibility = ttopVisibility = tbackVisibility = tmiddleVisibility = false;
                Alpha = 0.3f;
                return;
            }
            Alpha = 1f;
            // Face down shows only the back glyph; face up shows top, middle and bottom.
            if (_back == true)
            {
                tbottomVisibility = ttopVisibility = false;
                tbackVisibility = true;
                tmiddleVisibility = false;

            }
            else
            {
                tbackVisibility = false;
                tbottomVisibility = ttopVisibility = tmiddleVisibility = true;
            }

        }

        /// <summary>
        /// Picks the middle and back glyphs for the current type and looks up the top and bottom
        /// glyphs in ranges. A type outside these four cases leaves the previous texts in place.
        /// </summary>
        private void settexts()
        {
            DominoType types = GetCardType();
            switch (types)
            {
                case DominoType.white:
                    {
                        tmiddle = ":";
                        tback = "%";
                        ttop = ranges[dtop];
                        tbottom = ranges[dbottom];
                        break;
                    }
                case DominoType.black:
                    {
                        tmiddle = textim;
                        tback = "!";
                        ttop = ranges[dtop];
                        tbottom = ranges[dbottom];
                        break;
                    }
                case DominoType.small:
                    {
                        tmiddle = "<";
                        tback = ";";
                        ttop = ranges[dtop];
                        tbottom = ranges[dbottom];
                        break;
                    }
                case DominoType.red:
                    {
                        tmiddle = "";
                        tback = "";
                        ttop = ranges[dtop];
                        tbottom = ranges[dbottom];
                        break;
                    }
            }
        }



        /// <summary>
        /// Builds all shared gradients from this tile's size; they live in a static array, so the
        /// last sized tile defines them for every tile.
        /// </summary>
        private void makegradients()
        {
            // Allocated once; later calls replace the entries in place.
            if (lgb == null) lgb = new LinearGradient[6];
            // Gradients run diagonally from the top-left to (width - _tz, height - _tz), matching
            // the face rectangle drawn by OnDraw.
            lgb[0] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz,
              new int[] {Color.Argb(255, 250,250,250),
                            Color.Argb(255, 255, 255, 255)

                         },
              new float[] { 0.0f, 0.8f }, Shader.TileMode.Clamp);

            lgb[1] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz,
                 new int[] {Color.Argb(255, 10, 12, 11),
                            Color.Argb(255, 0, 0, 0)

                         },
                 new float[] { 0.0f, 0.8f }, Shader.TileMode.Clamp);

            lgb[2] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz,
                  new int[] {mUtils.mExtensions.ToColor(0xFFF07D3C),
                    mUtils.mExtensions.ToColor(0xFFEE783B),
                    mUtils.mExtensions.ToColor(0xFFEC753B),
                    mUtils.mExtensions.ToColor(0xFFE87137),
                    mUtils.mExtensions.ToColor(0xFFE77036),
                    mUtils.mExtensions.ToColor(0xFFE86F36),
                    mUtils.mExtensions.ToColor(0xFFE97037),
                    mUtils.mExtensions.ToColor(0xFFE86F36),
                    mUtils.mExtensions.ToColor(0xFFE97037),
                    mUtils.mExtensions.ToColor(0xFFEE733A),
                    mUtils.mExtensions.ToColor(0xFFF1763D),
                    mUtils.mExtensions.ToColor(0xFFEF743B),
                    mUtils.mExtensions.ToColor(0xFFEB6E36),
                    mUtils.mExtensions.ToColor(0xFFE86C30),
                    mUtils.mExtensions.ToColor(0xFFF77D3A),
                    mUtils.mExtensions.ToColor(0xFFF07A32),
                    mUtils.mExtensions.ToColor(0xFFF17C36),
                    mUtils.mExtensions.ToColor(0xFFF47F3A),
                    mUtils.mExtensions.ToColor(0xFFF07B38),
                    mUtils.mExtensions.ToColor(0xFFE97333),
                    mUtils.mExtensions.ToColor(0xFFDB6829),
                    mUtils.mExtensions.ToColor(0xFFCC581B),
                    mUtils.mExtensions.ToColor(0xFFCE5C20),
                    mUtils.mExtensions.ToColor(0xFFCA571E),
                    mUtils.mExtensions.ToColor(0xFFC35019),
                    mUtils.mExtensions.ToColor(0xFFBE4B14),
                    mUtils.mExtensions.ToColor(0xFFBA4812),
                    mUtils.mExtensions.ToColor(0xFFB94711),
                    mUtils.mExtensions.ToColor(0xFFB94713),
                    mUtils.mExtensions.ToColor(0xFFB94617),
                    mUtils.mExtensions.ToColor(0xFFB74520),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFB34220),
                    mUtils.mExtensions.ToColor(0xFFB34220),
                    mUtils.mExtensions.ToColor(0xFFBC4B29),
                    mUtils.mExtensions.ToColor(0xFFBC4B29),
                    mUtils.mExtensions.ToColor(0xFFB94826),
                    mUtils.mExtensions.ToColor(0xFFBD4C2A),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFBA4728),
                    mUtils.mExtensions.ToColor(0xFFBA4728),
                    mUtils.mExtensions.ToColor(0xFFB94725),
                    mUtils.mExtensions.ToColor(0xFFB94725)
                  },
                  new float[] { 0.0f, 0.01923138f, 0.03846184f, 0.07692322f, 0.115385056f, 0.13461551f, 0.15384644f, 0.17307736f, 0.19230781f, 0.21153873f, 0.25000012f, 0.26923102f, 0.28846150f, 0.30769290f, 0.32692334f, 0.34615424f, 0.36538473f, 0.38461563f, 0.40384656f, 0.42307702f, 0.44230792f, 0.46153885f, 0.48076930f,  0.50000024f, 0.51923114f, 0.53846160f, 0.55769250f, 0.576923f, 0.59615440f, 0.61538480f, 0.63461570f, 0.65384620f, 0.67307710f, 0.71153850f, 0.73076946f, 0.76923080f, 0.78846174f, 0.82692313f, 0.88461584f, 0.92307720f, 0.94230770f, 0.96153860f, 0.98076950f, 1.00000000f },
                   Shader.TileMode.Clamp);
            // Index 3 is the face and back fill for the small type.
            lgb[3] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz,
                new int[] {mUtils.mExtensions.ToColor(0xFFFEFFF9),
                    mUtils.mExtensions.ToColor(0xFFFEFFF9),
                    mUtils.mExtensions.ToColor(0xFFFEFDF8),
                    mUtils.mExtensions.ToColor(0xFFFFFFFA),
                    mUtils.mExtensions.ToColor(0xFFFCFBF6)



                 },
                    new float[] { 0.0f, 0.66666620f, 0.7777775f, 0.8888887f, 1.00000000f },
                 Shader.TileMode.Clamp);
            lgb[4] = new LinearGradient(0, 0, _Width - _tz, _Height - _tz,
                 new int[] {mUtils.mExtensions.ToColor(0xFFBF9E8F),
                    mUtils.mExtensions.ToColor(0xFFBF9E8F),
                    mUtils.mExtensions.ToColor(0xFFBC9B8A),
                    mUtils.mExtensions.ToColor(0xFFBB9A89),
                    mUtils.mExtensions.ToColor(0xFFC1A08F),
                    mUtils.mExtensions.ToColor(0xFFC2A190),
                    mUtils.mExtensions.ToColor(0xFFC3A293)



                 },
                     new float[] { 0.0f, 0.19999929f, 0.39999858f, 0.5000018f, 0.60000145f, 0.70000106f, 0.8000007f },
                  Shader.TileMode.Clamp);
            // Same stops as index 2 but with the direction reversed; OnDraw uses it for the red
            // back.
            lgb[5] = new LinearGradient(_Width - _tz, _Height - _tz, 0, 0,
                new int[] {mUtils.mExtensions.ToColor(0xFFF07D3C),
                    mUtils.mExtensions.ToColor(0xFFEE783B),
                    mUtils.mExtensions.ToColor(0xFFEC753B),
                    mUtils.mExtensions.ToColor(0xFFE87137),
                    mUtils.mExtensions.ToColor(0xFFE77036),
                    mUtils.mExtensions.ToColor(0xFFE86F36),
                    mUtils.mExtensions.ToColor(0xFFE97037),
                    mUtils.mExtensions.ToColor(0xFFE86F36),
                    mUtils.mExtensions.ToColor(0xFFE97037),
                    mUtils.mExtensions.ToColor(0xFFEE733A),
                    mUtils.mExtensions.ToColor(0xFFF1763D),
                    mUtils.mExtensions.ToColor(0xFFEF743B),
                    mUtils.mExtensions.ToColor(0xFFEB6E36),
                    mUtils.mExtensions.ToColor(0xFFE86C30),
                    mUtils.mExtensions.ToColor(0xFFF77D3A),
                    mUtils.mExtensions.ToColor(0xFFF07A32),
                    mUtils.mExtensions.ToColor(0xFFF17C36),
                    mUtils.mExtensions.ToColor(0xFFF47F3A),
                    mUtils.mExtensions.ToColor(0xFFF07B38),
                    mUtils.mExtensions.ToColor(0xFFE97333),
                    mUtils.mExtensions.ToColor(0xFFDB6829),
                    mUtils.mExtensions.ToColor(0xFFCC581B),
                    mUtils.mExtensions.ToColor(0xFFCE5C20),
                    mUtils.mExtensions.ToColor(0xFFCA571E),
                    mUtils.mExtensions.ToColor(0xFFC35019),
                    mUtils.mExtensions.ToColor(0xFFBE4B14),
                    mUtils.mExtensions.ToColor(0xFFBA4812),
                    mUtils.mExtensions.ToColor(0xFFB94711),
                    mUtils.mExtensions.ToColor(0xFFB94713),
                    mUtils.mExtensions.ToColor(0xFFB94617),
                    mUtils.mExtensions.ToColor(0xFFB74520),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFB34220),
                    mUtils.mExtensions.ToColor(0xFFB34220),
                    mUtils.mExtensions.ToColor(0xFFBC4B29),
                    mUtils.mExtensions.ToColor(0xFFBC4B29),
                    mUtils.mExtensions.ToColor(0xFFB94826),
                    mUtils.mExtensions.ToColor(0xFFBD4C2A),
                    mUtils.mExtensions.ToColor(0xFFB84725),
                    mUtils.mExtensions.ToColor(0xFFBA4728),
                    mUtils.mExtensions.ToColor(0xFFBA4728),
                    mUtils.mExtensions.ToColor(0xFFB94725),
                    mUtils.mExtensions.ToColor(0xFFB94725)
                         },
                new float[] { 0.0f, 0.01923138f, 0.03846184f, 0.07692322f, 0.115385056f, 0.13461551f, 0.15384644f, 0.17307736f, 0.19230781f, 0.21153873f, 0.25000012f, 0.26923102f, 0.28846150f, 0.30769290f, 0.32692334f, 0.34615424f, 0.36538473f, 0.38461563f, 0.40384656f, 0.42307702f, 0.44230792f, 0.46153885f, 0.48076930f,  0.50000024f, 0.51923114f, 0.53846160f, 0.55769250f, 0.576923f, 0.59615440f, 0.61538480f, 0.63461570f, 0.65384620f, 0.67307710f, 0.71153850f, 0.73076946f, 0.76923080f, 0.78846174f, 0.82692313f, 0.88461584f, 0.92307720f, 0.94230770f, 0.96153860f, 0.98076950f, 1.00000000f },

                 Shader.TileMode.Clamp);

        }

        /// <summary>
        /// Switches the glyph color from fcolor to acolor in the type's entry; setting it redraws.
        /// </summary>
        public bool Accented
        {
            get { return accented; }
            set { accented = value; Invalidate(); }
        }

        /// <summary>
        /// Always reports the size set through Set, ignoring the parent's measure specs.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(_Width, _Height);
        }

        /// <summary>
        /// Draws the outline, then either the back design (and returns) or the face glyphs, the
        /// selection overlay and the marker.
        /// </summary>
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            // Visibility flags and texts are recomputed on every pass, so value or face changes
            // need only an Invalidate.
            VisFromType();
            settexts();

            painter.SetCanvas(canvas);
            painter.Left = painter.Right = painter.Top = painter.Bottom = 0;

            // Paired with the Restore calls on both exit paths.
            painter.Save();


            //Main contour
            CardPainter.CPMargin cm, sm;
            // Without shadow the outline sits offset right and down by _tz behind the face at the
            // origin; with shadow the outline shifts only down and the face shifts right. With
            // width 64, _tz is 4.
            if (shadow == 0)
            {
                cm = new CardPainter.CPMargin(_tz, _tz, _Width, _Height);
                sm = new CardPainter.CPMargin(0, 0, _Width - _tz, _Height - _tz);
            }
            else
            {
                cm = new CardPainter.CPMargin(0, _tz, _Width, _Height);
                sm = new CardPainter.CPMargin(_tz, 0, _Width - _tz, _Height - _tz);
            }
            // The outline uses the type's fbcbt color and a corner radius of width/10.
            painter.Draw(cm, _Width / 10, ths[(int)GetCardType()].fbcbt, null);

            // The back branch returns early, so face-down tiles never show the selection overlay
            // or marker.
            if (_back == true)
            {

                switch (GetCardType())
                {

                    case DominoType.white:
                        {
                            painter.Draw(sm, _Width / 10, Color.Gray, lgb[0]);


                            if (tbackVisibility)
                                painter.Draw(tback, ii + ii6, ths[(int)GetCardType()].bcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
                            break;
                        }
                    case DominoType.black:
                        {
                            painter.Draw(sm, _Width / 10, Color.Gray, lgb[1]);


                            if (tbackVisibility)
                                painter.Draw(tback, ii + ii6, ths[(int)GetCardType()].bcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
                            break;
                        }
                    // The red back draws no glyph, only the reversed gradient.
                    case DominoType.red:
                        {
                            painter.Draw(new CardPainter.CPMargin(0, 0, _Width - _tz, _Height - _tz), _Width / 10, Color.Gray, lgb[5]);

                            break;
                        }
                    case DominoType.small:
                        {
                            painter.Draw(sm, _Width / 10, Color.Gray, lgb[3]);


                            if (tbackVisibility)
                                painter.Draw(tback, ii + ii2, ths[(int)GetCardType()].bcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
                            break;
                        }
                }
                // Restores before the early return to keep the painter's save and restore calls
                // balanced.
                painter.Restore();
                return;

            }


            // Each face type uses its gradient from lgb; top and bottom glyphs are sized by ii,
            // the smaller of width and height, and placed with margins from the ii fractions.
            switch (GetCardType())
            {

                case DominoType.white:
                    {
                        painter.Draw(sm, _Width / 10, Color.Gray, lgb[0]);


                        if (ttopVisibility)
                            painter.Draw(ttop, ii, accented==true ? ths[(int)GetCardType()].acolor: ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii4, 0, ii10));

                        if (tbottomVisibility)
                            painter.Draw(tbottom, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii10, 0, ii10));


                        if (tmiddleVisibility)
                            painter.Draw(tmiddle, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);

                        break;
                    }
                case DominoType.black:
                    {
                        painter.Draw(sm, _Width / 10, Color.Gray, lgb[1]);

                        if (ttopVisibility)
                            painter.Draw(ttop, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii4, 0, ii10));

                        if (tbottomVisibility)
                            painter.Draw(tbottom, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii10, 0, ii10));


                        if (tmiddleVisibility)
                            painter.Draw(tmiddle, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);


                        break;
                    }
                case DominoType.red:
                    {
                        painter.Draw(sm, _Width / 10, Color.Gray, lgb[2]);
                        if (ttopVisibility)
                            painter.Draw(ttop, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii4, 0, ii10));

                        if (tbottomVisibility)
                            painter.Draw(tbottom, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii10, 0, ii10));


                        break;
                    }

                case DominoType.small:
                    {
                        painter.Draw(sm, _Width / 10, Color.Gray, lgb[3]);

                        // The small type scales its top and bottom glyphs to three quarters of ii
                        // and uses tighter margins than the other types.
                        if (ttopVisibility)
                            painter.Draw(ttop, ii2 + ii4, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignTop, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii6, 0, ii12));


                        if (tbottomVisibility)
                            painter.Draw(tbottom, ii2 + ii4, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.AlignBottom, LayoutRules.CenterHorizontal, 0, new CardPainter.CPMargin(0, ii12, 0, ii12));


                        if (tmiddleVisibility)
                            painter.Draw(tmiddle, ii, accented == true ? ths[(int)GetCardType()].acolor : ths[(int)GetCardType()].fcolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);


                        break;
                    }
            }

            // Draw selection highlight
            if (selected > 0) painter.Draw(sm, _Width / 10, Color.Gray, new LinearGradient(sm.l + 1, sm.t + 1, sm.r - 1, sm.b - 1, Color.Argb(85, 68, 170, 170), Color.Argb(85, 255, 34, 34), Shader.TileMode.Clamp));

            // The marker is drawn last, so it sits over the glyphs and the selection overlay.
            if (marker.Length > 0)
                painter.Draw(marker, ii, markercolor, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);


            painter.Restore();
        }

        // -----------------------------------------------------------------------------
        // private method: set LayoutParams
        // -----------------------------------------------------------------------------

        private void SetParams(bool cupdated = true)
        {
            // Recomputes every size-derived value after a change to size or position; cupdated
            // chooses whether the shared gradients are rebuilt.
            SetMinimumHeight(_Height);
            SetMinimumWidth(_Width);

            // Fractions of width and height, truncated, used as font sizes and margins in OnDraw.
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
            // The ii values follow the smaller dimension, so glyphs fit a tile both upright and on
            // its side.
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
            // Overwrites the static shared offset for all tiles.
            _tz = _Width / 16;

            // Under a RelativeLayout, position is applied as top and left margins from the
            // parent's top-left corner; other parents get only the new size.
            if (Parent is RelativeLayout)
            {
                // A fresh LayoutParams replaces any existing one, so rules set on the old
                // parameters are dropped.
                RelativeLayout.LayoutParams drawable_params = new RelativeLayout.LayoutParams(_Width, _Height);

                drawable_params.AddRule(LayoutRules.AlignParentLeft);
                drawable_params.AddRule(LayoutRules.AlignParentTop);

                drawable_params.TopMargin = _Y;
                drawable_params.LeftMargin = _X;

                LayoutParameters = drawable_params;
            }
            else if (Parent != null)
            {
                // Without a parent nothing is applied here; the stored size and position take
                // effect at the next SetParams after attachment.
                LayoutParameters.Width = _Width;
                LayoutParameters.Height = _Height;
            }
            // Gradients are rebuilt only when the size changed or when none exist yet.
            if (cupdated == true || lgb == null) makegradients();
            Invalidate();
        }

        // -----------------------------------------------------------------------------
        // public method: SET Width, Height ... 
        // -----------------------------------------------------------------------------
        public void Set(float w = -1, float h = -1, float x = -1, float y = -1)
        { Set((int)w, (int)h, (int)x, (int)y); }

        /// <summary>
        /// -1 means leave unchanged; a single given dimension derives the other from this tile's
        /// ratio. For example, Set(60) sets height to phw(60), and Set(-1, 100) with ratio 0.800
        /// sets width 80.
        /// </summary>
        public void Set(int w = -1, int h = -1, int x = -1, int y = -1)
        {
            // An all-default call does nothing, not even a redraw.
            if (w == -1 && h == -1 && x == -1 && y == -1) return;
            bool cupdated = false;
            // With both dimensions given, the gradients are rebuilt only if the size actually
            // differs.
            if (w >= 0 && h >= 0)
            {
                if (_Width != w || _Height != h)
                {
                    _Width = w;
                    _Height = h;

                    cupdated = true;
                }
            }
            // Negative values other than -1 match none of these branches and leave the size
            // unchanged.
            if (w >= 0 && h == -1)
            {
                _Width = w;
                _Height = phw(w);
                cupdated = true;
            }
            if (w == -1 && h >= 0)
            {
                _Width = pwh(h);
                _Height = h;
                cupdated = true;
            }
            // Position updates alone keep the gradients and only reapply the layout margins.
            if (x >= 0) _X = x;
            if (y >= 0) _Y = y;

            // Runs even when nothing changed, which reapplies layout parameters and redraws.
            SetParams(cupdated);
        }

        /// <summary>
        /// Width change rebuilds the gradients; writing the same width does nothing.
        /// </summary>
        public int xWidth
        {
            get { return _Width; }
            set { if (_Width != value) { _Width = value; SetParams(true); } }
        }

        public int xHeight
        {
            get { return _Height; }
            set { if (_Height != value) { _Height = value; SetParams(true); } }
        }

        /// <summary>
        /// Position setters always reapply layout without rebuilding gradients, even for the same
        /// value.
        /// </summary>
        public int xX
        {
            get { return _X; }
            set { _X = value; SetParams(false); }
        }

        public int xY
        {
            get { return _Y; }
            set { _Y = value; SetParams(false); }
        }

        /// <summary>
        /// JNI constructor used when Android recreates the managed peer; it still runs Init.
        /// </summary>
        public Domino(IntPtr a, Android.Runtime.JniHandleOwnership b) : base(a, b)
        {
            Init();
        }



        /// <summary>
        /// Restores a tile from a ToByte value after the usual Init.
        /// </summary>
        public Domino(byte b) : base(Card._Activity)
        {
            Init();
            FromByte(b);
        }

        /// <summary>
        /// The override is set before Init so later sizing and drawing use this type.
        /// </summary>
        public Domino(DominoType tp) : base(Card._Activity)
        {
            typeoverride = tp;
            Init();
        }

        /// <summary>
        /// Raised when a Flip animation ends; it starts with an empty handler so raising it never
        /// meets null.
        /// </summary>
        public event AnimationEndHandler opaended = delegate (object sender, object anymation) { };

        /// <summary>
        /// Runs the flip animation, reversed when the tile is already face down, and raises
        /// opaended when it ends.
        /// </summary>
        public void Flip(long duration = 600)
        {
            DFlipAnimation animation = new DFlipAnimation(this);
            animation.Duration = duration;
            if (Back) animation.reverse();
            // The end handler unsubscribes itself, so repeated flips do not pile up handlers.
            animation.AnimationEnd += FlipAnimation_AnimationEnd;
            StartAnimation(animation);
        }

        private void FlipAnimation_AnimationEnd(object sender, Android.Views.Animations.Animation.AnimationEndEventArgs e)
        {
            e.Animation.AnimationEnd -= FlipAnimation_AnimationEnd;

            if (opaended != null) opaended(this, e.Animation);
        }

        /// <summary>
        /// Slides the tile by (x1 - x, y1 - y) and, at the end, gives it the values that the set
        /// tile had when the move started. FillAfter is false, so the view snaps back to its layout
        /// position and the new values appear in place.
        /// </summary>
        public void Move(float x, float x1, float y, float y1, int duration, Domino set)
        {
            // Values are captured now, so later changes to the set tile do not affect what this
            // tile shows when the slide ends.
            var rt = set.BOTTOM;
            var st = set.TOP;

            TranslateAnimation animation = new TranslateAnimation(0, x1 - x, 0, y1 - y);
            animation.Duration = duration;
            animation.FillAfter = false;

            AnimationSet animationSet = new AnimationSet(true);
            animationSet.AddAnimation(animation);
            // This refers to the method set(s, r); the parameter of the same name is the Domino.
            animationSet.AnimationEnd += delegate (object sender, Android.Views.Animations.Animation.AnimationEndEventArgs e) { this.set(st, rt); };

            StartAnimation(animationSet);


        }

        /// <summary>
        /// Directions used for swipes and for Shi.
        /// </summary>
        public enum Direction { Left, Right, Down, Up, None }

        /// <summary>
        /// Slides one full tile width or height in the given direction, then takes the set tile's
        /// values. For example, Left with width 60 moves by -60. None does nothing.
        /// </summary>
        public void Shi(Direction dir, int duration, Domino set)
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
        /// Animates the view's translation only; _X, _Y and the layout parameters stay as they
        /// were.
        /// </summary>
        public void FakeMove(float toX, float toY, long duration)
        {
            this.Animate().TranslationX(_X).TranslationXBy(toX - _X).TranslationY(_Y).TranslationYBy(toY - _Y).SetDuration(duration).Start();
        }
        
                /// <summary>
                /// Creates a tile with the given top and bottom values, using Card._Activity as
                /// context.
                /// </summary>
                public Domino(int s, int r) : base(Card._Activity)
        {
            Init();
            set(s, r);
        }

        /// <summary>
        /// Copies values, face and geometry; the size copy runs last so layout uses the copied
        /// position.
        /// </summary>
        public Domino(Domino other) : base(Card._Activity)
        {
            Init();
            set(other.TOP, other.BOTTOM);
            Back = other.Back;
            Set(other.xWidth, other.xHeight, other.xX, other.xY);

        }

        /// <summary>
        /// Shared setup for every constructor; it must run before drawing or touch handling because
        /// it creates the painter and the detector.
        /// </summary>
        public void Init()
        {
            setlists();
            ttop = tbottom = tmiddle = tback = "";
            // Gives each tile a new view Id from the static counter; drag clip data and drop
            // checks compare against this Id.
            Id = xId = xId + 1;
            painter = new CardPainter(Card._Activity, Card._Activity.Resources.DisplayMetrics);
            GestureListener _gestureListener = new GestureListener();
            _gestureListener.owner = this;

            // The detector receives touches only through OnTouchEvent.
            _detector = new GestureDetector(_gestureListener);
            // Click and LongClick still fire through base.OnTouchEvent when the detector does not
            // consume the event.
            this.LongClick += Card_LongClick;
            this.Click += Card_Click;
            this.Drag += Card_Drag;

            // Redraws on attach so a tile configured before it had a window shows its current
            // state.
            ViewAttachedToWindow += Card_ViewAttachedToWindow;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Inactive tiles get default view handling only.
            if (active == false) return base.OnTouchEvent(e);

            // When the detector consumes an event, as after a drag start or swipe, the base
            // handler does not see it.
            if (_detector.OnTouchEvent(e))
            {
                return true;
            }

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Carries every Tap, DTap, LongTap and swipe; starts with an empty handler so raising it
        /// never meets null.
        /// </summary>
        public event StateUpdatedHandler stateupdated = delegate (object sender, DominoArgs e) { };


        /// <summary>
        /// The first click raises Tap right away, and a second click within 250 ms raises DTap, so
        /// a double tap produces both events. DTap does not reset the timer: clicks at 1000, 1200
        /// and 1300 ms give Tap, DTap, then Tap (300 ms after the stored 1000).
        /// </summary>
        private void Card_Click(object sender, EventArgs e)
        {
            if (active == false) { return; }
            // The double-tap timing applies only to face-up tiles or to tiles allowed to act face
            // down; all other clicks are plain Taps.
            if (IsDTapAllowed == true && (_back == false || activeback == true))
            {
                long currentTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                if (previousClickTime == 0 || ((currentTime - previousClickTime) > doubletaptime))
                {
                    previousClickTime = currentTime;
                    if (previousClickTime == 0) return;
                    stateupdated?.Invoke(this, new DominoArgs(DominoAction.Tap, Point0));




                }
                else
                {

                    stateupdated?.Invoke(this, new DominoArgs(DominoAction.DTap, Point0));


                }
            }
            else stateupdated?.Invoke(this, new DominoArgs(DominoAction.Tap, Point0));
        }



        /// <summary>
        /// Forces a redraw when the view is attached to a window.
        /// </summary>
        private void Card_ViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Every tile gets every drag event; the dragged tile handles its own dimming, and
        /// drop-zone tiles decide whether to accept the tile and pass the drop on.
        /// </summary>
        private void Card_Drag(object sender, DragEventArgs e)
        {
            Domino dragstate;

            // The local state is the view passed when the drag started; CurrentDrag covers events
            // where it is missing.
            dragstate = e.Event.LocalState as Domino;
            if ((dragstate == null) && (GestureListener.CurrentDrag != null)) dragstate = GestureListener.CurrentDrag;


            // Dims the dragged tile during the drag and restores it only if the alpha is still the
            // drag value, leaving other alpha changes alone.
            if (dragstate != null && dragstate.Equals(this))
            {//I am being dragged
                switch (e.Event.Action)
                {
                    case DragAction.Started:
                        dragstate.Alpha = 0.475f;
                        e.Handled = true;
                        break;
                    case DragAction.Drop:
                        if (dragstate.Alpha == 0.475f) dragstate.Alpha = 1;
                        e.Handled = true;
                        break;
                    case DragAction.Ended:
                        if (dragstate.Alpha == 0.475f) dragstate.Alpha = 1;
                        e.Handled = true;
                        break;

                }
            }
            else
            {
                // Non-drop-zone tiles leave the event unhandled, so Android sends them no further
                // events for this drag.
                if (IsDropZone == false) return;
                switch (e.Event.Action)
                {
                    case DragAction.Started:
                        // A drag of unknown origin is accepted; a known tile is accepted when the
                        // board marks this tile's group or this tile as a target.
                        bool cantake = (dragstate == null);
                        if (Data.board != null && dragstate != null)
                        {

                            if ((pd != null && Data.board.IsTarget(dragstate, pd)) || Data.board.IsTarget(dragstate, this)) cantake = true;
                        }

                        // Returning false on Started stops further drag events for this view until
                        // the next drag.
                        e.Handled = cantake;
                        break;
                    case DragAction.Drop:
                        e.Handled = true;
                        // Drops whose clip text is this tile's own Id are ignored. Otherwise the
                        // dragged tile's group handles the drop with the drop point in this view's
                        // coordinates, this tile's group and this tile.
                        if (e.Event.ClipData.GetItemAt(0).Text != Id.ToString() && dragstate != null && dragstate.pd != null)
                        {
                            dragstate.pd.StartDropEvent(dragstate, new Android.Graphics.Point((int)e.Event.GetX(), (int)e.Event.GetY()), pd, this);
                        }
                        // Clears the shared fallback once a drop has been handled by any drop
                        // zone.
                        GestureListener.CurrentDrag = null;
                        break;
                    case DragAction.Ended:
                        e.Handled = true;
                        break;
                }
            }
        }


        /// <summary>
        /// A long click either starts a drag or, when the board refuses the move, raises LongTap.
        /// Without a board or group it does nothing.
        /// </summary>
        private void Card_LongClick(object sender, LongClickEventArgs e)
        {
            if (active == false) return;
            // Face-down tiles respond only when activeback is set.
            if (!(_back == false || activeback == true)) return;
            if (Data.board != null && pd != null)
            {
                // A refused move raises LongTap instead of starting a drag.
                if (Data.board.ForMove(this) == false) { stateupdated?.Invoke(this, new DominoArgs(DominoAction.LongTap, Point0)); return; }
                ClipData mData = ClipData.NewPlainText("ID", Id.ToString());
                // CurrentDrag is cleared because this drag passes the tile as local state.
                GestureListener.CurrentDrag = null;

                // Same split by version as the scroll-started drag.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    StartDragAndDrop(mData, new DragShadowBuilder(this), this, (int)DragFlags.Opaque);
                }
                else StartDrag(mData, new DragShadowBuilder(this), this, 0);
            }
        }
    }

}
