/*
 * Snapshot of one card's position, face, stack, parent and the score at the moment of capture,
 * pushed on GameManager.savedActions so SetData can undo a move. When the dragged card has linked
 * cards, the constructor first pushes one entry per linked card, all sharing a positive linkId.
 * The caller then pushes the dragged card's entry on top, so undo restores the dragged card first
 * and the linked ones after. Deck marks the cards of one draw with a negative linkId instead, and
 * GameManager.UndoAction handles those.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Classe usada para fazer o Undo da ultima ação
/// </summary>
[System.Serializable]
public class CardData
{
    public Card card;
    public Vector3 cardPosition;
    public bool cardIsOpened;

    public Stack stack;
    public bool cardAboveWasOpened;

    public Transform parent;

    public int linkId;
    private int score;

    public CardData(Card card, int linkId = 0)
    {
        this.card = card;
        cardPosition = card.transform.position;
        cardIsOpened = card.isOpened;

        stack = card.stack;
        if (stack)
        {
            Card cardAbove = card.GetCardAbove();
            if (cardAbove)
            {
                cardAboveWasOpened = cardAbove.isOpened;
            }
        }

        parent = card.transform.parent;
        this.linkId = linkId;

        CheckLinkedCards();

        score = GameManager.gm.Score;
    }

    private void CheckLinkedCards()
    {
        // Linked cards are built with draggingCard false, so they never recurse into this.
        if (!card.draggingCard) return;  // Só a carta arrastada guarda as cartas ligadas

        List<Card> cards = card.GetLinkedCards();
        cards.Remove(card);
        if (cards.Count == 0) return;

        // For example, with Moves at 7 the id is 8, which matches the move that Drop will count.
        linkId = GameManager.gm.Moves + 1;  // Um linkId por jogada

        // Reversing the list makes the card nearest the dragged one the last pushed, so it is the
        // first popped after the dragged card.
        cards.Reverse();
        foreach (Card c in cards)
        {
            CardData cd = new CardData(c, linkId);
            GameManager.savedActions.Push(cd);
        }
    }

    public void SetData(bool linkedCard = false)
    {
        card.StartCoroutine(card.TranslateCard(cardPosition));

        // A Seed parent means the card sits on a foundation, so undoing lowers that foundation's
        // count. Only the main entry does this.
        Seed seed = card.GetComponentInParent<Seed>();
        if (seed && !linkedCard)
        {
            seed.value--;
        }

        card.transform.SetParent(parent);
        card.FlipCard(cardIsOpened);
        
        Deck d = parent.GetComponent<Deck>();
        if (d && !linkedCard)
        {
            // A card returned to the deck goes to index 0, so it is the next one drawn.
            d.cards.Insert(0, card);
        }

        // If the card above was face down before the move, the card now last on the old stack is
        // turned face down again.
        if (stack != null && stack.lastCard && !linkedCard && !cardAboveWasOpened)
        {
            stack.lastCard.FlipCard(false);
        }

        if (card.stack != null)
        {
            card.stack.FlipNextCard(true);
            card.stack = stack;
        }

        if (seed || stack)
        {
            card.stack = stack;
            if (stack)
            {
                stack.lastCard = card;
            }
        }

        // If the top entry shares this positive linkId, it is popped and restored as a linked
        // card. Its own SetData repeats this, so the whole group is unwound.
        if (linkId > 0 && GameManager.savedActions.TakeWhile(a => a.linkId == linkId).ToArray().Length > 0)
        {
            CardData cd = GameManager.savedActions.Pop();
            cd.SetData(true);
        }

        // Set last, so the score returns to its value when this snapshot was taken.
        GameManager.gm.Score = score;
    }
}
