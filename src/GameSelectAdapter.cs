/*
 * Builds the game-selection list. Each MenuItemT takes a game ID, looks up its display name, and
 * composes a short rules text plus a stats and favorite indicator line from a descriptor created
 * for that game. GameSelectAdapter pulls items from a shared, filtered enumerator, optionally
 * keeps only one first-letter category, sorts them by name and binds them to row views. The item
 * list, category list, enumerator and selection drawable are static, so every adapter instance
 * shares them and each call to make replaces what is shown. Rows whose ID equals
 * GameSelect.current get the selection background, and make reports whether that game was among
 * the items added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace fenmevan
{
	// класс-элемент меню
    public class MenuItemT : IComparable
    {
        string tname;
        string tdescription;
        /// <summary>
        /// dif is indexed by gData.dif - 1 and skill by gData.skillluck - 1, so both descriptor
        /// values must lie in 1..5; a 0 or a value above 5 throws IndexOutOfRangeException inside
        /// Rules, and so inside the constructor.
        /// </summary>
        private static string[] dif = { "¦¥¥¥¥", "¦¦¥¥¥", "¦¦¦¥¥", "¦¦¦¦¥", "¦¦¦¦¦" };
        private static string[] skill = { "§", "§§¨", "§¨", "§¨¨", "¨" };

		// описывает автоматические правила игры
        private string RulesCi()
        {
            // Formats SHORTCI with three arguments: the tableau count, the build-range text chosen
            // by Build, and the sequence text chosen by sequence. The count is TableauNum when TdF
            // is 0 and 1 otherwise.
            string rd = Data.TRanges[(int)gData.Build];
            string ra = Data.TSeq[(int)gData.sequence];
            return string.Format(mUtils.Res.ByName("SHORTCI"), gData.TdF == 0 ? gData.TableauNum : 1, rd, ra);
        }

        /// <summary>
        /// Static, so switching it off blanks tDescription and tInd for every item at once, while
        /// tName is unaffected.
        /// </summary>
        public static bool showcomments = true;
        // описывает базовые правила игры
        private string Rules()
        {
            // Creates and stores gData for this ID and fills dl as a side effect before any
            // return. It then returns the text of the first matching case in the chain below; cns
            // is only used by the Spider branch.
            string[] cns = mUtils.Res.ByName("CARDSNAMES").Split(',');
            gData = Data.creategd(ID);
            string tps = "";
            // Win and loss counts are appended only when positive. For example, w = 3 and l = 0
            // takes the second branch and gives the two marks followed by "⌁ 3".
            if (mUtils.Stat.w[(int)ID] > 0 && mUtils.Stat.l[(int)ID] > 0)
            {
                dl = string.Format("{0} {1}   ⌁ {2}  ⌂ {3}", dif[gData.dif - 1], skill[gData.skillluck - 1], mUtils.Stat.w[(int)ID], mUtils.Stat.l[(int)ID]);
            }
            else
            {
                if (mUtils.Stat.w[(int)ID] > 0)
                {
                    dl = string.Format("{0} {1}   ⌁ {2}", dif[gData.dif - 1], skill[gData.skillluck - 1], mUtils.Stat.w[(int)ID]);
                }
                else
                {
                    if (mUtils.Stat.l[(int)ID] > 0)
                    {
                        dl = string.Format("{0} {1}   ⌂ {2}", dif[gData.dif - 1], skill[gData.skillluck - 1], mUtils.Stat.l[(int)ID]);
                    }
                    else
                    {
                        dl = string.Format("{0} {1}", dif[gData.dif - 1], skill[gData.skillluck - 1]);
                    }
                }
                
            }
            // Applied after the stats string is built, so the favorite mark comes first in the
            // indicator.
            if (Data.Fav.Contains((int)ID))
                dl = "Ö " + dl;
            // The order of the checks decides the text. Domino games and PrefCT 3 return before
            // any engine test. CustomHelp is tested only after the first five engine cases, so a
            // msh game with CustomHelp still gets MSH18X8_C.
            if (gData.IsDomino)
            {
                return mUtils.Res.ByName("DOMINOSOLITAIRES");
            }

            if (gData.PrefCT == 3)
            {
                return mUtils.Res.ByName("HANAFUDA");
            }
            if (gData.engine == GameEngine.circlesol)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.msh)
            {
                return mUtils.Res.ByName("MSH18X8_C");
            }
            if (gData.engine == GameEngine.m3)
            {
                return mUtils.Res.ByName("M3SHORT");
            }
            if (gData.engine == GameEngine.mah)
            {
                return mUtils.Res.ByName("MAHJONGCLASSIC");
            }
            if (gData.CustomHelp != null)
            {
                return mUtils.Res.ByName(ID.ToString() +"_C");
            }
            if (gData.engine == GameEngine.pure)
            {
                return mUtils.Res.ByName("PURESD");
            }
            if (gData.engine == GameEngine.g24)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.p1)
            {
                // The first rdeal value is inserted as a number, except that the two listed values
                // are replaced by the TENH and CLOVERH texts.
                string c = gData.rdeal[0].ToString();
                if (gData.rdeal[0] == 1004) 
                    c = mUtils.Res.ByName("TENH");
                else if (gData.rdeal[0] == 1010)
                    c = mUtils.Res.ByName("CLOVERH");
                return string.Format(mUtils.Res.ByName("P1H"), c);
            }
            if (gData.engine == GameEngine.grav)
            {
                return mUtils.Res.ByName("GRAVITYH");
            }
            if (gData.engine == GameEngine.wif)
            {
                return mUtils.Res.ByName("WIFC");
            }
            if (gData.engine == GameEngine.ci)
            {
                return RulesCi();
            }
            if (gData.engine == GameEngine.pj)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.mahjong)
            {
                return mUtils.Res.ByName("MAHJONGT");
            }
            if (gData.engine == GameEngine.ord)
            {
                return string.Format(mUtils.Res.ByName("ARRANGEMENTH"), gData.NumCards, gData.ct, gData.draw);
            }
            if (gData.engine == GameEngine.lines)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.kc)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.mem)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.dominomem)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.ss)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.dec || gData.engine == GameEngine.clean)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.logic || gData.engine == GameEngine.hexl || gData.engine == GameEngine.hexoklond)
            {
                return mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.cc)
            {
                string red;
                // redeal of 0 or less means no redeals, exactly 10000 means unlimited, and any
                // other value is shown as a count; for example, 2 formats REDEALS2 with 2. When
                // Golf > 0, the golf rules replace this text entirely.
                if (gData.redeal <= 0) red = mUtils.Res.ByName("NOREDEALS");
                else if (gData.redeal == 10000) red = mUtils.Res.ByName("UNLIMITED2");
                else red = string.Format(mUtils.Res.ByName("REDEALS2"), gData.redeal);
                return mUtils.Res.ByName(ID.ToString() + "_C") + " " +(gData.Golf > 0 ? mUtils.Res.ByName("GOLFRULES1") : red);
            }
            if (gData.engine == GameEngine.mt || gData.engine == GameEngine.montana8)
            {
                // The fourth argument is the card count per suit set times decks. For example,
                // numdeck 0 and NumSuits 4 give (0 + 1) * 4 = 4.
                return
                    string.Format(mUtils.Res.ByName("TEMPLATEMONTANAS"), mUtils.Res.ByName(ID.ToString() + "_C"),
                                  gData.ca, gData.redeal, (gData.numdeck + 1) * gData.NumSuits);
            }
            if (gData.engine == GameEngine.fs)
            {
                // Passes the deck count numdeck + 1, a fixed 5 and an empty string as the
                // template's remaining arguments.
                return string.Format(mUtils.Res.ByName("SHORTTEMPLATE1"), mUtils.Res.ByName(ID.ToString() + "_C"),                gData.numdeck+1,5,"");
            }
            
            if (gData.engine == GameEngine.pyramid || gData.engine == GameEngine.mc)
            {
                // The waste count shown is Wastes when it exceeds 1, otherwise draw; allcards 1
                // picks the main-only wording.
                if (gData.dealtowaste == 0)
                    tps = "";
                else
                    tps = string.Format(mUtils.Res.ByName("WASTE2"), gData.Wastes > 1 ? gData.Wastes : gData.draw);
                return (gData.allcards == 1 ? mUtils.Res.ByName("PYRAMIDONLYMAIN") : mUtils.Res.ByName("PYRAMIDALL")) + " " + tps + " " + mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.engine == GameEngine.pair)
            {
                return mUtils.Res.ByName("PAIRALL") + " " + mUtils.Res.ByName(ID.ToString() + "_C");
            }
            // Reached only by engines not handled above, so golf games of the cc engine get their
            // text from that branch instead.
            if (gData.Golf > 0)
            {
                return mUtils.Res.ByName("GOLFRULES1") + " " + mUtils.Res.ByName(ID.ToString() + "_C");
            }
            if (gData.Spider > 0)
            {
                string empty;
                int nextr = 0;
                // The card allowed on an empty column is the rank next to basecard in the build
                // direction. Up steps +1 and every other Build value steps -1, and the result
                // indexes cns. A nonzero anytoempty shows ANYCARD instead, and NoDrawIfEmpty 1
                // adds BLOCKDEAL.
                if (gData.Build == Ranges.Up) nextr = Data.NextRange(gData.basecard, 1,gData);
                else nextr = Data.NextRange(gData.basecard, -1,gData);
                empty = string.Format(mUtils.Res.ByName("EMPTYSPIDER"), gData.anytoempty == 0 ? cns[nextr] : mUtils.Res.ByName("ANYCARD"), gData.NoDrawIfEmpty == 1 ? mUtils.Res.ByName("BLOCKDEAL") : "");
                return string.Format(mUtils.Res.ByName("SHORTTEMPLATE1"), mUtils.Res.ByName(ID.ToString() + "_C"),                gData.numdeck+1,                gData.TableauNum, empty);
            }
            {
                // Fallback for all remaining games: SHORTTEMPLATE takes seven values, namely name
                // text, tableau count, build wording, range, sequence, waste and redeals.
                String rd, bs, are, rd1;
                rd = Data.TRanges[(int)gData.Build];
                // A per-column sequence list (tableausequence) replaces the single sequence text
                // with DIFFERENT.
                if (gData.tableausequence == null)
                    bs = Data.TSeq[(int)gData.sequence];
                else bs = mUtils.Res.ByName("DIFFERENT");
                are = mUtils.Res.ByName("AREBUILD");
                // With no building, the range and sequence are blanked and RANGESNONE replaces the
                // build wording.
                if (gData.Build == Ranges.None)
                {
                    are = mUtils.Res.ByName("RANGESNONE");
                    rd = "";
                    bs = "";
                }
                if (gData.redeal <= 0) rd1 = mUtils.Res.ByName("NOREDEALS");
                else if (gData.redeal == 10000) rd1 = mUtils.Res.ByName("UNLIMITED2");
                else rd1 = string.Format(mUtils.Res.ByName("REDEALS2"), gData.redeal);
                // Unlike the pyramid branch, this shows only draw and ignores Wastes.
                if (gData.dealtowaste < 1)
                    tps = "";
                else
                    tps = string.Format(mUtils.Res.ByName("WASTE2"), gData.draw);
                return string.Format(mUtils.Res.ByName("SHORTTEMPLATE"), mUtils.Res.ByName(ID.ToString() + "_C"),                       gData.TableauNum, are, rd, bs, tps, rd1);
            }
            
        }

        // открытые свойства
        // название первого уровня меню
        public string tNameCat
        {
            // The category key is the name's first character; make groups and filters items by it.
            get { return tname[0].ToString(); }
        }
        // название элемента
        public string tName
        {
            get { return tname; }
        }
        // описание
        public string tDescription
        {
            get
            {
                if (!showcomments) 
                    return "";
                return tdescription;
            }
        }
        /// <summary>
        /// Filled by Rules during construction and not changed afterwards.
        /// </summary>
        private string dl = "";
        public string tInd
        {
            get
            {
                if (!showcomments) 
                    return "";
                return dl;
            }
        }
		// открытые поля
		// ID игры
        public Games ID;
        /// <summary>
        /// Set by Rules in the constructor and kept for the item's lifetime.
        /// </summary>
        GameDescriptor gData;
		
		// конструктор
        public MenuItemT(Games tid)
        {
            // ID must be assigned before Rules runs, because Rules reads ID for the descriptor,
            // the stats and the resource keys.
            tname = mUtils.Res.ByName(tid.ToString());
            ID = tid;
            tdescription = Rules();
        }

		// переобформление ToString()
        public override string ToString()
        {
            return tname;
        }

		// нужно для сортировки
        public int CompareTo(object o)
        {
            // Orders by name using string.CompareTo, so List.Sort in make sorts items by localized
            // name. Any other object type compares as equal.
            if (o is string)
            {
                return tname.CompareTo(o as string);
            }
            if (o is MenuItemT)
            {
                return tname.CompareTo((o as MenuItemT).ToString());
            }
            return 0;
        }
    }
    
	// адаптер для списка игр
    public class GameSelectAdapter : BaseAdapter<MenuItemT>
    {
        // контекст Activity
        private Activity context;
		// список элементов меню
        static List<MenuItemT> _list;
		// список категорий
        public static List<string> _cat;
		// енумератор списка меню
        static MenuItemsEnumerator _enu;
		// шрифт
        private Typeface _typeface;
		// является ли первым выведенный элемент
        public bool firstresult;
		// Drawable для выделения фона выделенного элемента
        private static BitmapDrawable sel;

		// конструктор
        public GameSelectAdapter(Activity context)
        {
            // The selection drawable is decoded only once and shared by all adapters through the
            // static field.
            this.context = context;
            if(_typeface == null)
                _typeface = Typeface.CreateFromAsset(context.Assets,
              "font/skcnormal.ttf");
            if(sel == null)
            {
                Bitmap b = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.dsel);
                sel = new BitmapDrawable(context.Resources, b);
            }
            // Builds the full list with no category and the current GameSelect filter; firstresult
            // is true when the current game is in it.
            firstresult = make("", GameSelect.filtr);
        }

		// определяет элемент для выделения фона
        public int xpos()
        {
            // Index of the current game in the shown list, or -1 when the filter or category
            // excluded it.
            return _list.FindIndex(it => it.ID == GameSelect.current);
        }

		// создает массив элементов корневого уроня с указанным названием категории (abc)
		// с установленным фильтром (filtr)
        public bool make(string abc = "", byte[] filtr = null)
        {
            // Each call replaces _list with a new list (initial capacity 500). The enumerator is
            // created once and later only refiltered.
            bool fr = false;
            _list = new List<MenuItemT>(500);
            if (_enu == null)
            {
                _enu = new MenuItemsEnumerator(filtr);
            }
            else
            {
                _enu.SetFilter(filtr);
            }
            if (abc.Length == 0)
                _cat = new List<string>();
            while (_enu.MoveNext())
            {
                MenuItemT m = _enu.Current;
                // An empty abc accepts every item the enumerator yields; otherwise only items
                // whose first letter equals abc are kept.
                if (abc.Length == 0 || m.tNameCat == abc)
                {
                    _list.Add(m);
                    if (m.ID == GameSelect.current)
                        fr = true;
                }
                // Categories are collected only for a full listing, so a later call with a letter
                // keeps the full category list built earlier.
                if (abc.Length == 0 && !_cat.Contains(m.tNameCat))
                    _cat.Add(m.tNameCat);
            }
            if (abc.Length == 0)
                _cat.Sort();
            _list.Sort();
            return fr;
        }

        public override int Count
        {
            get { return _list.Count; }
        }

        public override MenuItemT this[int position]
        {
            get { return _list[position]; }
        }

        /// <summary>
        /// Reuses convertView only when it is a LinearLayout; otherwise it inflates a new row,
        /// passing false so the row is not attached to parent.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MenuItemT leaf = _list[position];
            View view = convertView;
			// если конвертируемый элемент NULL (нет ни одного)
			// или не тот (не той разметки) - создаем его
            if (convertView == null || !(convertView is LinearLayout))
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.gameselect_item, parent, false);
            }
            // имя текствью
            TextView textView = (TextView)view.FindViewById(Resource.Id.textView1);
            // иконка
            ImageView image = (ImageView)view.FindViewById(Resource.Id.imageView1);
            // текствью описания
            TextView textViewD = (TextView)view.FindViewById(Resource.Id.textView2);
            TextView textViewFilt = (TextView)view.FindViewById(Resource.Id.textView3);
            // фон
            LinearLayout ln = (LinearLayout)view.FindViewById(Resource.Id.linearLayout1);
            ln.SetBackgroundColor(Color.Black);
            // The background is set on every bind, because a recycled row may still carry the
            // selection drawable from another game.
            if (GameSelect.current == leaf.ID)
                ln.Background = sel;
            else
                ln.Background = null;
            textViewFilt.Typeface = _typeface;
			// правила
			textViewD.SetText(leaf.tDescription,TextView.BufferType.Normal);
            textViewD.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            textViewD.SetText(leaf.tDescription, TextView.BufferType.Normal);
            textViewD.SetTextColor(Color.White);
			// фильтр
            textViewFilt.SetTextSize(Android.Util.ComplexUnitType.Dip, 18);
            textViewFilt.SetText(leaf.tInd, TextView.BufferType.Normal);
            textViewFilt.SetTextColor(Color.White);
            textView.SetTextColor(Color.White);
			// имя
            textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
            textView.SetText(leaf.tName, TextView.BufferType.Normal);
			// иконка
			image.SetImageBitmap(mUtils.mBitmap.GetBitmapFromAssets("pv/" + ((int)leaf.ID).ToString() + ".png",Card._Activity, null));
            return view;
        }

        /// <summary>
        /// The row position serves as the item ID, so IDs change whenever make rebuilds or re-sorts
        /// the list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
