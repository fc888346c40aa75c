/*
 * Holds a hand of Mah tiles and offers lookups by Value, selection helpers and a clamped sum. It
 * also has a byte format that SaveToStream writes and FromBytes reads back. Tile events reaching
 * card_stateupdated or none_event, and drops passed to StartDropEvent, are raised again through
 * cHandler as MahsArgs with this list as sender.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace fenmevan
{
	public class Mahs : List<Mah>
	{
	
		#region MahComparer
		
		public int dsort;
		/// <summary>
		/// Direction is read from dsort on each call, so set dsort first.
		/// </summary>
		public void Sort()
		{
			MahComparer c=new MahComparer();
			c.Direction=dsort;
			this.Sort(c);
		}
		#endregion
		
		#region Другие Функции
		
		public int U0,U1,U2,U3;


		public void Set(int r = -1)
		{
			for (var i = 0; i < this.Count; i++)
				this[i].set(r);
		}

		/// <summary>
		/// Each Value counts at most limit: values 3 and 20 with the default 15 sum to 18.
		/// </summary>
		public int Sum(int limit = 15)
		{
			var res = 0;
			for (var i = 0; i < this.Count; i++)
			{
				res += this[i].Value > limit ? limit : this[i].Value;
			}
			return res;
		}
		
		public Mah FirstByRange(int range)
		{
			for(int i=0;i<Count;i++)
			{
				if(this[i].Value==range) return this[i];
			}
			return null;
		}
	
	
		public Mah Get(int range)
		{
			for(int i=0;i<Count;i++)
			{
				if(this[i].Value==range) return this[i];
			}
			return null;
		}

		public void SelectAll()
		{
			for(int i=0;i<Count;i++)
			{
				this[i].Select();
			}
		}
		
		/// <summary>
		/// Appends new Mah objects built from each selected Value to d, not the selected objects
		/// themselves, and returns how many were added.
		/// </summary>
		public int CopySelected(Mahs d)
		{
			int cnt=0;
			for(int i=0;i<Count;i++)
			{
				if(this[i].IsSelected)
				{
					d.Add(new Mah(this[i].Value));
					cnt++;
				}
			}
			return cnt;
		}

		public void DeselectAll()
		{
			for(int i=0;i<Count;i++)
			{
				this[i].Deselect();
			}
		}
		
		public Mah FirstSelected()
		{
			for(int i=0;i<this.Count;i++)
			{
				if(this[i].IsSelected) return this[i];
			}
			
			return null;
		}
		
		public Mahs Selected()
		{
			Mahs r=new Mahs();
			for(int i=0;i<Count;i++)
				if(this[i].IsSelected)r.Add(this[i]);
			return r;
		}
		
		public int SelectedCount()
		{
			int ret=0;
			for(int i=0;i<Count;i++)
				if(this[i].IsSelected)ret++;
			return ret;
		}
		
		public int RangeCount(int range)
		{
			int ret=0;
			for(int i=0;i<Count;i++)
				if(this[i].Value==range)ret++;
			return ret;
		}
		
		public bool IsSameRange
		{
			// Needs at least one item, because this[0] is read first.
			get
			{
				int first=this[0].Value;
				for(int i=1;i<Count;i++)
				{
					if(this[i].Value!=first) return false;
				}
				return true;
			}
		}
		
		#endregion Другие Функции

		#region Сохранение
		public string SaveToString(string pref)
		{
			StringBuilder res=new StringBuilder();
			for (int i=0;i<Count;i++)
			{
				res.AppendFormat("{0}({1})\n",pref,this[i].ToString());
			}
			return res.ToString();
		}
		
		/// <summary>
		/// The layout is the prefix bytes, then a four-byte count from BinaryWriter, then one byte
		/// per tile from ToByte.
		/// </summary>
		public void SaveToStream(byte[] pref, Stream stream)
		{
			var off = 0;
			if (pref!=null)
			{
				off=0;
				for (;off<pref.Length; off++)
					stream.WriteByte(pref[off]);
			}
			
			var w=new BinaryWriter(stream);	
			w.Write(this.Count);
			off=0;
			for (;off<Count; off++)
				stream.WriteByte(this[off].ToByte());
		}
		
		/// <summary>
		/// Reads the layout that SaveToStream writes, starting just past the match of pref. A
		/// negative offset from BOff adds nothing. Tiles are appended, and the list is not cleared
		/// first.
		/// </summary>
		public void FromBytes(byte[] pref,byte[] source)
		{				
			var off=mUtils.mBA.BOff(source,pref);
			if (off>=0)
			{
				off+=pref.Length;
				var len = BitConverter.ToInt32(source,off);
				off+=4;
				for(var i = 0;i<len;i++)
				{
					var m = new Mah(0);					
					m.FromByte(source[off+i]);
					this.Add(m);
				}
			}
		}
		
		
		#endregion Сохранение

		#region MahCards
		public delegate void MahHandler(object sender, MahsArgs e);
		
		/// <summary>
		/// Starts with an empty handler, so raising it with no subscribers does nothing.
		/// </summary>
		public event MahHandler cHandler = (a,b)=>{};
		
		public void StartDropEvent(Mah card,Android.Graphics.Point p,object sender, object o2)
		{
			cHandler?.Invoke(this, new MahsArgs(card,MahAction.Drop,p,sender,o2));
		}
		
		protected void card_stateupdated(object sender, MahArgs e)
		{
			// For a drop the tile arrives in e.data and the data slot is sent as null. For other
			// actions the sender is the tile and e.data is passed on.
			var card = e.Type == MahAction.Drop ? e.data as Mah : sender as Mah;
			cHandler?.Invoke(this, new MahsArgs(card,e.Type,e.point,
				e.Type==MahAction.Drop?null:e.data,
				null
				));
		}
		
		protected void none_event(object sender, object e)
		{		
			cHandler?.Invoke(this, new MahsArgs(null,MahAction.None,new Android.Graphics.Point(0,0),null,null));
		}
		#endregion MahCards
	}

}
