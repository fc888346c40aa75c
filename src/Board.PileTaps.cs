using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace fenmevan
{
    public partial class Board : CGameEngine
    {
        private static int CurrentDraw
        {
            get
            {
                if (Data.ggd.tocoloda == null)
                {
                    return Data.ggd.draw;
                }
                return Data.ggd.tocoloda[Data.redeal2];
            }
        }
        public override int SpecialThread()
        {
            if (Data.ggd.ReShuffle == 1)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                CColGen cColGen = new CColGen();
                cColGen.suits = Data.ggd.suits;
                cColGen.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                {
                    cColGen.ranges = Data.ggd.cards;
                }
                cColGen.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                        {
                            cColGen.Get(target[i][j].Suit, target[i][j].Range);
                        }
                    }
                }
                reserv.clear(real: false);
                if (reserve != null)
                {
                    for (int k = 0; k < reserve.Length; k++)
                    {
                        reserve[k].clear(real: false);
                    }
                }
                for (int l = 0; l < Data.ggd.ca; l++)
                {
                    deck[l].clear(real: false);
                }
                for (int m = 0; m < Data.ggd.ct; m++)
                {
                    if (target[m].FreeCell != 0)
                    {
                        target[m].clear(real: false);
                    }
                }
                deal(cColGen);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle >= 100 && Data.ggd.ReShuffle < 200)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                CColGen cColGen = new CColGen();
                cColGen.suits = Data.ggd.suits;
                cColGen.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                {
                    cColGen.ranges = Data.ggd.cards;
                }
                cColGen.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                        {
                            cColGen.Get(target[i][j].Suit, target[i][j].Range);
                        }
                    }
                }
                reserv.clear(real: false);
                if (reserve != null)
                {
                    for (int k = 0; k < reserve.Length; k++)
                    {
                        reserve[k].clear(real: false);
                    }
                }
                for (int l = 0; l < Data.ggd.ca; l++)
                {
                    if (mUtils.EnumExtensions.HasBitFlag(deck[l].Spec, Special.DealNoBuild))
                    {
                        deck[l].clear(real: false);
                        continue;
                    }
                    for (int j = 0; j < deck[l].Count; j++)
                    {
                        cColGen.Get(deck[l][j].Suit, deck[l][j].Range);
                    }
                }
                for (int m = 0; m < Data.ggd.ct; m++)
                {
                    if (target[m].FreeCell != 0)
                    {
                        target[m].clear(real: false);
                    }
                }
                while (cColGen.Count > 0)
                {
                    coloda.Add(cColGen.Get());
                }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 2)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                CColGen cColGen = new CColGen();
                cColGen.suits = Data.ggd.suits;
                cColGen.Decs = Data.ggd.numdeck + 1;
                cColGen.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                        {
                            cColGen.Get(target[i][j].Suit, target[i][j].Range);
                        }
                    }
                }
                reserv.clear(real: false);
                if (reserve != null)
                {
                    for (int k = 0; k < reserve.Length; k++)
                    {
                        reserve[k].clear(real: false);
                    }
                }
                for (int l = 0; l < Data.ggd.ca; l++)
                {
                    deck[l].clear(real: false);
                }
                for (int m = 0; m < Data.ggd.ct; m++)
                {
                    if (target[m].FreeCell != 0)
                    {
                        target[m].clear(real: false);
                    }
                }
                deal(cColGen);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 3)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    if (!mUtils.EnumExtensions.HasBitFlag(deck[i].Spec, Special.WorkAndWaste) && !mUtils.EnumExtensions.HasBitFlag(deck[i].Spec, Special.Waste) && !mUtils.EnumExtensions.HasBitFlag(deck[i].Spec, Special.DealNoBuild))
                    {
                        continue;
                    }
                    while (deck[i].Count > 0)
                    {
                        Card card = deck[i][0];
                        deck[i].Remove(card, false);
                        coloda.Add(card);
                    }
                }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 4)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    if (!mUtils.EnumExtensions.HasBitFlag(deck[i].Spec, Special.Duchess))
                    {
                        while (deck[i].Count > 0)
                        {
                            Card card = deck[i][0];
                            deck[i].Remove(card, false);
                            coloda.Add(card);
                        }
                    }
                }
                for (int j = 0; j < Data.ggd.ca; j++)
                {
                    if (mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess))
                    {
                        while (deck[j].Count > 0)
                        {
                            Card card = deck[j][0];
                            deck[j].Remove(card, false);
                            coloda.Add(card);
                        }
                    }
                }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            return 0;
        }
        private void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
            {
                return;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (Data.ggd.basecard == 0 && coloda.Count > 0)
            {
                Data.ggd.basecard = coloda[0].Range;
                setbaseimages(false);
            }
            if (Data.ggd.dealtowaste == -1)
            {
                return;
            }
            if (Data.ggd.dealtowaste == 0 || (Data.ggd.dealtowaste == 2 && Data.redeal2 == 0))
            {
                Deselect();
                if (reserve != null && Data.ggd.ropt != null && Data.ggd.ropt[1] > 0)
                {
                    int reserveCount = reserve.Length;
                    bool rotate = false;
                    if (Data.ggd.gid == Games.TRAPDOOR)
                    {
                        for (int i = 0; i < reserveCount && i < deck.Length; i++)
                        {
                            if (reserve[i].Count > 0)
                            {
                                reserve[i].SelectAll();
                                reserve[i].Extract(deck[i]);
                            }
                        }
                    }
                    if (Data.ggd.ropt.Length >= 3 && Data.ggd.ropt[2] > 0)
                    {
                        reserveCount = ((Data.redeal2 <= 0) ? 1 : Data.ggd.ropt[2]);
                        rotate = true;
                    }
                    if (coloda.Count > 0)
                    {
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        makeundo();
                        for (int j = 0; j < Data.ggd.ropt[1]; j++)
                        {
                            for (int k = 0; k < reserveCount && coloda.Count > 0; k++)
                            {
                                if (rotate && reserveCount > 1)
                                {
                                    reserve[k].SelectAll();
                                    reserve[k].Extract(reserve[reserve.Length - 1]);
                                    reserve[reserve.Length - 1].Back = true;
                                }
                                Card card = coloda[0];
                                coloda.Remove(card, false);
                                card.Back = false;
                                reserve[k].Insert(card, 0);
                            }
                        }
                    }
                    else if (Data.redeal2 > 0 && rotate)
                    {
                        Data.redeal2--;
                        for (int l = 0; l < reserve.Length; l++)
                        {
                            if (l < reserveCount || l == reserve.Length - 1)
                            {
                                reserve[l].SelectAll();
                                reserve[l].Extract(coloda);
                            }
                        }
                    }
                    else
                    {
                        mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                    }
                    return;
                }
                if (Data.ggd.ReShuffle > 0 && coloda.Count == 0)
                {
                    if (Data.redeal2 <= 0)
                    {
                        mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                    }
                    else
                    {
                        ReShuffle();
                    }
                    return;
                }
                if (coloda.Count <= 0)
                {
                    mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                }
                else
                {
                    if (Data.ggd.NoDrawIfEmpty > 0)
                    {
                        for (int m = 0; m < Data.ggd.ca; m++)
                        {
                            if (Data.ggd.all[m] > 0 && deck[m].NoBuild == 0 && deck[m].Count == 0 && !mUtils.EnumExtensions.HasBitFlag(deck[m].Spec, Special.NoDeal))
                            {
                                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                                return;
                            }
                        }
                    }
                    makeundo();
                    if (Data.ggd.Golf > 0)
                    {
                        bool hasTableauCards = false;
                        for (int i = 0; i < Data.ggd.ca; i++)
                        {
                            if (deck[i].Count > 0)
                            {
                                hasTableauCards = true;
                                break;
                            }
                        }
                        if (hasTableauCards)
                        {
                            Score(-5);
                        }
                        if (Card.SAnimation)
                        {
                            Card card = coloda[0];
                            coloda.Remove(card, false);
                            card.Back = false;
                            card.Hidden = true;
                            target[0].Insert(card, 0);
                            mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                            dm(BoardState.DealGolf);
                            return;
                        }
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        Card topCard = coloda[0];
                        coloda.Remove(topCard, false);
                        topCard.Back = false;
                        target[0].Insert(topCard, 0);
                        chk();
                    }
                    else
                    {
                        int drawCount = ((Data.ggd.draw == 0) ? 1 : Data.ggd.draw);
                        int skipped = ((Data.ggd.ReShuffle >= 100 && Data.ggd.ReShuffle < 200) ? (Data.ggd.redeal - Data.redeal2 - 1 + (Data.ggd.ReShuffle - 100)) : 0);
                        if (skipped < 0)
                        {
                            skipped = 0;
                        }
                        if (Card.SAnimation)
                        {
                            numdecks = new List<int>();
                            cardds = new List<Card>();
                            for (int i = 0; i < drawCount; i++)
                            {
                                for (int j = 0; j < Data.ggd.ca - skipped && coloda.Count > 0; j++)
                                {
                                    if (Data.ggd.all[j] <= deck[j].Count || mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.NoDeal) || (deck[j].Count == 0 && Data.ggd.NoDrawToEmpty != 0) || (deck[j].NoBuild > 0 && !mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Waste)) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess)))
                                    {
                                        continue;
                                    }
                                    Card card = coloda[0];
                                    coloda.Remove(card, false);
                                    card.Back = Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess);
                                    card.Hidden = true;
                                    deck[j].Add(card);
                                    numdecks.Add(j);
                                    cardds.Add(card);
                                }
                            }
                            mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                            dm(BoardState.DealNext);
                            return;
                        }
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        for (int i = 0; i < drawCount; i++)
                        {
                            for (int j = 0; j < Data.ggd.ca - skipped && coloda.Count > 0; j++)
                            {
                                if (Data.ggd.all[j] <= deck[j].Count || deck[j].NoBuild != 0 || mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.NoDeal) || (deck[j].Count == 0 && Data.ggd.NoDrawToEmpty != 0) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess)))
                                {
                                    continue;
                                }
                                Card card = coloda[0];
                                coloda.Remove(card, false);
                                card.Back = Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess);
                                deck[j].Add(card);
                            }
                        }
                    }
                }
            }
            else if (Data.ggd.BlockWaste > 0 && coloda3.Count > 0)
            {
                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                chkempty();
                return;
            }
            else if (coloda.Count > 0)
            {
                if (Data.ggd.WasteCapasity > coloda3.Count)
                {
                    makeundo();
                    Card card = null;
                    while (coloda3.Count > 0)
                    {
                        card = coloda3[0];
                        coloda3.Remove(card, false);
                        list.Add(card);
                    }
                    int remaining = CurrentDraw;
                    for (int i = coloda.Count - 1; i >= 0 && remaining > 0; i--)
                    {
                        Card drawn = coloda[i];
                        coloda.Remove(drawn, false);
                        coloda3.Add(drawn);
                        remaining--;
                    }
                }
                else
                {
                    mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
            else if (Data.redeal2 > 0 && (list.Count > 0 || coloda3.Count > 0))
            {
                mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                makeundo();
                Card card = null;
                while (coloda3.Count > 0)
                {
                    card = coloda3[0];
                    coloda3.Remove(card, false);
                    list.Add(card);
                }
                card = null;
                while (list.Count > 0)
                {
                    card = list[list.Count - 1];
                    list.Remove(card);
                    coloda.Add(card);
                }
                if (Data.ggd.dealtowaste == 3)
                {
                    int passes = 1;
                    int skipped = 0;
                    if (Card.SAnimation)
                    {
                        numdecks = new List<int>();
                        cardds = new List<Card>();
                        for (int i = 0; i < passes; i++)
                        {
                            for (int j = 0; j < Data.ggd.ca - skipped && coloda.Count > 0; j++)
                            {
                                if (Data.ggd.all[j] <= deck[j].Count || mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.NoDeal) || (deck[j].Count == 0 && Data.ggd.NoDrawToEmpty != 0) || (deck[j].NoBuild > 0 && !mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Waste)) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess)))
                                {
                                    continue;
                                }
                                card = coloda[0];
                                coloda.Remove(card, false);
                                card.Back = Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess);
                                card.Hidden = true;
                                deck[j].Add(card);
                                numdecks.Add(j);
                                cardds.Add(card);
                            }
                        }
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        dm(BoardState.DealNext);
                        return;
                    }
                    mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    for (int i = 0; i < passes; i++)
                    {
                        for (int j = 0; j < Data.ggd.ca - skipped && coloda.Count > 0; j++)
                        {
                            if (Data.ggd.all[j] <= deck[j].Count || deck[j].NoBuild != 0 || mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.NoDeal) || (deck[j].Count == 0 && Data.ggd.NoDrawToEmpty != 0) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess)))
                            {
                                continue;
                            }
                            card = coloda[0];
                            coloda.Remove(card, false);
                            card.Back = Data.ggd.ReShuffle == 4 && mUtils.EnumExtensions.HasBitFlag(deck[j].Spec, Special.Duchess);
                            deck[j].Add(card);
                        }
                    }
                }
                Data.redeal2--;
                if (Data.score == 1)
                {
                    int delta = 0;
                    if (Data.ggd.draw == 3 && Data.ggd.redeal - Data.redeal2 > 3)
                    {
                        delta = -20;
                    }
                    else if (Data.ggd.draw == 2 && Data.ggd.redeal - Data.redeal2 > 2)
                    {
                        delta = -60;
                    }
                    else if (Data.ggd.draw == 1 && Data.ggd.redeal - Data.redeal2 > 1)
                    {
                        delta = -100;
                    }
                    Score(delta);
                }
            }
            else
            {
                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
            }
            chkempty();
        }
        private void coloda3_PointerPressed(object sender)
        {
            if (Data.stop != 1 && coloda3.Count > 0)
            {
                if (Data.time == 0)
                {
                    StartTimer();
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
                    setbaseimages(false);
                }
            }
        }
        private void makeundo()
        {
            MemoryStream memoryStream = new MemoryStream();
            SaveStateToStream(memoryStream, true);
            undo.Add(new UndoItem(memoryStream));
            dm(BoardState.Undo);
        }
        private static bool TargetSuit(Card c, Deck target)
        {
            if (mUtils.EnumExtensions.HasBitFlag(target.Spec, Special.S0) && c.Suit != 0)
            {
                return false;
            }
            if (mUtils.EnumExtensions.HasBitFlag(target.Spec, Special.S1) && c.Suit != 1)
            {
                return false;
            }
            if (mUtils.EnumExtensions.HasBitFlag(target.Spec, Special.S2) && c.Suit != 2)
            {
                return false;
            }
            if (mUtils.EnumExtensions.HasBitFlag(target.Spec, Special.S3) && c.Suit != 3)
            {
                return false;
            }
            return true;
        }
        private bool CanPutToEmptyTarget(Card c, Deck target)
        {
            if (Data.ggd.Spider > 0)
            {
                return false;
            }
            if (mUtils.EnumExtensions.HasBitFlag(c.pd.Spec, Special.NoMoveToFoundation))
            {
                return false;
            }
            if (!TargetSuit(c, target))
            {
                return false;
            }
            if (mUtils.EnumExtensions.HasBitFlag(target.Spec, Special.NoBuildUntilColodaAndWaste) && (coloda.Count > 0 || coloda3.Count > 0))
            {
                return false;
            }
            if (Data.ggd.targetanybysuit > 0 && !SuitTargets(c.Suit))
            {
                return false;
            }
            if (target.Storage <= target.Count)
            {
                return false;
            }
            if (Data.ggd.TargetSync != null && target.U0 > 0 && target.FreeCell == 0 && this.target[target.U0 - 1].FreeCell == 0 && this.target[target.U0 - 1].Count < Data.ggd.TargetSync[target.U0 - 1])
            {
                return false;
            }
            if (Data.ggd.AnyOnFoundation == 1)
            {
                return true;
            }
            if (c.Range == Card.Joker)
            {
                return true;
            }
            if (target.TargetBase >= 0)
            {
                if (target.TargetBase == c.Range)
                {
                    return true;
                }
            }
            else if (c.Range == Data.ggd.basecard)
            {
                return true;
            }
            return false;
        }
        private void target_PointerPressed(object sender)
        {
            if (Data.stop == 1 || !(sender is Deck))
            {
                return;
            }
            Deck deck = sender as Deck;
            if ((object)deck == null)
            {
                return;
            }
            if (deck.FreeCell == 0)
            {
                if (Data.ggd.Spider > 0)
                {
                    if (deck.Count == 0)
                    {
                        Deck2 deck2 = SelectedDeck();
                        if ((object)deck2 != null)
                        {
                            Card card = deck2.FirstSelected();
                            if (IsRightSeq(card))
                            {
                                MoveToFoundation(card, deck);
                            }
                        }
                    }
                    return;
                }
                if (mUtils.EnumExtensions.HasBitFlag(deck.Spec, Special.Spider))
                {
                    if (deck.Count == 0)
                    {
                        Deck2 deck3 = SelectedDeck();
                        if ((object)deck3 != null)
                        {
                            Card card2 = deck3.FirstSelected();
                            if (IsRightSeq(card2, deck))
                            {
                                MoveToFoundation(card2, deck);
                            }
                        }
                    }
                    return;
                }
                if (deck.Count == 0)
                {
                    Deck2 deck4 = SelectedDeck();
                    if ((object)deck4 != null)
                    {
                        Card card3 = deck4.FirstSelected();
                        if ((object)card3 != null && CanPutToEmptyTarget(card3, deck))
                        {
                            makeundo();
                            if (deck4.Extract(deck))
                            {
                                Score(5);
                            }
                            deck.DeselectAll();
                            Score(10);
                            chkempty();
                        }
                    }
                    else
                    {
                        Deck deck5 = SelectedTarget();
                        if ((object)deck5 != null)
                        {
                            if (deck5.FreeCell != 0)
                            {
                                Card card4 = deck5.FirstSelected();
                                if ((object)card4 != null && CanPutToEmptyTarget(card4, deck))
                                {
                                    makeundo();
                                    deck5.Remove(card4, false);
                                    card4.Deselect();
                                    deck.Insert(card4, 0);
                                    Score(10);
                                }
                            }
                            return;
                        }
                        Card card5 = SelectedFromColoda();
                        if ((object)card5 != null && CanPutToEmptyTarget(card5, deck))
                        {
                            makeundo();
                            coloda3Remove(card5);
                            card5.Deselect();
                            deck.Add(card5);
                            Score(10);
                        }
                        card5 = SelectedFromReserv();
                        if ((object)card5 != null && CanPutToEmptyTarget(card5, deck))
                        {
                            makeundo();
                            reserv.Remove(card5, false);
                            card5.Deselect();
                            deck.Add(card5);
                            Score(10);
                        }
                        card5 = SelectedFromReserve();
                        if ((object)card5 != null && card5.pd is DeckUniversal)
                        {
                            DeckUniversal deckUniversal = card5.pd as DeckUniversal;
                            if ((object)deckUniversal != null && CanPutToEmptyTarget(card5, deck))
                            {
                                makeundo();
                                deckUniversal.Remove(card5, false);
                                card5.Deselect();
                                deck.Add(card5);
                                Score(10);
                            }
                        }
                    }
                }
            }
            else if (deck.Count == 0)
            {
                Deck2 deck6 = SelectedDeck();
                if ((object)deck6 != null)
                {
                    Card card6 = deck6.FirstSelected();
                    if (deck6.SelectedCount() == 1 && (object)card6 != null && deck.Count < deck.FreeCell && TargetSuit(card6, deck))
                    {
                        makeundo();
                        deck6.Extract(deck);
                        deck.DeselectAll();
                    }
                }
                else
                {
                    Card card7 = SelectedFromColoda();
                    if ((object)card7 != null && deck.Count < deck.FreeCell && TargetSuit(card7, deck))
                    {
                        makeundo();
                        coloda3Remove(card7);
                        card7.Deselect();
                        deck.Add(card7);
                    }
                    card7 = SelectedFromReserv();
                    if ((object)card7 != null && deck.Count < deck.FreeCell && TargetSuit(card7, deck))
                    {
                        makeundo();
                        reserv.Remove(card7, false);
                        card7.Deselect();
                        deck.Add(card7);
                        Score(10);
                    }
                    card7 = SelectedFromReserve();
                    if ((object)card7 != null && card7.pd is DeckUniversal)
                    {
                        DeckUniversal deckUniversal2 = card7.pd as DeckUniversal;
                        if ((object)deckUniversal2 != null && deck.Count < deck.FreeCell && TargetSuit(card7, deck))
                        {
                            makeundo();
                            deckUniversal2.Remove(card7, false);
                            card7.Deselect();
                            deck.Add(card7);
                            Score(10);
                        }
                    }
                }
            }
            else if (mUtils.EnumExtensions.HasBitFlag(deck.Spec, Special.Coloda))
            {
                mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                makeundo();
                for (int i = 0; i < Data.ggd.ca && deck.Count > 0; i++)
                {
                    if (Data.ggd.all[i] > this.deck[i].Count && this.deck[i].NoBuild == 0 && !mUtils.EnumExtensions.HasBitFlag(this.deck[i].Spec, Special.NoDeal) && (this.deck[i].Count != 0 || Data.ggd.NoDrawToEmpty == 0))
                    {
                        Card card8 = deck[0];
                        deck.Remove(card8, false);
                        card8.Back = false;
                        this.deck[i].Add(card8);
                    }
                }
            }
        }
        private bool CanMoveToTableau(Deck2 d2, Card c = null)
        {
            if (Data.ggd.TdF > 0)
            {
                if (Data.ggd.TdF != 2 || coloda.Count != 0 || d2.Count != 0 || deck[deck.Count((Deck2 v) => true) - 1].Count != 0)
                {
                    if (c != null && c.pd is Deck2 && !mUtils.EnumExtensions.HasBitFlag((c.pd as Deck2).Spec, Special.DealNoBuild))
                    {
                        return false;
                    }
                    if (d2.U0 < target.Count((Deck v) => true))
                    {
                        if (target[d2.U0].Count == 0)
                        {
                            return false;
                        }
                        if (d2.U0 < target.Count((Deck v) => true) - 1 && target[d2.U0 + 1].Count > 0)
                        {
                            return false;
                        }
                    }
                }
            }
            if (d2.Storage != 200)
            {
                if (d2.Storage <= d2.Count)
                {
                    return false;
                }
                if (c != null && c.pd is Deck2)
                {
                    Deck2 deck = c.pd as Deck2;
                    if (d2.Storage < d2.Count + deck.Count - c.posY)
                    {
                        return false;
                    }
                }
            }
            if (c != null && c.pd is Deck2)
            {
                if (mUtils.EnumExtensions.HasBitFlag((c.pd as Deck2).Spec, Special.LeftToRight) && mUtils.EnumExtensions.HasBitFlag(d2.Spec, Special.LeftToRight) && (c.pd as Deck2).U0 > d2.U0)
                {
                    return false;
                }
                if (mUtils.EnumExtensions.HasBitFlag((c.pd as Deck2).Spec, Special.Group1) && !mUtils.EnumExtensions.HasBitFlag(d2.Spec, Special.Group1))
                {
                    return false;
                }
                if (mUtils.EnumExtensions.HasBitFlag((c.pd as Deck2).Spec, Special.Group2) && !mUtils.EnumExtensions.HasBitFlag(d2.Spec, Special.Group2))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
