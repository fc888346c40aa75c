/*
 * Builds a settings screen from a list of items. Each item creates its Android view lazily and
 * persists its value through mSettings under its key. SettingsItems holds the items, adds their
 * views to a RowLayout and filters them by group number. SettingsItem covers separators, labels,
 * wrapped views, text and image spinners, and two-state buttons that act as checkboxes, or as
 * radio buttons when RadioGroup is non-zero. Taps and selections run the item's optional action
 * first, which can cancel the change by returning false. Radio behaviour relies on each item's par
 * link, which is set only by SettingsItems.Add.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using mUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan
    {
    public class SettingsItems : List<SettingsItem>
        {
        public SettingsItems ()
            {
            }
        /// <summary>
        /// This hides List.Add rather than overriding it, so only calls made through a
        /// SettingsItems reference set par. Items added any other way have no owner, which the
        /// radio branch of Bt_cHandler needs.
        /// </summary>
        public void Add (SettingsItem it)
            {
            base.Add(it);
            it.par=this;
            }
        /// <summary>
        /// Rebuilds the row from scratch. Every item's view is added in list order, and only items
        /// in group gr are visible; gr 0 shows all. Reading view here builds any view not yet
        /// created.
        /// </summary>
        public void go (RowLayout r, int gr=0)
        {
            r.RemoveAllViews();
            for (int i=0; i<this.Count; i++)
            {
                if ((gr==0) || (this[i].Group == gr))
                {
                    this[i].view.Visibility=ViewStates.Visible;
                }
                else {
                    this[i].view.Visibility=ViewStates.Gone;
                }
                r.AddView(this[i].view);
            }
        }
        
        /// <summary>
        /// Applies the same visibility rule as go without re-adding views, for switching groups
        /// once the row is filled.
        /// </summary>
        public void Group(int gr=0)
        {
            for (int i=0; i<this.Count; i++)
            {
                if ((gr==0) || (this[i].Group == gr)) {
                    this[i].view.Visibility=ViewStates.Visible;
                } else
                    this[i].view.Visibility=ViewStates.Gone;
            }
        }

        /// <summary>
        /// Sets every item sharing both this group and this radio group number to the given state
        /// and saves each one. Bt_cHandler calls it with false to clear a radio set before turning
        /// one item on.
        /// </summary>
        public void RadioGroup(int gr, int radio, bool set)
            {
            for (int i = 0; i < this.Count; i++)
                {
                if ((this[i].Group == gr)&&(this[i].RadioGroup == radio))
                    {
                    SettingsItem.SetButton(this[i], set);
                    }
                }
            }
        /// <summary>
        /// Acts on the first item with a matching key only; an unknown key does nothing.
        /// </summary>
        public void SetButton(string key, bool set)
            {
            for (int i = 0; i < this.Count; i++)
                {
                if (this[i].key == key)
                    {
                    SettingsItem.SetButton(this[i], set);
                    return;
                    }
                }
            }
        public void EnableButton(string key, bool set)
            {
            for (int i = 0; i < this.Count; i++)
                {
                if (this[i].key == key)
                    {
                    this[i].view.Enabled=set;
                    // Invisible rather than Gone, so a disabled item keeps its place in the
                    // layout.
                    this[i].view.Visibility =set? ViewStates.Visible : ViewStates.Invisible;
                    return;
                    }
                }
            }

        }

    public class SettingsItem : IDisposable
        {

        /// <summary>
        /// An action returns false to veto the change that triggered it.
        /// </summary>
        public delegate bool ItemAction(SettingsItem i);

        public enum ItemType
            {
            Bool= 0,
            List=1,
            Text=2,
            View=3,
            ImageList=4,
            br=5,
            /// <summary>
            /// C1 and C8 are aliases with the same values as List and Bool.
            /// </summary>
            C1=List, C8=Bool,
            };

        public SettingsItems par;
        public string text;
        public string key;
        public ItemType itype;
        public List<string> dataString;
        public List<int> dataInt;
        public List<uint> datauInt;
        public List<double> dataDouble;
        public ItemAction itemaction;
        public List<BitmapDrawable> datar;
        public int Group;
        public int RadioGroup;
        /// <summary>
        /// The type code comes from mSettings.KeyType. Only 'I', 'U' and 'D' are handled, and the
        /// code selects which data list and which button tag hold the value.
        /// </summary>
        private char type;
        /// <summary>
        /// The side of a two-state button in pixels: 48 density-independent pixels, computed by
        /// whichever constructor runs first and then shared by all items.
        /// </summary>
        static private int sz;
        View v;
        cmButton button;
        mUtils.mSpinner spinner;

        public SettingsItem SetAction(ItemAction i)
            {
            itemaction = i;
            return this;
            }
        public SettingsItem SetGroup(int i)
            {
            Group = i;
            return this;
            }
        public SettingsItem SetRadioGroup(int i)
            {
            RadioGroup = i;
            return this;
            }
        public SettingsItem ()
            {
            // An item built without arguments is a separator.
            itype=ItemType.br;
            if (sz==0)
                sz=(int)(48*Data.metrics.Density);
            }

        public SettingsItem (string t)
            {
            text=t;
            itype=ItemType.Text;
            if (sz==0)
                sz=(int)(48*Data.metrics.Density);
            }

        public SettingsItem(View vv)
            {
            // The view is supplied up front, so the view getter returns it unchanged.
            v = vv;
            itype = ItemType.View; 
            if (sz==0)
                sz=(int)(48*Data.metrics.Density);
            }

        /// <summary>
        /// ci can hold the default selected index, and cu the drop-down image width and height in
        /// pixels. The view getter replaces ci unless it has exactly 1 value and cu unless it has
        /// exactly 2.
        /// </summary>
        public SettingsItem (List<BitmapDrawable> rids, string t, string k,
            List<int> ci=null, List<uint> cu=null, ItemAction di=null)
            {
            text = t;
            key = k;
            itype = ItemType.ImageList;
            itemaction = di;
            if (sz==0)
                sz=(int)(48*Data.metrics.Density);
            type = mSettings.KeyType(key);
            datar = rids;
            dataInt=ci;
            datauInt=cu;
            }

        public SettingsItem (ItemType ib, string t, string k, object data=null, List<string> st=null, ItemAction di=null)
            {
            text = t;
            key = k;
            itype = ib;
            itemaction = di;
            if (sz==0)
                sz=(int)(48*Data.metrics.Density);
            if (st!=null)
                dataString = st;
            type = mSettings.KeyType(key);
            // data must be a List of int, uint or double matching the key's type code, or the cast
            // throws InvalidCastException. For any other type code it is ignored.
            if (data!=null)
                {
                switch (type)
                    {
                    case 'I':
                        dataInt=(List<int>)data;
                        break;
                    case 'U':
                        datauInt=(List<uint>)data;
                        break;
                    case 'D':
                        dataDouble=(List<double>)data;
                        break;
                    }
                }
            }

        /// <summary>
        /// Builds the view on first read and caches it, so later reads return the same instance.
        /// After Dispose clears the cache, the next read builds a new view.
        /// </summary>
        public View view
            {
            get {
                if (v == null)
                    {
                    switch (itype)
                        {
                        case ItemType.ImageList:
                            LinearLayout li=new LinearLayout(Card._Activity);
                            li.Orientation=Orientation.Vertical;
                            
                            mTextView re=new mTextView(Card._Activity);
                            re.Text=text;
                            re.TextAlignment=TextAlignment.Gravity;
                            re.Gravity=GravityFlags.CenterVertical | GravityFlags.Left;
                            re.SetTextSize(ComplexUnitType.Sp, 12);
                            re.SetTextColor(Color.WhiteSmoke);

                            li.AddView (re);

                            spinner = new mUtils.mSpinner(Card._Activity);

                            // dataInt[0] is the selection used when nothing is saved; afterwards
                            // it tracks the current selection.
                            if (dataInt==null || dataInt.Count!=1)
                                dataInt = new List<int>{ 0 };
                            // Drop-down images are datauInt[0] by datauInt[1] pixels, 200
                            // density-independent pixels square by default; the closed spinner
                            // shows them at half that size.
                            if (datauInt==null || datauInt.Count!=2)
                                datauInt = new List<uint>{ (uint)(200 * Data.metrics.Density), (uint)(200 * Data.metrics.Density ) };

                            // The spinner carries its item so the selection handler can find it
                            // from the sender.
                            spinner.mTag = this;

                            SimpleImageArrayAdapter imageArrayAdapter = new SimpleImageArrayAdapter (Card._Activity, datar,
                                (int)datauInt[0],(int)datauInt[1]);
                            imageArrayAdapter.sp=spinner;


                            spinner.Adapter = imageArrayAdapter;
                            spinner.SetSelection(mUtils.mSettings.LoadInt(key, dataInt[0]));
                            spinner.ItemSelected += image_ItemSelected;
                            li.AddView(spinner);

                            v = li;
                            break;

                        case ItemType.List:
                            LinearLayout l=new LinearLayout(Card._Activity);
                            l.Orientation=Orientation.Vertical;
                            
                            mTextView t=new mTextView(Card._Activity);
                            t.Text=text;
                            t.TextAlignment =TextAlignment.Gravity;
                            t.Gravity=GravityFlags.CenterVertical | GravityFlags.Left;
                            t.SetTextSize(ComplexUnitType.Sp, 12);
                            t.SetTextColor(Color.WhiteSmoke);

                            l.AddView (t);

                            spinner = new mUtils.mSpinner(Card._Activity);

                            if (dataInt==null || dataInt.Count!=1)
                                dataInt = new List<int>{ 0 };

                            spinner.mTag = this;

                            // dataString must be set for a List item; a null list throws here.
                            ArrayAdapter<string> dataAdapter=new ArrayAdapter<string> (Card._Activity,
                                        Android.Resource.Layout.SimpleSpinnerItem, dataString.ToArray());
                            
                            dataAdapter.SetDropDownViewResource (Android.Resource.Layout.SimpleSpinnerDropDownItem);
                            spinner.Adapter = dataAdapter;
                            spinner.SetSelection(mUtils.mSettings.LoadInt(key, dataInt[0]));

                            spinner.ItemSelected += spinner_ItemSelected;
                            l.AddView(spinner);

                            v=l;
                            break;

                        case ItemType.br:
                            v=new brView(Card._Activity);
                            break;

                        case ItemType.Text:
                            mTextView tx=new mTextView(Card._Activity);
                            tx.Text=text;
                            tx.TextAlignment=TextAlignment.Center;
                            tx.Gravity=GravityFlags.Center;
                            tx.SetTextSize(ComplexUnitType.Sp, 12);
                            tx.SetTextColor(Color.WhiteSmoke);
                            v=tx;
                            break;

                        case ItemType.Bool:
                            LinearLayout ll=new LinearLayout(Card._Activity);
                            ll.Orientation=Orientation.Horizontal;
                            
                            mTextView te=new mTextView(Card._Activity);
                            te.Text=text;
                            te.TextAlignment =TextAlignment.Center;
                            te.Gravity=GravityFlags.Center;
                            te.SetTextSize(ComplexUnitType.Sp, 12);
                            te.SetTextColor(Color.WhiteSmoke);

                            cmButton cm = new cmButton(Card._Activity);
                            cm.circle = false;
                            cm.Set(sz);
                            cm.color = Color.White;
                            cm.cHandler += Bt_cHandler;
                            cm.mTag = this;
                            // The label stores the button, so T_Click forwards a tap on the text
                            // as a tap on the button.
                            te.mTag=cm;
                            te.Click += T_Click;
                            button=cm;
                            ll.AddView(cm);
                            ll.AddView(te);
                            te.SetWidth(sz * 2);

                            v=ll;

                            // The matching list needs three values: the off value, the on value,
                            // and the default used when nothing is saved; otherwise it becomes 0,
                            // 1, 0. Any loaded value other than the off value shows as on. For
                            // example, with {0, 1, 0} and a saved 1, the button shows the on glyph
                            // for a checkbox (RadioGroup 0) or the one for a radio.
                            switch (type)
                                {
                                case 'I':
                                    if (dataInt==null || dataInt.Count!=3)
                                        dataInt = new List<int>{ 0, 1, 0 };
                                    cm.iTag = mUtils.mSettings.LoadInt(key, dataInt[2]);
                                    cm.Text=(cm.iTag == dataInt[0]) ? "Є" : (this.RadioGroup==0) ? "Ѕ" : "І";
                                    
                                    break;
                                case 'U':
                                    if (datauInt==null ||  datauInt.Count!=3)
                                        datauInt = new List<uint>{ 0, 1, 0 };
                                    cm.uTag = mUtils.mSettings.LoadUInt(key, datauInt[2]);
                                    cm.Text=(cm.uTag == datauInt[0]) ? "Є" : (this.RadioGroup ==0 ) ? "Ѕ" : "І";

                                    break;
                                case 'D':
                                    if (dataDouble==null || dataDouble.Count!=3)
                                        dataDouble = new List<double>{ 0, 1, 0 };
                                    cm.dTag = mUtils.mSettings.LoadDouble(key, dataDouble[2]);
                                    cm.Text=(cm.dTag == dataDouble[0]) ? "Є" : (this.RadioGroup==0) ? "Ѕ" : "І";

                                    break;
                                }
                            break;
                        }
                    }
                return v;
                }
            }

        static void T_Click(object sender, EventArgs e)
            {
            Bt_cHandler((sender as mTextView).mTag);
            }

        private void image_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
            {
            mSpinner s=sender as mSpinner;
            if (s!=null)
                {
                SettingsItem it = s.mTag as SettingsItem;
                // The position is stored before the action runs, so the action sees it. If the
                // action vetoes, nothing is saved, but dataInt[0] still holds the new position.
                it.dataInt[0] = e.Position;
                if ((it.itemaction != null) &&(!it.itemaction(it)))
                   return;
                mSettings.SaveInt(key, e.Position);
                }
            }

        /// <summary>
        /// This follows the same flow as image_ItemSelected, for text spinners.
        /// </summary>
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
            {
            mSpinner s=sender as mSpinner;
            if (s!=null)
                {
                SettingsItem it = s.mTag as SettingsItem;
                it.dataInt[0] = e.Position;
                if ((it.itemaction != null) &&(!it.itemaction(it)))
                   return;
                mSettings.SaveInt(key, e.Position);
                }
            }

        /// <summary>
        /// Writes the on value (index 1) when state is true and the off value (index 0) otherwise,
        /// refreshes the glyph and saves the value under the key. The item's view must already be
        /// built as a Bool item, because button and the three-value lists are set only there; other
        /// type codes change nothing.
        /// </summary>
        public static void SetButton(SettingsItem it, bool state)
            {
            switch (it.type)
                {
                case 'I':
                    if (state) {
                        it.button.iTag = it.dataInt[1];
                    } else {
                        it.button.iTag = it.dataInt[0];
                    }
                    it.button.Text=(it.button.iTag == it.dataInt[0]) ? "Є" : (it.RadioGroup==0) ? "Ѕ" : "І";
                    mSettings.SaveInt(it.key, it.button.iTag);
                    break;
                case 'U':
                    if (state) {
                        it.button.uTag = it.datauInt[1];
                    } else {
                        it.button.uTag = it.datauInt[0];
                    }
                    it.button.Text=(it.button.uTag == it.datauInt[0]) ? "Є" : (it.RadioGroup==0) ? "Ѕ" : "І";
                    mSettings.SaveUInt(it.key, it.button.uTag);
                    break;
                case 'D':
                    if (state) {
                        it.button.dTag = it.dataDouble[1];
                    } else {
                        it.button.dTag = it.dataDouble[0];
                    }
                    it.button.Text=(it.button.dTag == it.dataDouble[0]) ? "Є":(it.RadioGroup==0) ? "Ѕ" : "І";
                    mSettings.SaveDouble(it.key, it.button.dTag);
                    break;
                }
            }

        /// <summary>
        /// Returns false only when the value equals the off value, so any other value, or an
        /// unhandled type code, counts as on.
        /// </summary>
        public static bool GetButton(SettingsItem it)
            {
            switch (it.type)
                {
                case 'I':
                    if (it.button.iTag == it.dataInt[0])
                        return false;
                    break;
                case 'U':
                    if (it.button.uTag == it.datauInt[0])
                        return false;
                    break;
                case 'D':
                    if (it.button.dTag == it.dataDouble[0])
                        return false;
                    break;
                }
            return true;
            }

        static void Bt_cHandler(object sender)
            {
            cmButton bt=sender as cmButton;
            if (bt!=null)
                {
                SettingsItem it=(bt.mTag as SettingsItem);
                // The action runs before any state change and sees the old value; returning false
                // leaves the button as it was.
                if ((it.itemaction!=null) && (!it.itemaction(it)))
                        return;
                // A checkbox flips between its on and off values.
                if (it.RadioGroup == 0)
                    {
                    bool set = GetButton(it);
                    SetButton(it, !set);
                    }
                else
                    if (!GetButton(it))
                    {
                        // A radio that is already on ignores the tap. Otherwise every item in the
                        // same group and radio group is turned off, this one included, and then
                        // this one is turned on, so it ends as the only one on in its set.
                        it.par.RadioGroup(it.Group, it.RadioGroup, false);
                        SetButton(it, true);
                    }
                }
            }

        /// <summary>
        /// Drops the cached view and the owner link; the view itself is neither detached from its
        /// parent nor disposed here.
        /// </summary>
        public void Dispose()
            {
            if (v != null)
                {
                v = null;
                }
            par = null;
            }
        }
    }
