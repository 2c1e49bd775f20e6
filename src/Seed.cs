using UnityEngine;

/// <summary>
/// Fundação de um naipe: recebe uma carta de cada vez, do Ás ao Rei. O value é o da carta de cima
/// </summary>
public class Seed : CardValue
{
    public Seeds seed;

    private void Update()
    {
        value = GetComponentsInChildren<Card>().Length;
    }

    #region PRIVATE

    private void OnTriggerStay2D(Collider2D other)
    {
        Card card = other.GetComponent<Card>();
        if (card.dragging)
        {
            card.coll = card.linkedCards.Count == 1 && card.seed == seed && card.value == value + 1;
        }
        else if (card.coll)
        {
            TakeCard(card);
        }
    }

    private void TakeCard(Card card)
    {
        Stack from = card.stack;
        GameManager.gm.Score += from ? Points.tableToFoundation : Points.wasteToFoundation;

        card.coll = card.collider.enabled = false;
        card.stack = null;
        card.transform.SetParent(transform);
        card.StartCoroutine(card.TranslateCard(transform.position));
        value = card.value;

        if (from)
        {
            from.FlipNextCard(true);
        }
        GameManager.gm.CheckVictory();
    }

    #endregion
}
