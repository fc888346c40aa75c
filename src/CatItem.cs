/*
 * Holds a name and label plus a check state and visibility set only by the constructor, and
 * compares by Name so that collections of these items can be sorted or searched by name.
 */
using System;
namespace fenmevan
{
	public class CatItem:IComparable
	{
		string name;
		string label;
		public string Name{get{return name;}set{name=value;}}
		public string Label{get{return label;}set{label=value;}}
	
		int chk=0;
		public string Chk{get
			{
				// Check states 1 and 2 and every other value each map to a different one-character
				// string.
				switch(chk)
				{
					case 1: return "Ѕ";
					case 2: return "І";
					default: return "Є";
				}

			}
		}
		public int ChkI{get{return chk;}}




		bool vis=false;
		public bool Visible{get{return vis;}}


		public CatItem(string n,string l,int c,bool v)
		{
			name=n;
			label=l;
			chk=c;
			vis=v;
		}

		/// <summary>
		/// Null and any other type compare as equal, returning 0.
		/// </summary>
		public int CompareTo(object o)
		{
			if (o is string)
				return Name.CompareTo(o as string);

			if (o is CatItem)
				return Name.CompareTo((o as CatItem).Name);

			if (o is MenuItemT)
				return Name.CompareTo(o.ToString());

			return 0;
		}
	} 
}
