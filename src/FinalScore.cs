/*
 * Runs the end-of-game tally when enabled after a win. It shows the score, then counts up a time
 * bonus and a move bonus, and finally shows the total. It then reports the total to the
 * leaderboard, keeps it if it beats the stored best score and reveals the buttons. A click skips
 * the counting once canSkip is set, which happens 0.3 s in or when an ad finishes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pontuação final
/// </summary>
public class FinalScore : MonoBehaviour
{
    [SerializeField]
    private Text scoreTxt = null;
    [SerializeField]
    private Text timeTxt = null;
    [SerializeField]
    private Text movesTxt = null;
    [SerializeField]
    private Text finalscoreTxt = null;
    [SerializeField]
    private GameObject buttons = null;

    /// <summary>
    /// These caps set the bonuses: 900 minus elapsed seconds for time, and 200 minus moves for
    /// moves.
    /// </summary>
    private ushort timeLimit = 900;
    private ushort movesLimit = 200;
    private int timePoints;
    private int movesPoints;

    private float speed = 0.001f;

    private bool skip, canSkip;

    private void OnEnable()
    {
        scoreTxt.text = GameManager.gm.Score.ToString();

        StartCoroutine(TimeToPoints());
        // Subscribed on each enable, so a finished ad also allows skipping.
        AdsManager.OnAdFinished += CanSkip;
    }

    private void Update()
    {
        if (canSkip && Input.GetMouseButtonDown(0))
        {
            skip = true;
        }
    }

    #region PRIVATE

    private void CanSkip()
    {
        canSkip = true;
    }

    private System.Collections.IEnumerator TimeToPoints()
    {
        yield return new WaitForSeconds(0.3f);
        canSkip = true;
        // The value is truncated, then 1 is added. For example, 300 elapsed seconds gives 601.
        timePoints = (int)(timeLimit - GameManager.gm.timer.time);
        timePoints++;
        // A very short WaitForSeconds still waits at least a frame, so the frame rate paces the
        // counting.
        for (int i = 0; !skip && i <= timePoints; i++)
        {
            timeTxt.text = i.ToString();
            yield return new WaitForSeconds(speed);
        }
        timeTxt.text = timePoints.ToString();
        StartCoroutine(MovesToPoints());
    }

    private System.Collections.IEnumerator MovesToPoints()
    {
        yield return new WaitForSeconds(0.1f);
        // For example, 120 moves gives 80 points.
        movesPoints = movesLimit - GameManager.gm.Moves;
        for (int i = 0; !skip && i <= movesPoints; i++)
        {
            movesTxt.text = i.ToString();
            yield return new WaitForSeconds(speed);
        }
        movesTxt.text = movesPoints.ToString();
        SetFinalScore();
    }

    private void SetFinalScore()
    {
        finalscoreTxt.text = (GameManager.gm.Score + timePoints + movesPoints).ToString();
        
        SetBestScore();

        buttons.SetActive(true);
    }

    private void SetBestScore()
    {
        // The total is read back from the text just written.
        int score = int.Parse(finalscoreTxt.text);
        PlayGamesScript.AddScoreToLeaderboard("YOUR_LEADERBOARD_HIGHSCORE_ID", score);

        if (score > PlayerPrefsManager.BestScore)
        {
            PlayerPrefsManager.BestScore = score;
        }
    }

    #endregion
}
