/*
 * A playing card with a suit (seed), a face-up flag and UI parts, moved by coroutines and pointer
 * drags. Deck sets value and seed, then calls InitializeCard to draw the label and suit icon.
 * TranslateCard glides a card to a point and, once it lands inside a Stack, records it as that
 * stack's last card. BeginDrag, Drag and Drop move the card together with every opened card after
 * it in its stack. BeginDrag pushes undo snapshots before anything moves, and Drop pops them again
 * when coll is false or counts a move when it is true. FlipCard animates, plays a sound and asks
 * GameManager to check for victory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Classe para controlar a carta, com seus respectivos valor: 1-13 e seu naipe: Clubs, Spades, Diamonds, Hearts
/// </summary>
public class Card : CardValue
{
    public Seeds seed;
    [ReadOnly(false)]
    public bool isOpened = false;

    [Space]
    public Text valueTxt;
    public Image seedImg, image;
    public GameObject cardBack;
    
    [Space]
    public Sprite[] seedSprite;
    
    [ReadOnly(true)]
    public bool dragging;
    [ReadOnly(true)]
    public bool coll = false;
    [ReadOnly(false)]
    public Stack stack;
    [ReadOnly(false)]
    public bool draggingCard;
    [HideInInspector]
    public Vector3 pos;
    [ReadOnly(false)]
    public List<Card> linkedCards = new List<Card>();

    public static float speed;
    private Animator anim;
    private int savedActionsCount;

    private void Start()
    {
        anim = GetComponent<Animator>();

        // Static and shared by every card, so each card's Start overwrites it, and Deck changes it
        // while dealing.
        speed = GameManager.gm.cardsSpeed;
    }

    public void InitializeCard()
    {
        switch (value)
        {
            case 1: valueTxt.text = "A"; break;
            case 11: valueTxt.text = "J"; break;
            case 12: valueTxt.text = "Q"; break;
            case 13: valueTxt.text = "K"; break;
            default: valueTxt.text = value.ToString(); break;
        }

        // The sprite is picked by the suit's position in the Seeds enum, and the same sprite is
        // used for the small icon and the large image.
        seedImg.sprite = image.sprite = seedSprite[(int)seed];
        // Suits from Spades onward in enum order get black text, and earlier suits keep the
        // prefab's color.
        if (seed >= Seeds.Spades)
        {
            valueTxt.color = Color.black;
        }
    }

    public IEnumerator TranslateCard(Vector3 moveTowards)
    {
        // Each frame moves deltaTime × speed × 1000 units. At speed 3.5 and 60 fps that is about
        // 58 units, until the card is within 0.01 of the target.
        while (Vector3.Distance(transform.position, moveTowards) > 0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, moveTowards, Time.deltaTime * (speed * 1000));
            yield return null;
        }
        // The resting position is saved so a failed Drop can put the card back here.
        pos = transform.position;

        // The parent is read after the move, so it reflects the SetParent done before the
        // coroutine started.
        stack = GetComponentInParent<Stack>();
        if (stack)
        {
            stack.lastCard = this;
            stack.cardPosition = transform.position;
        }
    }
    
    public void FlipCard(bool open)
    {
        if (isOpened != open)
        {
            // The trigger name is "True" or "False", and it fires only on a real change. The flag
            // and the victory check below run on every call.
            anim.SetTrigger(open.ToString());

            AudioManager.am.PlaySound();
        }

        isOpened = open;
        GameManager.gm.CheckVictory();
    }
    
    public void PickCard()
    {
        Deck deck = GetComponentInParent<Deck>();
        if (deck)
        {
            deck.PickCardFromDeck();
        }
    }

    public void SetSortingOrder(int value)
    {
        // Zero removes the override Canvas. Any other value adds one whose sorting order draws the
        // card above others.
        if (value == 0)
        {
            Destroy(GetComponent<Canvas>());
            return;
        }

        Canvas c = gameObject.AddComponent<Canvas>();
        c.overrideSorting = true;
        c.sortingOrder = value;
    }

    public List<Card> GetLinkedCards()
    {
        if (!stack)
        {
            return new List<Card>() { this };
        }

        // GetComponentsInChildren returns hierarchy order, so this keeps this card and the opened
        // cards below it. For example, with opened 5, 4, 3 and 4 grabbed, the result is [4, 3].
        List<Card> cards = stack.GetComponentsInChildren<Card>().Where(c => c.isOpened).ToList();
        cards.RemoveRange(0, cards.IndexOf(this));
        if (cards.Count == 1)
        {
            return new List<Card>() { this };
        }

        return cards;
    }

    public Card GetCardAbove()
    {
        // The card above is the previous card in hierarchy order. The result is null when this
        // card is first or alone.
        List<Card> tempCards = stack.GetComponentsInChildren<Card>().ToList();
        if (tempCards != null && tempCards.Count > 1)
        {
            int index = tempCards.IndexOf(this);
            if (index > 0)
            {
                return tempCards.ElementAt(index - 1);
            }
        }

        return null;
    }

    #region DRAG CARD

    public void BeginDrag()
    {
        // Deck.canPick is false while dealing and while drawing, which blocks drags then.
        if (!isOpened || !Deck.canPick) return;

        linkedCards?.Clear();
        linkedCards = GetLinkedCards();
        if (linkedCards.Count > 0)
        {
            draggingCard = true;
            // CardData pushes entries for the linked cards as well, so this count marks where this
            // drag's entries begin.
            savedActionsCount = GameManager.savedActions.Count;
            GameManager.savedActions.Push(new CardData(this));  // Deve ficar antes pra posição da carta ser outra.
        }

        foreach (Card c in linkedCards)
        {
            c.pos = c.transform.position;
            c.collider.enabled = c.dragging = true;
            // The sorting order follows the sibling index, so dragged cards draw above the table
            // and keep their relative order.
            c.SetSortingOrder(1 + c.transform.GetSiblingIndex());
        }
    }

    public void Drag()
    {
        if (!isOpened || !Deck.canPick) return;

        // The first card sits one openedCardShiftY below the pointer, and each following card one
        // shift further down.
        float diffY = GameManager.gm.openedCardShiftY;
        foreach (Card c in linkedCards)
        {
            c.transform.position = Input.mousePosition - new Vector3(0, diffY, 0);
            diffY += GameManager.gm.openedCardShiftY;
        }
    }

    public void Drop()
    {
        if (!isOpened || !Deck.canPick) return;

        foreach (Card c in linkedCards)
        {
            c.dragging = false;
            c.SetSortingOrder(0);
        }

        if (!coll)
        {
            draggingCard = false;
            while (GameManager.savedActions.Count > savedActionsCount)  // O CardData também guarda as cartas ligadas
            {
                GameManager.savedActions.Pop();
            }

            foreach (Card c in linkedCards)
            {
                c.transform.position = c.pos;
                c.collider.enabled = false;
            }
        }
        else if (draggingCard)
        {
            draggingCard = false;
            // Only a drop that hit something and was started by this card counts as a move.
            GameManager.gm.Moves++;
        }

        linkedCards.Clear();
    }

    #endregion
}
