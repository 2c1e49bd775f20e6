/*
 * Builds the deck, deals the tableau and handles drawing and recycling. Start creates one card per
 * suit and value 1–13, registers them with GameManager and shuffles them. It then deals seven
 * columns holding 1 to 7 cards, flipping the last card of each column. The static canPick gate
 * stays false while dealing and during a draw, and Card's drag methods and PickCardFromDeck both
 * check it. A draw moves cards to pickedCards and records undo entries. ShuffleDeck puts the
 * picked cards back, reshuffles, takes the recycle penalty and clears the undo history.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Classe para controlar todo o deck e a distribuição na construção do Solitaire
/// </summary>
public class Deck : MonoBehaviour
{
    public List<Card> cards = new List<Card>();

    public GameObject cardPrefab;
    public GameObject cardsPanel;
    public Transform pickedCards;
    
    private const int cardsPerSeed = 13;
    private const int column = 7;
    public static bool canPick;

    private void Start()
    {
        // Gera todas as 52 cartas (basicamente um deck de poker)
        int seedsCount = System.Enum.GetNames(typeof(Seeds)).Length;
        for (int i = 0; i < seedsCount; i++)
        {
            for (int j = 0; j < cardsPerSeed; j++)
            {
                Card card = Instantiate(cardPrefab, transform).GetComponent<Card>();
                card.value = j + 1;
                card.seed = (Seeds)i;

                card.name = string.Format("Card ({0} {1})", card.value, card.seed);
                card.InitializeCard();
                cards.Add(card);
            }
        }
        GameManager.gm.cardsInGame.AddRange(cards);
        ShuffleCards();

        StartCoroutine(DistributeCards());
    }

    #region PRIVATE

    private void ShuffleCards()
    {
        List<Card> temp = new List<Card>();
        while(cards.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so each step takes one of the
            // remaining cards uniformly.
            Card card = cards[Random.Range(0, cards.Count)];
            temp.Add(card);
            cards.Remove(card);
        }

        cards = temp;
    }

    private IEnumerator DistributeCards()
    {
        // Column k gets k + 1 cards, so 1 + 2 + … + 7 = 28 cards are dealt.
        byte cardsPerColumn = 1;
        for (int k = 0; k < column; k++)
        {
            for (int j = 0; j < cardsPerColumn; j++)
            {
                AudioManager.am.PlaySound();

                Card card = cards[Random.Range(0, cards.Count)];
                cards.Remove(card);
                card.transform.SetParent(cardsPanel.transform.GetChild(k));
                
                Vector3 pos = cardsPanel.transform.GetChild(k).position;
                pos.y -= j * GameManager.gm.closedCardShiftY;
                // Waiting for each card to land makes the deal sequential.
                yield return card.StartCoroutine(card.TranslateCard(pos));

                if (j + 1 == cardsPerColumn)  // Apenas na última carta da coluna
                {
                    card.FlipCard(true);
                }
            }
            // Each column deals 0.25 slower than the one before. After the last column the speed
            // is reset to 3.5.
            Card.speed -= 0.25f;
            cardsPerColumn++;
        }

        Card.speed = 3.5f;
        // Play is unlocked only after the deal ends.
        canPick = true;
    }

    #endregion

    #region PUBLIC

    public void PickCardFromDeck()
    {
        if (!canPick)
        {
            return;
        }

        StartCoroutine(StartPickingCard());
    }
    private IEnumerator StartPickingCard()
    {
        // Closing the gate blocks new draws and drags until the loop below ends.
        canPick = !canPick;
        GameManager.gm.Moves++;

        // Starting at -1 draws Draw3 + 1 cards while any remain: 0 gives one card and 2 gives
        // three.
        for (int i = -1; i < PlayerPrefsManager.Draw3 && cards.Count > 0; i++)
        {
            Card card = cards[0];
            cards.Remove(card);
            GameManager.savedActions.Push(new CardData(card, -GameManager.gm.Moves));  // O linkId negativo marca as cartas de uma mesma compra
            card.transform.SetParent(pickedCards);
            Vector3 pos = pickedCards.position;
            card.StartCoroutine(card.TranslateCard(pos));
            card.FlipCard(true);

            // The 0.3 s pause spaces the drawn cards one after another.
            yield return new WaitForSeconds(0.3f);
        }

        canPick = !canPick;
    }

    public void ShuffleDeck()
    {
        Card[] cs = pickedCards.GetComponentsInChildren<Card>();
        // With nothing to recycle, no penalty is taken.
        if (cs.Length == 0) return;

        foreach (Card c in cs)
        {
            c.FlipCard(false);
            c.transform.SetParent(transform);
            c.transform.position = transform.position;
            cards.Add(c);
        }

        ShuffleCards();
        // The Score setter shows 0 if this goes negative.
        GameManager.gm.Score -= Points.recycleWaste;
        // Clearing the history stops undo from reaching back past a recycle.
        GameManager.savedActions.Clear();
    }

    #endregion
}
