using System;
using System.IO;
using System.Timers;
using System.Linq;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Runtime;
using mUtils;

namespace fenmevan
        {          
        public class WFBoard: CGameEngine 
        {
		public RowLayout main;
		brView br; //bottom row
		DeckMT[] deck;//steck
		DeckUniversal[] target;
		DeckUniversal coloda;
		Card two;
		bool allow;
		
		
		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			this.size (e.Right-e.Left , e.Bottom-e.Top);
		}

		public override void Dispose()
         	{
         		;
         	}
		
		public override void TimerProc()
		{ //state 1 or 2 0.001s
		Data.time++;
			if(Data.score==1){ 
				if(Data.time%10==0 && Data.s4et-2>=0)
					Data.s4et-=2; 
				}		
			infoupdate();
		}
		
		void Score(int s)
		{
		if(Data.score==1){
			Data.s4et+=s;
			if(Data.s4et<0)Data.s4et=0;			
			infoupdate();
			return;
		}
		if(Data.score==2 || Data.score==3){
				if(Data.ggd.deal[0]==1) Data.s4et+=s; else Data.s4et+=5;		
				infoupdate();
			}
		}
		
		
		
		public override void Update() 
		{
		if (deck!=null) 
				for(int i=0;i<deck.Length;i++) deck[i].Update();
		if (target!=null) 
				for (int i=0;i<target.Length;i++) target[i].Update();
		if((coloda!=null)&&(coloda!=null)) coloda.Update();
		}
		
		void makecolumns()
		{
		main.RemoveAllViews();		
		if(deck!=null)	for(int i=0;i<deck.Count();i++){
							if(deck[i]!=null){
							deck[i].cHandler-=tableau_cHandler;
							deck[i].clear(true);
							}
			}
		if(target!=null)	for(int i=0;i<target.Count();i++){
							if(target[i]!=null) target[i].clear(true);
			}
		if(coloda!=null) coloda.clear(true);

		deck=new DeckMT[Data.ggd.ca];
		target=new DeckUniversal[Data.ggd.ct];
		coloda=new DeckUniversal();
		coloda.Type=DeckType.Stack;
		coloda.OneCard=true;
		coloda.Back=true;
		coloda.Multiselect=true;
		
		main.AddView(coloda.sp);
		
		for (int i=0;i<target.Length;i++){
			target[i]=new DeckUniversal();
			target[i].OneCard = true;
			target[i].Active=true;
			target[i].Back=false;
			target[i].Type=DeckType.Foundation;
			if(Data.ggd.targetorcell!=null) target[i].FreeCell=Data.ggd.targetorcell[i];else target[i].FreeCell=0;
			if(Data.ggd.TargetBuild!=null) target[i].Build=Data.ggd.TargetBuild[i];
			if(Data.ggd.TargetBase!=null) target[i].TargetBase=Data.ggd.TargetBase[i];
			main.AddView(target[i].sp);		
			}
			
		main.AddView(br);
		
		for (int i=0;i<Data.ggd.ca;i++){
			deck[i]= new DeckMT();
			deck[i].Multiselect = true;
			deck[i].sort = ComparisonType.Suit;
			deck[i].DropZone = true;
			deck[i].RowPos = i; 
			main.AddView(deck[i].sp);
			deck[i].Active=true;
			deck[i].VisibleSelection = true;
			deck[i].cHandler+=tableau_cHandler;
			}
		allow=true;
		}
		
		
		public override void newgame(bool regenerate=false)
		{
		var kz=0;
		while(true){
		Data.reset=0;
		Data.bonus=0;
		allow=false;
		Data.state=0;
			if(Data.score==1)Data.s4et=0;
			else 
				if(Data.score==2) Data.s4et= -52;
				else  if(Data.score==3) Data.s4et= -52+ mUtils.Stat.vegas;

			
		Data.User1=Data.ggd.ca-2;
		Data.User2=Data.ggd.ca-1;
		Data.show=0;
		Data.time=0;
		Data.stop=0;
		Data.setggd();
		Card.DisableMode=1;
		
		undo.Clear();
		two=null;
		dm(BoardState.ClearMsg);;
		dm(BoardState.Undo);;
		StopTimer();
		if(!regenerate && kz==0){mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");}//sound
		Data.setggd();
		makecolumns();
		setbaseimages(false);

		if(Data.score==2 || Data.score==3)if(Data.VegasLimit==1)Data.ggd.redeal=Data.ggd.draw-1;
		CColGen cg=new CColGen();
		cg.suits=Data.ggd.suits;
		cg.Decs=Data.ggd.numdeck+1;
		cg.Back=!(Data.ggd.allopen==1);
		if (Data.ggd.cards!=null)cg.ranges = Data.ggd.cards;
		cg.Generate(regenerate);
		deal(cg);
		Data.redeal2=Data.ggd.redeal;
		coloda.State();
		infoupdate();
		SpecialButtonState();
		fromcoloda(false);
		if(chknomoves()!=null) break;
		regenerate=false;
		kz++;
		}
	dm(BoardState.SpecialButton);;
   	dm(BoardState.UnProgress);;
		resize();
		}
		
		void deal(CColGen c)
		{
		int id=0;
		for(int i=0;i<Data.ggd.ca;i++)
			{	
				for (int j=0;j<Data.ggd.basecard;j++){
					if(Data.ggd.tocoloda!=null && Data.ggd.tocoloda.Contains(id)){
						deck[i].Add(new Card(0,0));
						deck[i][j].Disabled=true;
						deck[i][j].row=i;
						deck[i][j].col=j;
						id++;
					}
					else{
					deck[i].Add(c.Get());
					if(i<Data.User1) deck[i][j].Back=true;
					deck[i][j].row=i;
					deck[i][j].col=j;
					id++;
					}
					
				}
			}
		Card k;
		while((k=c.Get())!=null){
		   k.Back=true;
		   coloda.Add(k);
		}
		}
		
		static DeckMT DeckFromCard(Card c)
		{ 
		if(c.pd!=null && c.pd is DeckMT )return c.pd as DeckMT;
		return null;
		}
		
		Card T_sr; DeckUniversal T_sd2;DeckUniversal T_td;
		List<int> numdecks;
		List<Card> m_cards;
		List<Card> m_target;		
		List<View> tomovebase;
		
		public override void DealNext()
		{
		if(numdecks!=null && numdecks.Count>0){
			int id=numdecks[0];
			T_sr=m_cards[0];
			T_sd2=coloda;
			T_td=target[id];
			Data.stop=1;
			fakecardmove(coloda.sp.getRelativeLeft(canva),coloda.sp.getRelativeTop(canva), 
				T_td.sp.getRelativeLeft(canva),
				T_td.sp.getRelativeTop(canva),200,T_sr);
			numdecks.RemoveAt(0);
			m_cards.RemoveAt(0);
			Card._Handler.PostDelayed(()=>{
				T_sr.Hidden=false;
				fakecardremove();
				dm(BoardState.DealNext);
				},350);
		}
		else Data.stop=0;
			
		}

                public override void DealGolf()
		{
		if(m_cards!=null){
			if(m_cards.Count>0){
			T_sr=m_target[0];
			Data.stop=1;
			if(Card.SAnimation) {
				fakecardmove(tomovebase[0].getRelativeLeft(canva),tomovebase[0].getRelativeTop(canva), 
				m_target[0].getRelativeLeft(canva),
				m_target[0].getRelativeTop(canva),200,T_sr);
			m_cards.RemoveAt(0);
			m_target.RemoveAt(0);
			tomovebase.RemoveAt(0);
			Card._Handler.PostDelayed(()=>{
				fakecardremove();
				T_sr.Disabled=false;
				dm(BoardState.DealGolf);
				},350);
			}else{
				m_cards.RemoveAt(0);
				m_target.RemoveAt(0);
				tomovebase.RemoveAt(0);
				T_sr.Disabled=false;
				dm(BoardState.DealGolf);
				}
			}
			else if(!fromcoloda(true)) Data.stop=0;
		}
		else Data.stop=0;	
			
		}
		
				public override void autofinishStart()
		{
		}
		
		
		
		static int chkend()
		{
		if(Data.User2>0) return 0;
		return 1;
		}
		
		public override bool ForMove(Card c)
		{
		if (c.Disabled) return false;
		if (c.Back) return false;
		if (target!=null && target.Length > 0 && target[0].Contains(c)) return false;
		if(Data.time==0) StartTimer();
		c.Select05();
		return true; 
		}
		
		static bool IsNei(Card c1,Card c2)
		{
		if(Math.Abs(c1.row-c2.row)<=1 && Math.Abs(c1.col-c2.col)<=1) return true;
		return false;
		}
		
		bool CanSelect(Card c)
		{
		if (c.Range == 0) return false;
		if (c.Back) return false;
		if(two==null){ 
			if(c.row == 0) return false;
			return true;
			}
		if(IsNei(c,two) && Data.IsPair(c,two)) return true;
		return false;
		}
		
		static bool CanSelect(Card c,Card two)
		{
		if (c.Range == 0) return false;
		if (c.Back) return false;
		if(two==null){ 
			if(c.row == 0) return false;
			return true;
			}
		if(IsNei(c,two) && Data.IsPair(c,two)) return true;
		return false;
		}
		
		
		Card chknomoves()
		{
		
		for(int i=Data.ggd.ca-1;i>0;i--)
			for(int j=deck[i].Count-1;j>=0;j--)
		{
			if(!deck[i][j].Disabled &&
				deck[i][j].Range>0 &&
				deck[i][j].Back==false )
				{
				int l=i>0? i-1: i;
				int r=i<Data.ggd.ca-1?i+1:i;
				int up = j>0 ? j-1: j;
				int dw = j<deck[i].Count-1 ? j+1: j;
				
				for(int k=l;k<=r;k++)//обзор окресностей
					for(int h=up;h<=dw;h++)//обзор окресностей
						{
						if(k==i && h==j)continue;
							if(!deck[k][h].Disabled &&
								deck[k][h].Range>0 && 
								!deck[k][h].Back &&
								Data.IsPair(deck[k][h],deck[i][j])) 
								{
								return deck[i][j]; }
						}
			}
		}
		return null;}
		
		bool Select(Card c)
		{
		if (c.Back)return false;
		if(Data.time==0) StartTimer();
		DeckMT d =DeckFromCard(c);
		if (d!=null)
		if (CanSelect(c))
			{
			two=c;
			d.Select(c);
			return true;
			}
		return false;
		} 

		void Deselect()
		{
		int i=0;
		for( i=0;i<deck.Count();i++)
			deck[i].DeselectAll();
		for( i=0;i<target.Count();i++)	
			target[i].DeselectAll();
		two=null;
		}
		
		void Deselect(Card c)
		{
		c.Deselect();
		Deselect();
		}
		
		Card getcard()
		{
		Card c=null;
		for(int i=0;i<target.Count();i++)
		if(target[i].Count>0){ 
			c=target[i][0];
			target[i].Remove(c,false);
			c.pd=target[i];
			return c;
			}
		if(coloda.Count>0){
			c=coloda[0];
			coloda.Remove(c,false);
			c.pd=coloda;
			}

		return c;
		}

		
		void add()
		{
		m_cards=new List<Card>();
		m_target=new List<Card>();
		tomovebase=new List<View>();
		for (int i=Data.ggd.ca-1;i>=0;i--)
			for(int j=0;j<Data.ggd.basecard;j++)
			if (deck[i][j].Range==0 && deck[i][j].Disabled==false )
				{
				Card c=getcard();
				if(c!=null){
				m_cards.Add(c);
				tomovebase.Add((c.pd as DeckUniversal).sp);
				m_target.Add(deck[i][j]);
				deck[i][j].set(c.Suit,c.Range);
				deck[i][j].Disabled=true;
				}
				
				}
		if(m_cards.Count>0) dm(BoardState.DealGolf);;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
		if(Data.state!=0)return false;
		Data.ToStream(stream);
		for(int i=0;i<Data.ggd.ca;i++)
					{byte[] a={(byte)211,(byte)211,(byte)211,(byte)i};
						deck[i].SaveToStream(a,stream);}

		for(int i=0;i<target.Length;i++)
					{byte[] a={(byte)212,(byte)212,(byte)212,(byte)i};
						target[i].SaveToStream(a,stream);}
		
		byte[] b={(byte)213,(byte)213,(byte)213,1};
		coloda.SaveToStream(b,stream);
		if(!isundo) undo.Save();
		return true;
		}

		public override bool LoadState(byte[] array,bool isundo=false) 
		{
		if(array==null)return false;
		allow=false;
		if(Data.FromBytes(array)){
			if(!isundo)undo.Load();
			dm(BoardState.Undo);;
			dm(BoardState.SpecialButton);;
			
			makecolumns();
			setbaseimages(false);
			

			for(int i=0;i<Data.ggd.ca;i++)
					{byte[] a={(byte)211,(byte)211,(byte)211,(byte)i};
					deck[i].clear(false);
						deck[i].FromBytes(a,array);
						for(int j=0;j<Data.ggd.basecard;j++){
							deck[i][j].row=i;
							deck[i][j].col=j;
						}
					}

			for(int i=0;i<target.Length;i++)
					{
						byte[] a={(byte)212,(byte)212,(byte)212,(byte)i};
						target[i].clear(false);
						target[i].FromBytes(a,array);
						target[i].State();
						}
					
						byte[] b={(byte)213,(byte)213,(byte)213,1};
					coloda.clear(false);
					coloda.FromBytes(b,array);
					coloda.State();
					chk(false);

					infoupdate();
					resize();
					SpecialButtonState();
					dm(BoardState.SpecialButton);
					StartTimer();
					Data.stop=0;
					return true;
					}
		return false;
		}
		
		public WFBoard(RelativeLayout cnv):base(cnv) 
		{
		
		main=new RowLayout(Card._Activity);
		br=new brView(Card._Activity);
		canva.AddView(main);
		Stat.Load();
		
		}

		
		
		void setbaseimages(bool empty=false)
		{
		for(int i=0;i<target.Length;i++)target[i].State();
		}
		
		bool fromcoloda(bool any)
		{
			Data.bonus=0;
			Deselect();

			bool a=false;
			if(Data.ggd.NoGroupMoves==1) for(int i=0;i<Data.ggd.ct;i++) if(target[i].Count>0) return a;

			if(coloda.Count>0)
			{ 
			if(Data.ggd.anytoempty==1)
				for(int i=0;i<Data.ggd.ct;i++) target[i].clear(true);
			
			if(m_cards==null || numdecks==null){ m_cards=new List<Card>(); numdecks=new List<int>();	}
			else {m_cards.Clear(); numdecks.Clear();}
			for(int i=0;i<Data.ggd.ct && coloda.Count>0;i++)			
				if(target[i].Count==0)
					{
						if(Card.SAnimation && any){
						Card c=coloda[0];
						coloda.Remove(c,false);
						c.Back=false;
						c.Hidden=true;
						target[i].Insert(c,0);
						m_cards.Add(c);
						numdecks.Add(i);
						}else{
							Card c=coloda[0];
							coloda.Remove(c,false);
							c.Back=false;
							target[i].Insert(c,0);
						}}
			
			if(Card.SAnimation && any){a=true;dm(BoardState.DealNext);;}
			}
			return a;
		}

		void makeundo()
		{
			MemoryStream m=new MemoryStream();
			SaveStateToStream(m,true);
			undo.Add(new UndoItem(m));
			dm(BoardState.Undo);;
		}
		
		void tableau_cHandler(object sender, DeckArgs e)
		{
		if(Data.stop==1)return;
		if(Data.time==0) StartTimer();
			switch(e.Action)
			{
				case CardAction.DTap : SpecialButton(); break;
				case CardAction.Drop :{ 
					Card c2=e.obj2 as Card;
					if(c2!=null){
						mSound.PlayEffect("/Sound/removepair.mp3");
						makeundo();
						if(e.Card.row==Data.User1+1 && c2.row==Data.User1)
									{
									if(Data.User1>0)Data.User1--;
									Data.User2=c2.row;
									Score(10);
									}
							else if(e.Card.row<c2.row)
									{
									if(Data.User1<Data.ggd.ca-2)Data.User1++;
									Score(-5);
									}
									else Score(2);
					

					c2.set(e.Card.Suit,e.Card.Range );
					e.Card.set(0,0);
					add();	
					chk(true);
					}
					Deselect();
					break;}
				case CardAction.Tap : {dm(BoardState.ClearMsg);;
					if(chknomoves()==null)dm(BoardState.None, Res.ByName("YOULOST"));;
					if(e.Card.IsSelected){Deselect(e.Card);break;}
					if(two==null){Select(e.Card);break;}
					if(CanSelect(e.Card))				
					{
						mSound.PlayEffect("/Sound/removepair.mp3");
						makeundo();
						
						if(two.row==Data.User1+1 && e.Card.row==Data.User1)
						{
							if(Data.User1>0)Data.User1--;
							Data.User2=e.Card.row;
							Score(10);
							}
							else if(two.row<e.Card.row)
							{
								if(Data.User1<Data.ggd.ca-2)Data.User1++;
								Score(-5);
							}
							else Score(2);
						
						e.Card.set(two.Suit,two.Range );
						two.set(0,0);
						add();
						chk(true);
						Deselect();
					}
					else { Deselect();Select(e.Card); }
					break;}
			}}
		public override bool IsTarget(Card c,Card d)
		{
		return CanSelect(d,c);
		}	
		public override bool IsTarget(Card c,Cards d)
		{
		return false;
		}	

		bool _finish=true;
		void chk(bool finish=true)
		{
		Cards cs= new Cards();
		_finish=finish;
		for(int i=0;i<Data.ggd.ca;i++)
			for (int j=0;j<Data.ggd.basecard;j++)
				if(!deck[i][j].Disabled)
					if(i>=Data.User1)
						{
						if(deck[i][j].Back)
							if(Card.SAnimation && finish)
							cs.Add(deck[i][j]);
							else deck[i][j].Back=false;
						}else 
						if(!deck[i][j].Back)
							if(Card.SAnimation && finish)
							cs.Add(deck[i][j]);
							else deck[i][j].Back=true;
						
			_sa=0;
			if(cs.Count>0) {
				_sa=cs.Count;
				Data.stop=1;
				for(int i=0;i<cs.Count;i++) {cs[i].opaended-= WFBoard_opaended;cs[i].opaended+= WFBoard_opaended;cs[i].Flip(600);}
				return;
				}
			if(finish)if(chkend()==1){Data.stop=0;undo.Clear();dm(BoardState.Win);;}
		}
		int _sa;
		void WFBoard_opaended (object sender, object any)
		{
		_sa--;
		if(_sa<=0)
		{
		Data.stop=0;
		if(_finish)if(chkend()==1){Data.stop=0;undo.Clear();dm(BoardState.Win);;}
		}
		}	
		
		void size( int w, int h)
		{
		panelWidth=w;
		panelHeight=h;
		if(deck!=null)
			resize();
		}
		
		int panelWidth;// width of the screen
		int panelHeight;// height of the screen
		int dy;
		void resize()
		{
		int w=panelWidth,h=panelHeight;
		if(w==0 || h==0 || !allow) return;
		if(Data.ggd.basecard==0)return;
		int r=Data.ggd.ca+1;
		int c=Data.ggd.basecard;
		int szWeight1=w/c;
		int cardHeight	= Card.shfromw((int)(szWeight1*0.8));
		for(;(cardHeight+main.verticalSpacing)*(r+1)>=h;cardHeight--);	
    		Cards._cw=  Card.swfromh( cardHeight);
		Cards._ch=cardHeight;
		dy=h-cardHeight;
		main.SetWH(w,h);
		for(int i=0;i<Data.ggd.ca;i++)
			deck[i].Size(szWeight1*c,cardHeight);
		for(int i=0;i<target.Length;i++)
			target[i].Size(0);
		coloda.Size(0);
		}

	
	}//class
}//namespace
