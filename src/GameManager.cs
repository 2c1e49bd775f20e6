/*
 * Singleton holding the state of one game. Score and moves live in their UI text and are read back
 * by parsing. Undo history is kept in the static savedActions, and skipMenuAd outlives scene
 * loads. Every Card.FlipCard calls CheckVictory. When all cards are face up and the waste is
 * empty, it either finishes the game, if every foundation holds 13, or offers the autocomplete
 * button. AutoComplete records the win and achievements, stops the timer and animates the
 * remaining cards to their foundations, adding points. It then shows the banner ad and the final
 * score.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public List<Card> cardsInGame = new List<Card>();
    [SerializeField]
    private Text scoreTxt = null;
    [SerializeField]
    private Text movesTxt = null;
    [SerializeField]
    private GameObject winPanel = null;
    [SerializeField]
    private GameObject pausePanel = null;
    [SerializeField]
    private Button undoButton = null;
    [SerializeField]
    private Button autocompleteButton = null;
    public Timer timer;
    [SerializeField]
    private Deck deck = null;
    [SerializeField]
    private FinalScore finalscore = null;

    [Header("Settings")]
    public float openedCardShiftY;
    public float closedCardShiftY;
    public float cardsSpeed;
    public bool cheats;

    private Seed[] seeds;

    /// <summary>
    /// Static, so it survives scene reloads, and NewGame clears it.
    /// </summary>
    public static Stack<CardData> savedActions = new Stack<CardData>();
    public static GameManager gm;

    private bool undo;

    public static bool skipMenuAd;

    #region GET_SET

    /// <summary>
    /// The value lives only in the text, and the setter writes "0" for negatives, so Score never
    /// reads below 0. For example, 50 minus 100 reads back as 0.
    /// </summary>
    public int Score
    {
        get
        {
            return int.Parse(scoreTxt.text);
        }
        set
        {
            scoreTxt.text = value.ToString();
            if (value < 0)
            {
                scoreTxt.text = "0";
            }
        }
    }
    public int Moves
    {
        get
        {
            return int.Parse(movesTxt.text);
        }
        set
        {
            movesTxt.text = value.ToString();
        }
    }

    #endregion

    private void Awake()
    {
        if (gm == null)
        {
            gm = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // The foundations are found once here and are used by CheckVictory.
        seeds = FindObjectsOfType<Seed>();
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            if (winPanel.activeSelf) return;
            if (FindObjectOfType<BackButton>()) return;  // Impede de pausar uma pausa

            pausePanel.SetActive(!pausePanel.activeSelf); // So ativa a Pausa quando esta jogando
        }

        // Undo is clickable whenever history remains, checked every frame.
        undoButton.interactable = savedActions.Count > 0;
    }

    #region PUBLIC

    public void NewGame()
    {
        // These statics outlive scene loads, so they are reset before scene 1 loads again.
        skipMenuAd = false;
        Deck.canPick = false;
        savedActions.Clear();

        SceneManager.LoadScene(1);
    }

    public void QuitGame()
    {
        SceneManager.LoadScene(0);
        FindObjectOfType<AdsManager>()?.ShowStandardAd();
    }

    public void UndoAction()
    {
        if (savedActions.Count == 0) return;

        CardData cd = savedActions.Pop();
        cd.SetData();

        // When the undone entry came from the deck in draw-3 mode, up to Draw3 more entries with
        // the same linkId are popped too, so a whole draw of up to Draw3 + 1 cards is undone
        // together.
        if (PlayerPrefsManager.Draw3 > 0)
        {
            if (cd.parent.GetComponent<Deck>())
            {
                for (int i = 0; i < PlayerPrefsManager.Draw3 && savedActions.Count > 0 && savedActions.Peek().linkId == cd.linkId; i++)
                {
                    savedActions.Pop().SetData();
                }
            }
        }

        // Undo only blocks the no-undo achievement, and it counts as a move.
        undo = true;
        Moves++;
    }
    
    public void CheckVictory()
    {
        // Any face-down card on the table, or any card left in the waste, stops the check.
        if (cardsInGame.Any(c => !c.isOpened)) return;
        if (deck.pickedCards.GetComponentsInChildren<Card>().Length != 0) return;

        if (seeds.ToList().TrueForAll(s => s.value == 13)) // Verificar se todos os naipes estão completos
        {
            AutoComplete();
        }
        else
        {
            // Everything is face up but the foundations are not all full, so the player can finish
            // by button.
            autocompleteButton.gameObject.SetActive(true);
        }
    }

    public void AutoComplete()
    {
        PlayerPrefsManager.Wins++;
        if (PlayerPrefsManager.Draw3 == 0)
        {
            PlayerPrefsManager.WinsDraw1++;
        }
        else
        {
            PlayerPrefsManager.WinsDraw3++;
        }
        CheckForAchievements(PlayerPrefsManager.Draw3 > 0);

        autocompleteButton.gameObject.SetActive(false);
        // Stopping the timer freezes the time used by the achievements and by FinalScore.
        timer.enabled = false;

        StartCoroutine(TranslateAllCards());
    }

    #endregion

    #region PRIVATE

    private IEnumerator TranslateAllCards()
    {
        winPanel.SetActive(true);
        // History is cleared so the finish cannot be undone, and cards move at double speed.
        savedActions.Clear();
        Card.speed *= 2;

        List<Seed> seedsList = FindObjectsOfType<Seed>().ToList();
        for (int i = 0; i < System.Enum.GetNames(typeof(Seeds)).Length; i++)
        {
            // Each suit's foundation is found by matching Seed.seed to the suit index.
            Transform temp = seedsList.Find(s => (int)s.seed == i).transform;
            foreach (Card c in cardsInGame.Where(c => (int)c.seed == i))
            {
                yield return c.StartCoroutine(c.TranslateCard(temp.position));

                // The parent is checked before reparenting: waste and tableau cards earn 10 points
                // each, and cards already on a foundation earn nothing.
                if (c.GetComponentInParent<Waste>())
                {
                    Score += Points.wasteToFoundation;
                }
                else if (c.GetComponentInParent<Stack>())
                {
                    Score += Points.tableToFoundation;
                }
                    
                c.transform.SetParent(temp);
            }
        }

        // Set after a win so leaving with QuitGame does not also show the standard ad.
        skipMenuAd = true;
        FindObjectOfType<AdsManager>()?.ShowBannerAd();
        finalscore.gameObject.SetActive(true);
    }
    
    private void CheckForAchievements(bool draw3)
    {
        if (draw3)
        {
            PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_GAME_WON_DRAW3_ID");
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW3_WINS_1_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW3_WINS_2_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW3_WINS_3_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW3_WINS_4_ID", 1);
        }
        else
        {
            PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_GAME_WON_DRAW1_ID");
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW1_WINS_1_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW1_WINS_2_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW1_WINS_3_ID", 1);
            PlayGamesScript.IncrementAchievement("YOUR_ACHIEVEMENT_DRAW1_WINS_4_ID", 1);
        }

        if (!undo)
        {
            PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_NO_UNDO_ID");
        }

        // The thresholds are nested, so 120 moves unlocks only the under-150 achievement, and 90
        // moves unlocks both.
        if (Moves < 150)
        {
            PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_MOVES_150_ID");
            if (Moves < 100)
            {
                PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_MOVES_100_ID");
            }
        }
        if (timer.time < 600)
        {
            PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_TIME_600_ID");
            if (timer.time < 300)
            {
                PlayGamesScript.UnlockAchievement("YOUR_ACHIEVEMENT_TIME_300_ID");
            }
        }
    }

    #endregion
}
