using System.Linq;
using UnityEngine;

/// <summary>
/// Coluna do tableau: recebe a carta arrastada, com as cartas abertas sobre ela, quando é uma abaixo
/// e da outra cor da última carta, ou um Rei quando está vazia
/// </summary>
public class Stack : MonoBehaviour
{
    [ReadOnly(false)]
    public Card lastCard;
    [HideInInspector]
    public Vector3 cardPosition;

    #region PUBLIC

    /// <summary>
    /// Atualiza a última carta da coluna e a vira, depois que cartas saem dela
    /// </summary>
    public void FlipNextCard(bool open)
    {
        lastCard = GetComponentsInChildren<Card>().LastOrDefault();
        cardPosition = lastCard ? lastCard.transform.position : transform.position;
        if (lastCard && lastCard.isOpened != open)
        {
            GameManager.gm.Score += Points.turnOverTableauCard;
            lastCard.FlipCard(open);
        }
    }

    #endregion

    #region PRIVATE

    private void OnTriggerStay2D(Collider2D other)
    {
        Card card = other.GetComponent<Card>();
        if (card.dragging)
        {
            card.coll = card.linkedCards.Count > 0 && (lastCard
                ? card.value == lastCard.value - 1 && (card.seed < Seeds.Spades) != (lastCard.seed < Seeds.Spades)
                : card.value == 13);
        }
        else if (card.coll)
        {
            TakeCards(card);
        }
    }

    private void TakeCards(Card card)
    {
        if (card.GetComponentInParent<Waste>())
        {
            GameManager.gm.Score += Points.wasteToTableau;
        }
        else if (card.GetComponentInParent<Seed>())
        {
            GameManager.gm.Score -= Points.foundationToTableau;
        }

        Stack from = card.stack;
        Vector3 pos = lastCard ? cardPosition - new Vector3(0, GameManager.gm.openedCardShiftY, 0) : transform.position;
        foreach (Card c in card.GetLinkedCards())
        {
            c.coll = c.collider.enabled = false;
            c.stack = this;
            c.transform.SetParent(transform);
            c.StartCoroutine(c.TranslateCard(pos));
            pos.y -= GameManager.gm.openedCardShiftY;
        }

        if (from)
        {
            from.FlipNextCard(true);
        }
        GameManager.gm.CheckVictory();
    }

    #endregion
}
