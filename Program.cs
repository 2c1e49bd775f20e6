using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Monta as cenas em código, no lugar dos arquivos de cena, e joga com comandos digitados
/// </summary>
public static class Program
{
    private const float frame = 1 / 30f;

    public static void Main()
    {
        Start();
        Console.WriteLine(Board());
        Stopwatch watch = Stopwatch.StartNew();
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "exit"; watch.Restart())
        {
            Engine.Frame((float)watch.Elapsed.TotalSeconds);  // O tempo entre os comandos conta no Timer
            Console.WriteLine((Command(line) ? "" : "Not understood: " + line + "\n") + Board());
        }
    }

    #region PUBLIC

    public static void Start()
    {
        Engine.build = Build;
        Engine.Load(1);
        Settle();
    }

    public static bool Command(string line)
    {
        switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            case ["draw"]: if (Panels().Length == 0) Draw(); break;  // Os painéis cobrem as cartas
            case ["move", string card, string pile]: if (!Move(card.ToUpper(), pile.ToUpper())) return false; break;
            case ["click", string name]: Press(Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.interactable && b.name.Equals(name, StringComparison.OrdinalIgnoreCase))); break;
            case ["esc"]: Input.cancel = true; break;
            case ["tap"]: Input.mouse = true; break;
            default: return false;
        }
        Settle();
        return true;
    }

    /// <summary>
    /// Roda quadros até nada mais se mover (no máximo 600, para a pausa não travar)
    /// </summary>
    public static void Settle()
    {
        for (int i = 0; i < 600 && (i < 2 || Engine.Busy); i++)
        {
            Engine.Frame(frame);
            Input.cancel = Input.mouse = false;
        }
    }

    public static string Board()
    {
        GameManager gm = GameManager.gm;
        if (!gm) return "Menu";

        Deck deck = Object.FindObjectOfType<Deck>();
        var board = new StringBuilder($"Score {gm.Score}  Moves {gm.Moves}  Time {(int)gm.timer.time}\n");
        board.Append($"Stock {deck.cards.Count}  Waste {Top(deck.pickedCards)}\n");
        board.AppendLine(string.Join("  ", Object.FindObjectsOfType<Seed>().Select(s => s.name + " " + Top(s.transform))));
        foreach (Stack s in Object.FindObjectsOfType<Stack>())
        {
            board.AppendLine(s.name + ": " + string.Join(" ", s.GetComponentsInChildren<Card>().Select(Label)));
        }
        board.Append("Buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Where(b => b.interactable && !b.GetComponent<Deck>()).Select(b => b.name)));
        foreach (string panel in Panels())
        {
            board.Append("\n" + panel);
        }
        FinalScore final = Object.FindObjectOfType<FinalScore>();
        if (final)
        {
            board.Append("\nFinal " + string.Join("  ", final.GetComponentsInChildren<Text>().Select(t => t.name + " " + t.text)));
        }
        return board.ToString();
    }

    /// <summary>
    /// A cena 0 é o menu; a cena 1, o jogo
    /// </summary>
    public static void Build(int index)
    {
        GameObject audio = new GameObject("AudioManager");
        Set(audio.AddComponent<AudioManager>(), "audioSource", audio.AddComponent<AudioSource>());
        new GameObject("AdsManager").AddComponent<AdsManager>();
        if (index == 0) return;

        GameObject manager = new GameObject("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        gm.timer = manager.AddComponent<Timer>();
        gm.openedCardShiftY = 30;
        gm.closedCardShiftY = 15;
        gm.cardsSpeed = 3.5f;

        Deck deck = Make("Deck", null, 100, 900).AddComponent<Deck>();
        deck.gameObject.AddComponent<Button>().onClick = deck.ShuffleDeck;
        deck.pickedCards = Make("Waste", null, 250, 900).transform;
        deck.pickedCards.gameObject.AddComponent<Waste>();
        deck.cardsPanel = new GameObject("Columns");
        for (int i = 0; i < 7; i++)
        {
            Box(Make((i + 1).ToString(), deck.cardsPanel.transform, 100 + 150 * i, 700)).AddComponent<Stack>();
        }
        for (int i = 0; i < 4; i++)
        {
            Box(Make(((Seeds)i).ToString().Substring(0, 1), null, 550 + 150 * i, 900)).AddComponent<Seed>().seed = (Seeds)i;
        }
        deck.cardPrefab = CardPrefab(deck.transform.position);

        Button undo = MakeButton("Undo", null, gm.UndoAction);
        Button autocomplete = MakeButton("AutoComplete", null, gm.AutoComplete);
        autocomplete.gameObject.SetActive(false);

        GameObject pause = new GameObject("Pause");
        pause.AddComponent<Pause>();
        Button resume = MakeButton("Resume", pause.transform, () => pause.SetActive(false));
        Set(resume.gameObject.AddComponent<BackButton>(), "button", resume);
        MakeButton("NewGame", pause.transform, gm.NewGame);
        MakeButton("Quit", pause.transform, gm.QuitGame);
        pause.SetActive(false);

        GameObject win = new GameObject("Win");
        GameObject final = Make("FinalScore", win.transform);
        GameObject buttons = Make("Buttons", final.transform);
        MakeButton("NewGame", buttons.transform, gm.NewGame);
        MakeButton("Quit", buttons.transform, gm.QuitGame);
        FinalScore finalscore = final.AddComponent<FinalScore>();
        Set(finalscore, "scoreTxt", MakeText("Score", final), "timeTxt", MakeText("Time", final), "movesTxt", MakeText("Moves", final),
            "finalscoreTxt", MakeText("Total", final), "buttons", buttons);
        buttons.SetActive(false);
        final.SetActive(false);
        win.SetActive(false);

        Set(gm, "scoreTxt", MakeText("Score", manager, "0"), "movesTxt", MakeText("Moves", manager, "0"), "winPanel", win, "pausePanel", pause,
            "undoButton", undo, "autocompleteButton", autocomplete, "deck", deck, "finalscore", finalscore);
    }

    #endregion

    #region PRIVATE

    private static void Draw()
    {
        Deck deck = Object.FindObjectOfType<Deck>();
        if (deck && deck.cards.Count > 0)
        {
            deck.cards[0].PickCard();
        }
        else if (deck)
        {
            Press(deck.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Arrasta a carta, com as abertas sobre ela, até a pilha: só a de cima do descarte e das fundações,
    /// e nenhuma sob um painel
    /// </summary>
    private static bool Move(string name, string pileName)
    {
        Card card = Object.FindObjectsOfType<Card>().FirstOrDefault(c => Label(c) == name);
        Transform pile = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == pileName && (t.GetComponent<Stack>() || t.GetComponent<Seed>()));
        if (!card || !pile) return false;

        if (Panels().Length == 0 && (card.stack || card.transform.parent.GetComponentsInChildren<Card>().Last() == card))
        {
            card.BeginDrag();
            Input.mousePosition = pile.position + new Vector3(0, GameManager.gm.openedCardShiftY, 0);
            card.Drag();
            Engine.Frame(frame);
            card.Drop();
        }
        return true;
    }

    private static void Press(Button button)
    {
        if (button && button.interactable)
        {
            button.onClick?.Invoke();
        }
    }

    private static string[] Panels() => Object.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n == "Pause" || n == "Win").ToArray();

    private static string Label(Card card) => card.isOpened ? card.valueTxt.text + card.seed.ToString()[0] : "##";

    private static string Top(Transform pile) => pile.GetComponentsInChildren<Card>().Select(Label).LastOrDefault() ?? "-";

    private static GameObject CardPrefab(Vector3 position)
    {
        GameObject prefab = Make("Card", null, position.x, position.y);
        Engine.roots.Remove(prefab.transform);  // Fora da cena, como um prefab
        Card card = prefab.AddComponent<Card>();
        prefab.AddComponent<Animator>();
        Box(prefab).GetComponent<BoxCollider2D>().enabled = false;
        card.valueTxt = MakeText("Value", prefab);
        card.seedImg = Make("Seed", prefab.transform).AddComponent<Image>();
        card.image = Make("Picture", prefab.transform).AddComponent<Image>();
        card.cardBack = Make("Back", prefab.transform);
        card.seedSprite = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        return prefab;
    }

    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    private static GameObject Box(GameObject g)
    {
        g.AddComponent<BoxCollider2D>().size = new Vector3(100, 140, 0);
        return g;
    }

    private static Text MakeText(string name, GameObject parent, string text = "")
    {
        Text t = Make(name, parent.transform).AddComponent<Text>();
        t.text = text;
        return t;
    }

    private static Button MakeButton(string name, Transform parent, Action onClick)
    {
        Button b = Make(name, parent).AddComponent<Button>();
        b.onClick = onClick;
        return b;
    }

    /// <summary>
    /// Os campos [SerializeField] que a cena ligaria, aos pares nome e valor
    /// </summary>
    private static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }

    #endregion
}
