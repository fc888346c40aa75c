using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Runtime;
using Android.Graphics;
using Java.Lang;
using mUtils;
using static Android.Views.View;
using String = System.String;
using Object = Java.Lang.Object;


namespace fenmevan
{
    public class PRLBoard : CGameEngine
    {

        public LinearLayout panel = new LinearLayout(Card._Activity);

        public mUtils.OrdGridLayout main = new mUtils.OrdGridLayout(Card._Activity);
        public RowLayout main2 = new RowLayout(Card._Activity);
        List<DeckCC[]> deck;
        Deck[] target;
        Deck coloda;
        Cards list;
        Deck3 coloda3;
        bool allow;
        int panelWidth;
        int panelHeight;

        public PRLBoard(RelativeLayout cnv): base(cnv)
        {
            Card.ESOpa = 0.001f;
            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;
            repos();
            Stat.Load();
        }
        public override void Dispose()
        {
        }
        public override void OnLayoutChange(View.LayoutChangeEventArgs               e)
        {
            size(e.Right-e.Left, e.Bottom-e.Top);
        }
        public override void TimerProc()
        {
        Data.time ++;
            if (Data.score ==1 && Data.time %10 ==0) 
		    {
                if (Data.s4et - 2 >= 0)
                {
                    Data.s4et -= 2;
                }
            }
            infoupdate();
        }
        private void Score(int s)
		{
            if (Data.score == 1)
            {
                if (Data.ggd.Golf > 0)
                {
                    if (s == 10)
                    {
                        Data.s4et += 1 + Data.bonus;
                        Data.bonus++;
                    }
                    else if (s == -5)
                    {
                        Data.bonus = 0;
                        Data.s4et += s;
                    }
                    if (Data.s4et < 0)
                    {
                        Data.s4et = 0;
                    }
                    infoupdate();
                }
                else
                {
                    Data.s4et += s;
                    if (Data.s4et < 0)
                    {
                        Data.s4et = 0;
                    }
                    infoupdate();
                }
            }
            else if(Data.score ==2 || Data.score ==3)
            {
                if (s == 10)
                {
                    Data.s4et += 5;
                    infoupdate();
                }
            }
		}
public override void Update()
 {
            int k;
			if(deck!=null)
            { 
                for (int i = 0; i < deck.Count; i++)
                {
                    for (k = 0; k < Data.ggd.bonus[2]; k++)
                    {
                        deck[i][k].Update();
                    }
                }
            }
			if (target!=null)
			foreach (Deck d in target) 
			{
				d.Update ();
			}
			if (coloda!=null & coloda!=null)
				coloda.Update ();
			if (coloda3!=null & coloda3!=null)
				coloda3.Update ();
		 }
private void makecolumns() 
 {
     int k, i;
     main.RemoveAllViews();
     main2.RemoveAllViews();
     main.ColumnCount = Data.ggd.bonus[2];
			if(deck!=null) { 
                for (i = 0; i < deck.Count; i++)
                {
                    for (k = 0; k < deck[i].Count(); k++)
                    {
                        if (deck[i][k] != null)
                        {
                            deck[i][k].cHandler -= tableau_cHandler;
                            deck[i][k].clear();
                        }
                    }
                }
            }
			if (target!=null) {
				for (k = 0; k < target.Count(); k++) {
					if (target [k] != null) {
						target[k].cHandler -= target_cHandler;
						target[k].clear();
					}
				}
			}
			if (coloda!=null) {
				coloda.cHandler -= coloda_cHandler;
				coloda.clear();
			}
			if (coloda3!=null) {
				coloda3.cHandler -= coloda3_cHandler;
				coloda3.clear();
			}
			            deck = new List<DeckCC[]>();
				target = new Deck[Data.ggd.ct];
				coloda = new Deck ();
				coloda.IsStack = true;
				coloda3 = new Deck3 ();
				list = new Cards ();
				list.Multiselect = true;
            int j = 240;
			int l = 0;
		    if ((int)Build.VERSION.SdkInt < (int) BuildVersionCodes.Lollipop)
			    main.clear();
			for(i=0; i<Data.ggd.bonus[0]; i++) {
                deck.Add(new DeckCC [Data.ggd.bonus[2]]);
				for(k=0;k<Data.ggd.bonus[2]; k++) {
					deck[i][k] = new DeckCC ();
					deck[i][k].Angle=new float[2];
					deck[i][k].Multiselect = true;
				  	deck [i][k].sort = ComparisonType.Suit;
				  	if (Data.ggd.NoBuild!=null)
					    deck [i][k].NoBuild = Data.ggd.NoBuild[k];
				  	else
					    deck [i][k].NoBuild = 0;
				  	if (Data.ggd.tableausequence!=null)
				      	deck[i][k].SEQ = Data.ggd.tableausequence[k];
				  	else
				      	deck[i][k].SEQ = Data.ggd.sequence;
				  	if (Data.ggd.Spec!=null)
				      	deck[i][k].Spec = Data.ggd.Spec[k];
				  	else
				      	deck[i][k].Spec = Special.None;
				  	deck [i][k].Active = true;
				  	deck [i][k].DropZone = false;
				  	deck [i][k].Num = k;
				  	deck [i][k].cHandler += tableau_cHandler;
				    main.AddView(deck[i][k].sp, new GridLayout.LayoutParams(GridLayout.InvokeSpec(0), GridLayout.InvokeSpec(k)));
				    if ((int)Build.VERSION.SdkInt < (int) BuildVersionCodes.Lollipop)
					    main.Add(j, l++);
                    deck[i][k].sp.SetZ(j);
                    deck[i][k].level = i;
				}
				j--;
			}
			if ((int)Build.VERSION.SdkInt < (int) BuildVersionCodes.Lollipop)
				main.sort();

			for (k=0; k<target.Length; k++) 
			{
				target[k]=new Deck ();
				target [k].Active = true;
		      	target[k].Back=false;
		      	target[k].DropZone = true;
		      	if (Data.ggd.targetorcell!=null)
		          	target[k].FreeCell=Data.ggd.targetorcell[k];
		      	else
		          	target[k].FreeCell=0;
		      	if (Data.ggd.TargetBuild!=null)
		          	target[k].Build=Data.ggd.TargetBuild[k];
		        target[k].Type=DeckType.Foundation;
		      	if (Data.ggd.TargetBase!=null)
	             	target[k].TargetBase=Data.ggd.TargetBase[k];
				if (k>=Data.ggd.targetsequence.Length)
				{
		            target[k].SEQ = Data.ggd.targetsequence[0];
				}
				else
				{
                    target[k].SEQ = Data.ggd.targetsequence[k];
				}
				main2.AddView(target[k].bsw);
				target[k].cHandler += target_cHandler;
			}
			if(Data.ggd.NoMainDeck==0) 
			{
				if (Data.ggd.dealtowaste>0) 
				{
					coloda3.Back=false;
					coloda3.Multiselect=true;
					coloda3.OneCard=false;
					coloda3.DropZone = true;
					coloda3.Active = true;
					main2.AddView(coloda3.sw);
					coloda3.cHandler += coloda3_cHandler;
				}
				coloda.Active = true;
				coloda.Back=true;
				coloda.Multiselect=true;
				coloda.cHandler += coloda_cHandler;
				main2.AddView(coloda.bsw);
			}
			allow = true;
			resize();
  }
        private void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(bool regenerate = false)
 {
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;

			Data.state = 	0;
		  	if (Data.score ==1)
		      	Data.s4et = 0;
		  	else if (Data.score ==2) 
	      	    Data.s4et = -52;
		  	else if (Data.score ==3) 
	      	    Data.s4et = -52+Stat.vegas;
			

		  	Data.time=0;
			Data.stop=0;

		  Data.setggd ();
		  undo.Clear ();
			dm(BoardState.Undo);
	 StopTimer();
			
		if(!regenerate)
				mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");

		  makecolumns ();
		  setbaseimages (); 
		 
		  if(Data.score ==2 || Data.score ==3)
		  {
		    if(Data.VegasLimit ==1)
		    {
                 Data.ggd.redeal = Data.ggd.draw-1;
		    }
		  }
		  
		  CColGen g = new CColGen ();
		  g.suits = Data.ggd.suits;
		  g.Decs = Data.ggd.numdeck+1; 
		  g.Back = !(Data.ggd.allopen == 1);
		  if (Data.ggd.cards != null)
			  g.ranges = Data.ggd.cards;
		  g.Generate(regenerate);

	if (Data.ggd.SetBase > 0)
	{
		int i = 0;
		Card c = g.Get();
		int j = 0;
		int suit = c.Suit;

		while (target[j].FreeCell != 0)
		{
			j++;
		}
		if (j < Data.ggd.ct)
		{
			target[j].Add(c);
            Data.ggd.basecard = c.Range;
			setbaseimages();
			i++;
			while (i < Data.ggd.SetBase)
			{
				j = 0;
				while (j < Data.ggd.ct && (target[j].FreeCell != 0 || target[j].Count > 0))
				{
					j++;
				}
				if (j >= Data.ggd.ct)
				{
					break;
				}
				suit++;
				if (suit >= 4)
				{
					suit = 0;
				}
				c = g.Get(suit, Data.ggd.basecard);
				if (c == null)
				{
					break;
				}
				target[j].Add(c);
				i++;
			}
		}
	}

            int k;
		switch (Data.mode)
		{
				case Games.PARALLELS:
					for (k = 0; k < 4; k++)
						target[k].Insert(g.Get(k, 1), 0);
					for (; k < Data.ggd.ct; k++) {
						target[k].Insert(g.Get(k - 4, 13), 0);
					}
					break;
		}

		if (Data.ggd.Golf > 0 && Data.ggd.basecard > 0 && Data.ggd.ct ==1)
		{
			target [0].Add (g.Get ());
		}

		
		deal (g);
		Data.redeal2=Data.ggd.redeal;
		coloda.State();
		resize ();
		infoupdate ();
		dm(BoardState.UnProgress);
	}
        private void setz()
        { 
            if (Data.ggd.bonus[0] > 1)
            {
                for (int k = 0; k < Data.ggd.bonus[2]; k++)
                {
                    for (int i = 0; i < Data.ggd.bonus[1]; i++)
                    {
                        if (deck[0][k][i].Range == Card.EmptyRange)
                        {
                            for (int j = 1; j < Data.ggd.bonus[0]; j++)
                            {
                                deck[j - 1][k][i].set(deck[j][k][i].Suit, deck[j][k][i].Range);
                                deck[j][k][i].setMC(0, Card.EmptyRange);
                            }
                        }
                    }
                }
            }
        }
        private void deal(CColGen c)
        {
            Card C = null;
            for (int i=0;i< deck.Count; i++)
            {
                int num = 0;
                for (int k = 0; k < Data.ggd.bonus[2] & c.Count > 0; k++)
                {
                    for (int j = 0; j < Data.ggd.bonus[1] & c.Count > 0; j++)
                    {
                        C = null;
                        if (Data.ggd.tocoloda != null)
                        {
                            if (Data.ggd.tocoloda.Contains(num))
                            {
                                C = new Card(0, 0);
                                C.setMC(0, Card.EmptyRange);
                            }
                        }
                        if (j > 0)
                        {
                            C = new Card(0, 0);
                            C.setMC(0, Card.EmptyRange);
                        }
                        if (C == null)
                            C = c.Get();
                        deck[i][k].Add(C);
                        num++;
                    }
                }
            }
            setz();
            while ((C = c.Get()) != null)
            {
                C.Back = true;
                coloda.Add(C);
            }
        }
        static DeckCC DeckFromCard(Card c)
			{
				if (c.pd != null & c.pd is DeckCC)
					return c.pd as DeckCC;
				return null;
			}
        static Deck TargetFromCard(Card c)
			{
				if (c.pd != null & c.pd is Deck) {
					Deck f = c.pd as Deck;
					if (!f.IsStack)
						return f;
				}
				return null;
			}
			Card Selected()
			{
				Card c = null;
				if ((c = coloda3.FirstSelected ()) != null)
					return c;
				for (int k = 0; k < deck.Count; k++)
				{
					for (int i = 0; i < Data.ggd.bonus[2]; i++)
					{
						if ((c = deck[k][i].FirstSelected()) != null)
							return c;
					}
				}
				return c;
			}


        public override void DealNext()
        {
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }

        bool chkend()
        {
            int k = 0;
            if (Data.ggd.Golf > 0)
            {
                    for (int j = 0; j <deck.Count; j++)
                {
                    for (k = 0; k < Data.ggd.bonus[2]; k++)
                    {
                        for (int i = 0; i < deck[j][k].Count; i++)
                        {
                            if (deck[j][k][i].Range != Card.EmptyRange)
                                return false;
                        }
                    }
                }
                return true;
            }
            if (coloda3.Count > 0)
                return false;
            if (coloda.Count > 0)
                return false;
            for (int j = 0; j < deck.Count; j++)
            {
                for (k = 0; k < Data.ggd.bonus[2]; k++)
                {
                    for (int i = 0; i < deck[j][k].Count; i++)
                    {
                        if (deck[j][k][i].Range != Card.EmptyRange)
                            return false;
                    }
                }
            }
            for (k = 0; k < Data.ggd.ct; k++)
            {
                if (target[k].Count > 0 && target[k].FreeCell != 0)
                    return false;
            }
            return true;
        }
        DeckCC SelectedDeck()
        {
            for(int j=0; j<deck.Count; j++)
            { 
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    if (deck[j][i].FirstSelected() != null)
                        return deck[j][i];
                }
            }
            return null;
        }
        Deck SelectedTarget()
        {
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].FirstSelected() != null)
                    return target[i];
            }
            return null;
        }
        Card SelectedFromColoda()
        {
            Card C = null;
            if ((C = coloda3.FirstSelected()) != null)
                return C;
            return null;
        }
        public override bool    ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
            {
                StartTimer ();
            }
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            if (coloda3.Contains(c))
            {
                coloda3.Select05(c);
                for (int i = 0; i < deck.Count; i++)
                {
                    for (int j = 0; j < Data.ggd.bonus[2]; j++)
                        deck[i][j].DeselectAll();
                }
                for (int i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }
            Deck D = TargetFromCard(c);
            if (D != null)
            {
                D.Select05(c);
                for (int i = 0; i < deck.Count; i++)
                {
                    for (int j = 0; j < Data.ggd.bonus[2]; j++)
                        deck[i][j].DeselectAll();
                }
                coloda3.DeselectAll();
                return true;
            }
            if (DeckFromCard(c) == null)
                return false;
                                           //crazy quilt
            if (!CanMoveFull(c))
                return false;
            for (int i = 0; i < deck.Count; i++)
            {
                for (int j = 0; j < Data.ggd.bonus[2]; j++)
                {
                    deck[i][j].DeselectAll();
                }
            }
            for (int i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
            coloda3.DeselectAll();
            c.Select05();
            return true;
        }

        private bool Select(Card c)
{
			if (c.Back)
				return false;
  			if (Data.time == 0)
  			{
				  StartTimer ();
 			}
			if (Data.ggd.basecard == 0)
			{
				Data.ggd.basecard = c.Range;
				setbaseimages();
			}
			if (coloda3.Contains(c))
			{
				coloda3.Select(c);
				for (int i = 0; i < deck.Count; i++)
				{
					for (int j = 0; j < Data.ggd.bonus[2]; j++)
						deck[i][j].DeselectAll();
				}
				for (int i = 0; i < Data.ggd.ct; i++)
					target[i].DeselectAll();
				return true;
			}
			Deck D = TargetFromCard(c);
			if (D != null)
			{
				for (int i = 0; i < Data.ggd.ct; i++)
					target[i].DeselectAll();
				D.Select(c);
				for (int i = 0; i < deck.Count; i++)
				{
					for (int j = 0; j < Data.ggd.bonus[2]; j++)
						deck[i][j].DeselectAll();
				}
				coloda3.DeselectAll();
				return true;
			}
			if (DeckFromCard(c) == null)
				return false;
			Deselect();
			if (CanMoveFull(c))
				c.SelectNA();
			return true;
}
        private void Deselect()
        {
            for (int i = 0; i < deck.Count; i++)
            {
                for (int j = 0; j < Data.ggd.bonus[2]; j++)
                    deck[i][j].DeselectAll();
            }
            for (int i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
            coloda3.DeselectAll();
        }
			void coloda3Remove(Card c)
			{
                        coloda3.Remove(c, false);
				if (coloda3.Count == 0 && list.Count>0)
				{
					for (int i = Data.ggd.draw; list.Count > 0 && i>0;i--)//add cards from list to stack
					{
						Card l = list[list.Count - 1];
						list.Remove(l);
						coloda3.Insert(l, 0);
					}
				}
			}
 public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
 {
			if (Data.state != 0)
			{
				return false;
			}
			Data.ToStream (stream);
            byte[]b;
            for (int i = 0; i < deck.Count; i++)
            {
                for (int j = 0; j < deck[i].Count(); j++)
                {
                    b = new byte[5] { 222, 222, (byte)i, 222, (byte)j };
                    deck[i][j].SaveToStream(b, stream);
                }
            }
			for (int i=0; i < Data.ggd.ct && i<target.Count(); i++) 
			{
				b = new byte[4] {212, 212,212,(byte)i};
				target[i].SaveToStream (b, stream);
			}
			b = new byte[4]{213,213,213,1};
			coloda.SaveToStream (b, stream);
			b = new byte[4]{214,214,214,1};
			coloda3.SaveToStream (b, stream);
			b = new byte[4]{215,215,215,1};//list
			list.SaveToStream (b, stream);
			if(!isundo)
				undo.Save();
			return true;
}
 public override bool LoadState(byte [] array, bool isundo=false)
 {
			if (array == null)
 			{
			  	return false;
		    }
			allow = false;
			if (Data.FromBytes(array))
			{
				if (!isundo)
					undo.Load ();
				dm (BoardState.Undo);
				dm (BoardState.SpecialButton);
				makecolumns ();
				setbaseimages ();
                int i;
                byte[] b;
                for (int j = 0; j < deck.Count; j++)
                {
                    for (i = 0; i < Data.ggd.bonus[2]; i++)
                    {
                        b = new byte[5] { 222, 222, (byte)j, 222, (byte)i };
                        deck[j][i].clear(false);
                        deck[j][i].FromBytes(b, array);
                        deck[j][i].State();
                    }
                }
				for (i=0; i<target.Length; i++) {
					b = new byte[4] {212, 212,212,(byte)i};
					target[i].clear(false);
					target[i].FromBytes (b, array);
					target[i].State();
				}
				b = new byte[4]{213,213,213,1};
				coloda.clear (false);
				coloda.FromBytes (b, array);
				coloda.State();
				b = new byte[4]{214,214,214,1};
				coloda3.clear (false);
				coloda3.FromBytes (b, array);
				b=new byte[4]{215,215,215,1};
				list.clear (false);
				list.FromBytes (b, array);
				setz();
				infoupdate ();
				resize ();
            	StartTimer();
				Data.stop=0;
			    return true;
			}
			return false;
}

        void setbaseimages(bool empty = false)
        {
            for (int j = 0; j < deck.Count; j++)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    deck[j][i].State();
                }
            }
            for (int i = 0; i < target.Length; i++)
                target[i].State();
        }

        private void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if (e.Card == null || e.Action == CardAction.Tap)
            {
                coloda3_PointerPressed(sender);
                return;
            }
            switch (e.Action)
            {
                case CardAction.DTap:
                    if (((Object)coloda3[coloda3.Count - 1]).Equals(e.Card))
                    {
                        e.Card.Deselect();
                        Card C = null;
                        int j;
                        Deck d;
                        C = null;
                        for (j = 0; j < Data.ggd.ct; j++)
                        {
                            d = target[j];
                            if (d.Count > 0 && d.FreeCell == 0)
                            {
                                C = d[0];
                                if (IsNext(e.Card, C, true))
                                {
                                    if (Data.IsTargetColor(C, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                    {
                                        C = new Card(e.Card.Suit, e.Card.Range);
                                        makeundo();
                                        coloda3Remove(e.Card);
                                        d.Insert(C, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                                }
                            }
                        }
                        for (j = 0; (Data.ggd.basecard == e.Card.Range || Data.ggd.TargetBase != null) && j < Data.ggd.ct; j++)
                        {
                            d = target[j];
                            if (d.Count == 0 && d.FreeCell == 0 && CanPutToEmptyTarget(e.Card, d))
                            {
                                Card C2 = new Card(e.Card.Suit, e.Card.Range);
                                makeundo();
                                coloda3Remove(e.Card);
                                d.Insert(C2, 0);
                                Score(10);
                                chk();
                                return;
                            }
                        }
                    }
                    break;
                case CardAction.Tap:
                    coloda3_PointerPressed(sender);
                    return;
                case CardAction.None:
                    coloda3.Deselect();
                    return;
                case CardAction.Drop:
                    object ob = e.obj;
                    if (ob != null)
                    {
                        if (ob is DeckCC)
                        {
                            Deselect();
                            break;
                        }
                        else if (ob is Deck)
                        {
                            Deck d = ob as Deck;
                            if (!Select(e.Card))
                            {
                                break;
                            }
                            if (d.FreeCell == 0)
                            {
                                if (d.Count > 0)
                                {
                                    Card sou = e.Card;
                                    Card targ = d[0];
                                    if (sou != null)
                                        if (IsNext(sou, targ, true))
                                        {
                                            if (Data.IsTargetColor(targ, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                            {
                                                makeundo();
                                                coloda3Remove(sou);
                                                sou.Deselect();
                                                d.Insert(sou, 0);
                                                Score(10);
                                                chk();
                                            }
                                        }
                                    coloda3.Deselect();
                                    return;
                                }
                                else
                                {
                                    Card C = e.Card;
                                    if (C != null)
                                        if (CanPutToEmptyTarget(C, d))
                                        {
                                            makeundo();
                                            coloda3Remove(C);
                                            C.Deselect();
                                            d.Add(C);
                                            Score(10);
                                        }
                                }
                            }
                            else
                                if (d.Count < d.FreeCell)
                            {
                                Card C = e.Card;
                                makeundo();
                                coloda3Remove(C);
                                C.Deselect();
                                d.Insert(C, 0);
                                chk();
                            }
                        }
                    }
                    coloda3.Deselect();
                    break;
            }
        }
        int RowState(int row, bool fill)
        {
            int em = 0;
            int nem = 0;

            for (int i = 0; i < deck[0].Length; i++)
            {
                if (row >= deck[0][i].Count)
                    return 0;

                if (deck[0][i][row].Range == Card.EmptyRange)
                {
                    if (coloda.Count > 0 & fill)
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        deck[0][i][row].set(c.Suit, c.Range);
                    }
                    em++;
                }
                else
                    nem++;
            }
            if (nem == 0)return 0;
            if (em == 0) return 1;
            return 2;
        }

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (Data.ggd.basecard == 0 && coloda.Count > 0)
            {
                Data.ggd.basecard = coloda[0].Range;
                setbaseimages();
            }
            if (coloda.Count > 0)
            {
                bool allow = false;
                System.IO.MemoryStream m = new System.IO.MemoryStream();
                SaveStateToStream(m, true);
                UndoItem ui = new UndoItem(m);
                List<int> states = new List<int>();
                for (int i = 0; i < Data.ggd.bonus[1]; i++)
                {
                    states.Add(RowState(i, false));
                }
                for (int i = 0; i < states.Count; i++)
                {
                    if (states[i] == 1)
                        states[i] = 9;
                    if (states[i] == 2)
                    {
                        RowState(i, true);
                        allow = true;
                        states[i] = 8;
                    }
                    if (states[i] == 0)
                    {
                        if (states.Contains(1) | states.Contains(2))
                        {
                            RowState(i, true);
                            allow = true;
                            states[i] = 8;
                        }

                        else if (!states.Contains(8))
                        {
                            RowState(i, true);
                            allow = true;
                            states[i] = 8;
                        }
                    }
                }
                if (allow)
                {
                    undo.Add(ui);
					dm(BoardState.Undo);
                    return;
                }
                mSound.PlayEffect("/Sound/Error.mp3");
            }
        }
        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (coloda3.Count > 0)
            {
                if (Data.time == 0)
                {
                    StartTimer();
                }
                DeckCC d = SelectedDeck();
                if (d != null)
                {
                    Card C = d.FirstSelected();
                    if (C != null)
                    {
                        Card C1 = coloda3[coloda3.Count - 1];
                        if (IsNext(C, C1, true) | IsNext(C1, C, true))
                        {
                            if (Data.IsTargetColor(C1, C, coloda.Count == 0 && coloda3.Count == 0))
                            {
                                makeundo();
                                while (coloda3.Count > 0)
                                {
                                    Card f = coloda3[0];
                                    coloda3.Remove(f, false);
                                    list.Add(f);
                                }
                                Card c1 = new Card(C.Suit, C.Range);
                                C.setMC(0, Card.EmptyRange);
                                coloda3.Insert(c1, 0);
                                return;
                            }
                        }
                    }
                }
                if (coloda3[coloda3.Count - 1].IsSelected)
                {
                    coloda3[coloda3.Count - 1].Deselect();
                    return;
                }
                Deselect();
                coloda3[coloda3.Count - 1].Select();
                if (Data.ggd.basecard == 0)
                {
                    Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                    setbaseimages();
                }
            }
        }
			void makeundo()
			{
				System.IO.MemoryStream m = new System.IO.MemoryStream ();
				SaveStateToStream (m, true);
				undo.Add (new UndoItem (m));
				dm(BoardState.Undo);
			}
        bool CanPutToEmptyTarget(Card c, Deck target)
        {
            if (Data.ggd.targetanybysuit > 0 && !SuitTargets(c.Suit))
            {
                return false;
            }
            if (Data.ggd.AnyOnFoundation == 1)
            {
                return true;
            }
            if (target.TargetBase >= 0)
            {
                if (target.TargetBase == c.Range)
                    return true;
            }
            else
            {
                if (c.Range == Data.ggd.basecard)
                    return true;
            }
            return false;
        }
        void target_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (sender is Deck)
            {


                Deck d = sender as Deck;
                if (d != null)
                {
                    {
                        if (d.FreeCell == 0)
                        {
                            if (d.Count == 0)
                            {
                                DeckCC dd = SelectedDeck();
                                if (dd != null)
                                {
                                    Card c = dd.FirstSelected();
                                    if (c != null)
                                    {
                                        if (CanPutToEmptyTarget(c, d))
                                        {
                                            makeundo();
                                            Card c1 = new Card(c.Suit, c.Range);
                                            c.setMC(0, Card.EmptyRange);
                                            d.DeselectAll();
                                            d.Insert(c1, 0);
                                            Score(10);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    Deck dt = SelectedTarget();
                                    if (dt != null)
                                    {
                                        if (dt.FreeCell != 0)
                                        {
                                            Card c = dt.FirstSelected();
                                            if (c != null)
                                            {
                                                if (CanPutToEmptyTarget(c, d))
                                                {
                                                    makeundo();
                                                    dt.Remove(c, false);
                                                    c.Deselect();
                                                    d.Insert(c, 0);
                                                    Score(10);
                                                }
                                            }
                                        }
                                        return;
                                    }
                                    Card col = SelectedFromColoda();
                                    if (col != null)
                                    {
                                        if (CanPutToEmptyTarget(col, d))
                                        {
                                            makeundo();
                                            coloda3Remove(col);
                                            col.Deselect();
                                            d.Add(col);
                                            Score(10);
                                            return;
                                        }
                                    }

                                }
                            }
                        }
			else
                        if (d.Count == 0)
                        {
                            DeckCC dd = SelectedDeck();
                            if (dd != null)
                            {
                                Card c = dd.FirstSelected();
                                if (c != null && d.Count < d.FreeCell)
                                {
                                    makeundo();
                                    Card c1 = new Card(c.Suit, c.Range);
                                    c.setMC(0, Card.EmptyRange);
                                    d.DeselectAll();
                                    d.Insert(c1, 0);
                                    return;
                                }
                            }
                            else
                            {
                                Card col = SelectedFromColoda();
                                if (col != null && d.Count < d.FreeCell)
                                {
                                    makeundo();
                                    coloda3Remove(col);
                                    col.Deselect();
                                    d.Add(col);
                                }
                            }
                        }
                    }
                }
            }
        }
	bool SuitTargets(int suit)
	{
                    bool OK = false;
                    int Min = 100;
                    int Max = 0;
                    for (int j = 0; j < Data.ggd.ct; j++)
                    {
                        if (target[j].Count < Min)
                            Min = target[j].Count;
                        if (target[j].Count > Max)
                            Max = target[j].Count;
                    }
                    if (Min == Max) {
                        return true;
                    }
                    for (int j = 0; j < Data.ggd.ct; j++)
                    {
                        if (target[j].Count > Min)
                        {
                            if (suit == target[j][0].Suit)
                                return true;
                            else
                                return false;
                        }
                    }
                    return OK;
	    }

	bool IsNext(Card target, Card source, bool targ=false, bool sele=false)
	{
		    if (targ && Data.ggd.targetanybysuit > 0 && !SuitTargets (target.Suit))
		    {
			    return false;
		    }
			if (target.pd is DeckCC && !sele && !targ) {
				var de = target.pd as DeckCC;
				if (de.Storage != 200) {
					if (de.Storage <= de.Count) {
						return false;
					}
					if (source.pd is DeckCC) {
						var ds = source.pd as DeckCC;
						if (de.Storage < de.Count +ds.Count -source.posY) {
							return false;
						}
					}
				}
 			}

			if (targ && Data.ggd.TargetBuild!=null && source.pd.Type==DeckType.Foundation && source.pd.Build==Ranges.AnyButExist) 
			{
				if (source.pd .Equals(this.target[0])) {
					return true;
				}
				for (int j = 0; j < Data.ggd.ct; j++)
				{
					if (source.pd .Equals(this.target[j])) {
						if (j == 0) {
							return true;
						}
						if (this.target[j-1].FreeCell ==0 && this.target[j-1].FirstByRange(target.Range) != null) {
							return true;
							}
					}
				}

				return false;
			}

			return 	Data.IsNext(target, source, targ, sele);
		}

			static bool CrazyQuiltCanMove(Card c)
			{
				bool OK = false;
				if (c.pd is DeckCC)
				{
					DeckCC d = c.pd as DeckCC;
					if (c.posY == 0 || c.posY == d.Count - 1)
						return true;
					if (d[c.posY - 1].Range == Card.EmptyRange || d[c.posY+1].Range == Card.EmptyRange)
						return true;
				}
				return OK;
			}


			static bool CanMoveFull(Card c)
			{
				bool OK = false;
  				if ( c.Range != Card.EmptyRange)
					OK=CrazyQuiltCanMove(c);
				return OK;
			}
			
            private void tableau_cHandler(object sender, DeckArgs e)
            {
                if (Data.stop == 1)
                    return;
                Card c = null;
                bool allow = false;
                
                    switch (e.Action)
                    {
                        case CardAction.DTap:
                            if (Data.ggd.Golf == 0)
                            if (CanMoveFull(e.Card))
                            {
                                e.Card.Deselect();
                                int j;
                                Deck d;
                                c = null;
                                for (j = 0; j < target.Length; j++)
                                {
                                    d = target[j];
                                    if (d.Count > 0 && d.FreeCell == 0)
                                    {
                                        c = d[0];
                                        if (IsNext(e.Card, c, true))
                                        {
                                            if (Data.IsTargetColor(c, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                            {
                                                makeundo();
                                                Card c1 = new Card(e.Card.Suit, e.Card.Range);
                                                e.Card.setMC(0, Card.EmptyRange);
                                                d.Insert(c1, 0);
                                                Score(10);
                                                chk();
                                                return;
                                            }
                                        }
                                    }
                                }
                                for (j = 0; (Data.ggd.basecard == e.Card.Range || Data.ggd.TargetBase != null) && j < target.Length; j++)
                                {
                                    d = target[j];
                                    if (d.Count == 0 && d.FreeCell == 0 && CanPutToEmptyTarget(e.Card, d))
                                    {
                                        makeundo();
                                        Card c2 = new Card(e.Card.Suit, e.Card.Range);
                                        e.Card.setMC(0, Card.EmptyRange);
                                        d.Insert(c2, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                                }
                            }
                            break;

                        case CardAction.None:
                            Deselect();
                            return;
                        case CardAction.Drop:
                            object ob = e.obj;
                            if (ob != null)
                            {
                                if (ob is Deck3)
                                {
                                    Card C1 = coloda3.Count > 0 ? coloda3[coloda3.Count - 1] : null;
                                    if (C1 != null && (IsNext(e.Card, C1, true) | IsNext(C1, e.Card, true)))
                                    {
                                        if (Data.IsTargetColor(C1, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                        {
                                            makeundo();
                                            while (coloda3.Count > 0)
                                            {
                                                Card f = coloda3[0];
                                                coloda3.Remove(f, false);
                                                list.Add(f);
                                            }
                                            Card c1 = new Card(e.Card.Suit, e.Card.Range);
                                            e.Card.setMC(0, Card.EmptyRange);
                                            coloda3.Insert(c1, 0);
                                            chk();
                                        }
                                    }
                                }
                                else if (ob is Deck)
                                {
                                    Deck d = ob as Deck;
                                    if (!Select(e.Card))
                                        break;
                                    if (d.FreeCell == 0)
                                    {
                                        if (d.Count > 0)
                                        {
                                            DeckCC dd = SelectedDeck();
                                            Card targ = d[0];
                                            if (Data.ggd.Golf > 0)
                                            {
                                                if (IsNext(e.Card, targ, true))
                                                {
                                                    makeundo();
                                                    Card c1 = new Card(e.Card.Suit, e.Card.Range);
                                                    e.Card.setMC(0, Card.EmptyRange);
                                                    d.Insert(c1, 0);
                                                    Score(10);
                                                    chk();
                                                }
                                            }
                                            else if (IsNext(e.Card, targ, true))
                                                if (Data.IsTargetColor(targ, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                                    if (dd.SelectedCount() == 1)
                                                    {
                                                        makeundo();
                                                        Card c1 = new Card(e.Card.Suit, e.Card.Range);
                                                        e.Card.setMC(0, Card.EmptyRange);
                                                        d.Insert(c1, 0);
                                                        Score(10);
                                                        chk();
                                                    }
                                        }
                                        else
                                        {
                                            if (SelectedDeck().SelectedCount() == 1)
                                                if (CanPutToEmptyTarget(e.Card, d))
                                                {
                                                    makeundo();
                                                    Card c2 = new Card(e.Card.Suit, e.Card.Range);
                                                    e.Card.setMC(0, Card.EmptyRange);
                                                    d.Add(c2);
                                                    Score(10);
                                                    chk();
                                                }
                                        }
                                    }
                                    else
                                    {

                                        if (SelectedDeck().SelectedCount() == 1 && d.Count < d.FreeCell)
                                        {
                                            makeundo();
                                            Card cc = new Card(e.Card.Suit, e.Card.Range);
                                            e.Card.setMC(0, Card.EmptyRange);
                                            d.Add(cc);
                                            chk();
                                        }
                                    }
                                }
                            }
                            Deselect();
                            return;

                        case CardAction.Tap:
                            DeckCC Dec = sender as DeckCC;
                            if (e.Card.Back)
                            {
                                e.Card.Back = false;
                                Score(5);
                                return;
                            }
                            else
						    if(Data.ggd.Golf>0 && !e.Card.IsSelected && Selected()==null && CrazyQuiltCanMove(e.Card))
						    {
							    e.Card.Deselect();
							    c = null;
							    for(int j=0; j<target.Length; j++) 
							    {
								    Deck d=target[j];
								    if(d.Count>0 && d.FreeCell==0) 
								    {
									    c=d[0];
									    if(IsNext(e.Card,c, true))
										{
											   
												    Card c1 = new Card(e.Card.Suit, e.Card.Range);
												    makeundo();
												    e.Card.setMC(0, Card.EmptyRange);
												    d.Insert(c1, 0);Score(10);chk();
												    Deselect ();
												    return;

										}
								    }
							    }
							    for(int j=0; (Data.ggd.basecard==e.Card.Range || Data.ggd.TargetBase != null) && j<target.Length; j++) 
							    {
								    Deck d=target[j];
								    if(d.Count==0 && d.FreeCell ==0 && CanPutToEmptyTarget(e.Card, d))
								    {

									    Card c2=new Card (e.Card.Suit,e.Card.Range);
									    makeundo();
									    e.Card.setMC(0, Card.EmptyRange);
									    d.Insert (c2,0);Score(10);chk();
									Deselect ();
									return;
								    }
							    }
							    Deselect ();
							    return;
						    }
                            if (Dec.NoBuild > 0 && Dec.NoBuild == 2 && !allow)
                            {
                                Card y = new Card(e.Card.Suit, e.Card.Range);
                                e.Card.setMC(0, Card.EmptyRange);
                                Dec.Add(y);
                                Deselect();
                                return;
                            }
                            if (e.Card.IsSelected)
                            {
                                (sender as DeckCC).Deselect();
                            }
                            else
                            {
                                Select(e.Card);
                            }
                            break;
                    }
            }
        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if (e.Card == null)
            {
                target_PointerPressed(sender);
                return;
            }

            if ((sender as Deck).FreeCell != 0)
            {
                target_cHandlerF(sender, e);
            }
            else
				target_cHandlerT(sender, e);
        }
        private void target_cHandlerF(object sender, DeckArgs e)
        {
                if (Data.stop == 1)
                    return;

                switch (e.Action)
                    {
                        case CardAction.None:
                            Deselect();
                            break;
                        case CardAction.DTap:
                            e.Card.Deselect();
                            for (int j = 0; j < Data.ggd.ct; j++)
                            {
                                Deck d = target[j];
                                if (d.Count > 0 && d.FreeCell == 0)
                                {
                                    Deck d1 = e.Card.pd as Deck;
                                    Card c1 = d[0];
                                    if (IsNext(e.Card, c1, true))
                                    {
                                        if (Data.IsTargetColor(c1, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                        {
                                            Card c2 = new Card(e.Card.Suit, e.Card.Range);
                                            makeundo();
                                            d1.Remove(e.Card,false);
                                            d.Insert(c2, 0);
                                            Score(10);
                                            chk();
                                            return;
                                        }
                                    }
                                }
                            }
                            for (int j = 0; (Data.ggd.basecard == e.Card.Range || Data.ggd.TargetBase != null) && j < Data.ggd.ct; j++)
                            {
                                Deck d = target[j];
                                if (d.Count == 0 && d.FreeCell == 0 && CanPutToEmptyTarget(e.Card, d))
                                {
                                    Deck d1 = e.Card.pd as Deck;
                                    Card c2 = new Card(e.Card.Suit, e.Card.Range);
                                    makeundo();
                                    d1.Remove(e.Card,false);
                                    d.Insert(c2, 0);
                                    Score(10);
                                    chk();
                                    return;
                                }
                            }
                            break;

                        case CardAction.Drop:
                            object ob = e.obj;
                            if (ob != null)
                            {
                                if (ob is DeckCC)
                                {
                                    Deselect();
                                    break;
                                }
                                else if (ob is Deck)
                                {
                                    Deck d = ob as Deck;
                                    if (d.FreeCell != 0)
                                    {
                                        e.Card.Deselect();
                                        break;
                                    }
                                    if (!Select(e.Card))
                                        break;
                                    if (d.Count > 0)
                                    {
                                        Deck sd = sender as Deck;
                                        Card targ = d[0];
                                        if (IsNext(e.Card, targ, true))
                                        {
                                            if (Data.IsTargetColor(targ, e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                            {
                                                makeundo();
                                                sd.Remove(e.Card,false);
                                                e.Card.Deselect();
                                                d.Insert(e.Card, 0);
                                                Score(10);
                                                chk();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Deck sd = sender as Deck;
                                        if (CanPutToEmptyTarget(e.Card, d))
                                        {
                                            makeundo();
                                            sd.Remove(e.Card,false);
                                            e.Card.Deselect();
                                            d.Insert(e.Card, 0);
                                            Score(10);
                                            chk();
                                        }
                                    }
                                }
                            }
                            Deselect();
                            break;

                        case CardAction.Tap:
                            {
                                Deck d = sender as Deck;
                                DeckCC ds = SelectedDeck();
                                if (ds != null)
                                {
                                    Card c = ds.FirstSelected();
                                    if (c != null && ds.SelectedCount() == 1 && d.Count < d.FreeCell)
                                    {
                                        makeundo();
                                        Card c1 = new Card(c.Suit, c.Range);
                                        c.setMC(0, Card.EmptyRange);
                                        c.Deselect();
                                        d.Insert(c1, 0);
                                    }
                                }
                                else
                                {//перемещение из колоды
                                    Card c1 = SelectedFromColoda();
                                    if (c1 != null)
                                    {
                                        if (d.Count < d.FreeCell)
                                        {
                                            makeundo();
                                            coloda3Remove(c1);
                                            c1.Deselect();
                                            d.Insert(c1, 0);
                                            Score(10);
                                        }
                                    }
                                    else if (e.Card.IsSelected)
                                        (sender as Deck).DeselectAll();
                                    else
                                        Select(e.Card);
                                }
                                break;
                            }
                    }
                    chk();
                }
        private void target_cHandlerT(object sender, DeckArgs e)
        {
                if (Data.stop == 1)
                    return;

                switch (e.Action)
                    {
                        case CardAction.None:
                            Deselect();
                            break;

                        case CardAction.Drop:
                            object ob = e.obj;
                            if (ob != null)
                            {
                                if (ob is Deck && Data.ggd.TargetWork > 0)
                                {
                                    Deck d = ob as Deck;
                                    Deck sd = sender as Deck;
                                    if (d.Count > 0)
                                    {
                                        if (IsNext(e.Card, d[0], true))
                                        {
                                            if (Data.IsTargetColor(d[0], e.Card, coloda.Count == 0 && coloda3.Count == 0))
                                            {
                                                makeundo();
                                                sd.Remove(e.Card,false);
                                                d.Insert(e.Card, 0);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (CanPutToEmptyTarget(e.Card, d))
                                        {
                                            makeundo();
                                            sd.Remove(e.Card,false);
                                            d.Add(e.Card);
                                        }
                                    }
                                    Deselect();
                                    break;
                                }
                                else if (ob is DeckCC)
                                {
                                    Data.IsFromFund();
                                    Deselect();
                                    break;
                                }
                            }
                            Deselect();
                            break;

                        case CardAction.Tap:
                            {
                                Deck d = sender as Deck;
                                DeckCC ds = SelectedDeck();
                                if (ds != null)
                                {
                                    Card c = ds.FirstSelected();
                                    if (IsNext(c, e.Card, true))
                                    {
                                        if (Data.IsTargetColor(e.Card, c, coloda.Count == 0 && coloda3.Count == 0))
                                            if (ds.SelectedCount() == 1)
                                            {
                                                makeundo();
                                                Card c1 = new Card(c.Suit, c.Range);
                                                c.setMC(0, Card.EmptyRange);
                                                c.Deselect();
                                                d.Insert(c1, 0);
                                                Score(10);
                                            }
                                    }
                                }
						    else
						    {
							    Deck dt=SelectedTarget();
							    if(dt!=null) 
							    {
								    if(dt.FreeCell!=0 || Data.ggd.TargetWork>0) 
								    {
									    Card c=dt.FirstSelected();
									    if(c!=null && IsNext(c,e.Card, true)) {
										    if(Data.IsTargetColor(e.Card,c, coloda.Count ==0 && coloda3.Count==0))
										    if(dt.SelectedCount()==1) {
											    makeundo();
											    dt.Remove( c, false);
											    c.Deselect();
											    d.Insert(c, 0);Score(10);
										    }
									    }
								    }
								    Deselect();
							    }
							    else 
							    {
                            		Card c1 = SelectedFromColoda();
								    if(c1!=null)
								    {
									    if (IsNext(c1, e.Card, true))
									    {
										    if (Data.IsTargetColor(e.Card, c1, coloda.Count == 0 && coloda3.Count == 0))
                                        	    {
                                            	    makeundo();
                                            	    coloda3Remove(c1);
                                            	    c1.Deselect();
                                            	    d.Insert(c1, 0);
                                            	    Score(10);
                                        	    }
									    }
								    } 
								    else
								    {
									    if(Data.IsFromFund()) 
									    {
										    if (e.Card.IsSelected)
                                        	    (sender as Deck).DeselectAll();
                                    	    else
                                        	    Select(e.Card);
									    }
							    	}
                                
						    	}
						    }
                            break;
                            }
                        }
                    chk();
        }
			void chk()
			{
				setz ();
  				if (chkend())
					{
					Data.stop = 0;
					undo.Clear();
					dm(BoardState.Win);
				}
			}

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
                resize();
        }
        void resize()
        {
            int W = panelWidth;
            int H = panelHeight;
            if ((W == 0) | (H == 0) | !allow)
                return;
            bool VW = Card.swfromh(10) > 10;

            int i;          
            int D = Data.ggd.bonus[2];   // количество колонок
            int D1 = Data.ggd.bonus[1];   // количество в колонках

            int ch = 0; // картинка высота
            int cw = 0; // картинка ширина

            int cwd = 0; // колодка искомый размер
            int chd = 0; // колодка
            int ctd = 0; // табло искомый размер
            int cttd = 0; // табло
            int ttd = 0;
            int cd = 0;

            if (W >= H)
            {   // колодка - столбец
                panel.Orientation = Orientation.Horizontal;
                ch = H / D1;
                do
                {
                    ch--;
                    if (VW)
                    {
                        cw = ch-2;
                        chd = Card.shfromw(cw);
                    }
                    else
                    {
                        chd = ch-2;
                        cw = Card.swfromh(chd);
                    }
                    ctd = ch * D1;
                    cwd = ch * D;
                    ttd = ctd;
                    cttd = W - cwd;
                    int NN = ttd/(chd + 2);
                    cd = (Data.ggd.ca / NN + 2) * (cw + 2);
                } while (cd > cttd);
            }
            else
            {   // колодка - строка 
				panel.Orientation = Orientation.Vertical;
                ch = W / D;
                do
                {
                    ch--;
                    if (VW)
                    {
                        cw = ch - 2;
                        chd = Card.shfromw(cw);
                    }
                    else
                    {
                        chd = ch - 2;
                        cw = Card.swfromh(chd);
                    }
                    ctd = ch * D1;
                    cwd = ch * D;
                    ttd = H - ctd;
                    cttd = cwd;
                    int NN = cttd/(cw + 2);
                    cd = (Data.ggd.ca / NN + 2) * (chd + 2);
                } while (cd > ttd);
            }
            Cards._ch = chd;
            Cards._cw = cw;

            repos();
            panel.SetWH(panelWidth, panelHeight);
            main.SetWH(cwd,ctd);
            main2.SetWH(cttd,ttd);
            ChkCardSize();
            int cch = Cards._ch > Cards._cw ? Cards._ch : Cards._cw;
            for(int j=0; j<deck.Count; j++)
            {
				for (i=0; i<Data.ggd.bonus[2]; i++)
				{
					deck [j][i].Size (cch,ctd);
				}
            }
            for (i=0; i<target.Length; i++) 
			{
				target [i].Size (Cards._cw, Cards._ch, (int)(Cards._cw*1.2));
			}
			if(Data.ggd.NoMainDeck==0) 
			{
				coloda.Size (Cards._cw, Cards._ch, (int)(Cards._cw*1.1));
				if (Data.ggd.dealtowaste>0) 
				{
					coloda3.Size ((int)(Cards._cw*(Data.ggd.draw==1?1.1 : 1.3)),Cards._ch);
				}
			}
       	}
private void repos()
{
    panel.RemoveAllViews();
                        if (panelWidth <= panelHeight)
                        {
		if (Data.BaseTop == 0)
		{
			panel.AddView (main);
			panel.AddView (main2);
		}
		else 
		{ 
			panel.AddView (main2);
			panel.AddView (main);
		}
                        }
                        else
                        {
		if (Data.lr == 0)
		{
			panel.AddView (main);
			panel.AddView (main2);
		}
		else 
		{ 
			panel.AddView (main2);
			panel.AddView (main);
		}
                        }
}
    }//end of the class

} //end of the file
