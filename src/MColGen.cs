/*
 * Builds a shuffled pool of tile codes and hands them out. Generate first calls rr to seed the
 * shared Random r. It then lays out decks of 144 codes, trims the ordered list to Num and moves
 * the codes into this list in random order. Get() draws with r, so Generate must run before it.
 * FromByte keeps only the low six bits of a code.
 */
using System;
using System.Collections.Generic;

namespace fenmevan
{
	public class MColGen : List<byte>
	{			
		public static byte ToByte(int Bottom)
		{
			return (byte)Bottom;
		}
		
		public static int FromByte(byte b)
		{
			return b & 63;
		}
	
		public int Num=144;
		int Decs=1;
		
		public MColGen():base()
		{
		}
		
		public Random r;
		void rr(bool regenarate=false)
		{
			// On regenerate the stored seed is reused, so the same shuffle and the same later
			// draws repeat. Otherwise the seed cycles 1..5 in trial play with No1 at 0, and comes
			// from clock ticks in other play.
			var last_pos = mUtils.mSettings.LoadInt("rpos",0);
			
			if (!regenarate)
			{
				if (mVersion.IsTrial && Data.ggd.No1==0)
				{
					last_pos+=1;
					if (last_pos>5||last_pos<1)
						last_pos=1;
				}
				else
					last_pos=(int)System.DateTime.Now.Ticks;

				Data.curgen= last_pos;
				r = new Random(last_pos);
				mUtils.mSettings.SaveInt("rpos", last_pos);
			} 
			else 
			{
				Data.curgen=last_pos;
				r = new Random(last_pos) ;
			}
		}

		public void  Generate(bool regenerate=false)
		{
			{
				List<byte> d=new List<byte>();
				Clear();
				
				rr(regenerate);
				// Each deck is codes 0..33 four times (136) plus codes 34..41 once (8), 144 in
				// all. For example, Num 200 gives 2 decks, and the 288 codes are trimmed to 200.
				Decs=(int)Math.Ceiling(Num /(double)(144));
				if (Decs==0)Decs=1;
				
				for (int i=0;i<Decs;i++)
                {
					for (int k=0;k<27;k++)
					{
						byte mc=MColGen.ToByte(k);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
					}
					
					for (int k=27;k<31;k++)
					{
						byte mc=MColGen.ToByte(k);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
					}
					
					for (int k=31;k<34;k++)
					{
						byte mc=MColGen.ToByte(k);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
						d.Add(mc);
					}
					
					for (int k=34;k<42;k++)
					{
						byte mc=MColGen.ToByte(k);
						d.Add(mc);
					}
				}
				
				while (d.Count > Num) {
					d.RemoveAt (d.Count - 1);
				}
				
				while(d.Count>0)
				{
					byte mc=d[r.Next(0,d.Count)];
					d.Remove(mc);
					this.Add(mc);
				}
			}
		}
		
		public Mah Get()
		{
			Mah res=null;
			
			if (Count>0)
			{
				
					
					var mc=this[r.Next(0,Count)];
					res=new Mah(mc);
					this.Remove(mc);
				
			}
			
			return res;
		}
		
		public Mah Get(int Value)
		{
			Mah res=null;
			
			for (var i=0;i<Count;i++ )
			{
				if (MColGen.FromByte(this[i])==Value)
				{					
						res=new Mah(this[i]);				
						this.Remove(this[i]);
						return res;
				}
			}
			
			return res;
		}
		
	
	}
}
