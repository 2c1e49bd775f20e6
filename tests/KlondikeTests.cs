using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game played through the scene that the program builds, by typed commands.
/// </summary>
public class KlondikeTests : Game
{
    private readonly StringWriter output = new StringWriter();

    public KlondikeTests()
    {
        // Each test gets a fresh writer, so the sound and ad counts start at zero.
        Console.SetOut(output);
    }

    [Fact]
    public void DealMakesSevenColumnsAndTheStock()
    {
        string[] board = Play(1);

        // The deck has 52 distinct card names, so no card appears twice.
        Assert.Equal(52, Gm.cardsInGame.Select(c => c.name).Distinct().Count());
        Assert.Equal(new[] { "Score 0  Moves 0", "Stock 24  Waste -" }, new[] { board[0].Substring(0, 16), board[1] });
        for (int i = 0; i < 7; i++)
        {
            // Column i holds i face-down cards and one face-up card. For example, column 3 reads
            // "## ## ## 8D".
            string[] column = board[3 + i].Split(' ').Skip(1).ToArray();
            Assert.Equal(Enumerable.Repeat("##", i), column.Take(i));
            Assert.Equal(i + 1, column.Length);
            Assert.NotEqual("##", column[i]);
        }
        Assert.Equal(35, output.ToString().Count(c => c == '\a'));  // 28 cartas dadas e 7 viradas
    }

    [Fact]
    public void SoundOffKeepsTheCardsQuiet()
    {
        File.WriteAllText(PlayerPrefs.path, "SoundOff=1\n");
        Play(1);
        Assert.DoesNotContain('\a', output.ToString());
    }

    [Fact]
    public void DrawTurnsOneCardOrThree()
    {
        // With seed 4, one draw takes the stock from 24 to 23 and counts as one move.
        Assert.Equal("Stock 23  Waste 4C", Play(4, "draw")[1]);
        Assert.Equal(1, Gm.Moves);

        File.WriteAllText(PlayerPrefs.path, "Draw3=2\n");
        // With the Draw3 pref written, one draw turns three cards, from 24 to 21, yet still counts
        // as a single move, and Undo puts all three back.
        Assert.Equal("Stock 21  Waste 3S", Play(4, "draw")[1]);
        Assert.Equal(1, Gm.Moves);
        Assert.Equal("Stock 24  Waste -", Type("click Undo")[1]);
    }

    [Fact]
    public void RecycleTurnsTheWasteDownAndCostsAHundred()
    {
        Play(4, Enumerable.Repeat("draw", 24).ToArray());
        // The score is set directly so the cost can be seen. The 25th draw recycles the waste: 150
        // - 100 = 50.
        Gm.Score = 150;
        string[] board = Type("draw");
        Assert.Equal("Stock 24  Waste -", board[1]);
        Assert.Equal("Buttons: ", board[10]);
        Assert.Equal(50, Gm.Score);

        // After 24 draws empty the stock again, the 25th recycles once more. 50 - 100 ends at 0,
        // not -50.
        Type(Enumerable.Repeat("draw", 25).ToArray());
        Assert.Equal(0, Gm.Score);
    }

    [Fact]
    public void MovesFollowTheRulesAndScore()
    {
        Assert.Equal("1: 7C 6H", Play(95, "move 6H 1")[3]);
        Assert.Equal((5, 1), (Gm.Score, Gm.Moves));  // Uma carta virada na coluna 5
        // AC is refused on the hearts foundation and taken on clubs. The four draws and one
        // accepted move bring Moves to 6, and the score goes from 5 to 15.
        Assert.Equal("C AC", Type("draw", "draw", "draw", "draw", "move AC H", "move AC C")[2].Split("  ")[3]);
        Assert.Equal((15, 6), (Gm.Score, Gm.Moves));
        Type("move 2C C", "move AS S");
        Assert.Equal(45, Gm.Score);
        // Taking AS back off its foundation onto column 2 drops the score from 45 to 30.
        Assert.Equal("2: ## 2D AS", Type("move AS 2")[4]);
        Assert.Equal(30, Gm.Score);
        Assert.Equal("5: ## ## ## QC JD", Type("draw", "draw", "draw", "draw", "draw", "move JD 5")[7]);
        // Moves: 6 + 2 + 1 + 5 draws + 1 = 15.
        Assert.Equal((35, 15), (Gm.Score, Gm.Moves));

        string[] board = Type("move 7C 4", "move 2D D");  // Uma sequência sobre a dama do mesmo naipe, um 2 sem o Ás
        Assert.Equal(new[] { "1: 7C 6H", "2: ## 2D AS" }, board.Skip(3).Take(2));
        Assert.Equal((35, 15), (Gm.Score, Gm.Moves));
        Assert.Equal("5: ## ## ## QC", Type("click Undo")[7]);  // O último movimento, não a sequência recusada
    }

    [Fact]
    public void OnlyAKingTakesAnEmptyColumnAndOnlyOppositeColours()
    {
        Assert.Equal("5: ## ## ## ## 10C", Play(4, "move 9C 5")[7]);
        // 9H was the only card in column 1, so column 1 is now empty. Then 4C is refused on the
        // empty column.
        Assert.Equal("1: ", Type("move 9H 5")[3]);
        Assert.Equal("1: ", Type("draw", "move 4C 1", "move 4C C")[3]);
        Assert.Equal("1: KC", Type("draw", "move KC 1")[3]);
    }

    [Fact]
    public void UndoTakesBackARunWithItsTurnedCardAndScore()
    {
        Assert.Equal("Buttons: ", Play(4)[10]);
        Type("move 9H 5", "draw", "draw", "move KC 1");
        Assert.Equal("2: ## JH 10C 9H", Type("move 10C 2")[4]);
        // 10C moves together with 9H onto JH.
        Assert.Equal(10, Gm.Score);

        string[] board = Type("click Undo");
        Assert.Equal(new[] { "2: ## JH", "5: ## ## ## ## 10C 9H" }, new[] { board[4], board[7] });
        // The score falls back from 10 to 5. The Undo is counted as a move: five moves plus the
        // Undo make 6.
        Assert.Equal((5, 6), (Gm.Score, Gm.Moves));

        Play(29, "draw", "draw", "move 6H 2", "move 7C 7", "move 7C 1");  // O 7C recusado, depois movido com o 8H
        Assert.Equal("2: 9S 8H 7C 6H", Type("move 8H 2")[4]);
        Assert.Equal(8, GameManager.savedActions.Count);  // Uma ação por carta
        // A single Undo returns the whole run 8H 7C 6H to column 7.
        Assert.Equal("7: ## ## ## ## ## ## 8H 7C 6H", Type("click Undo")[9]);

        Play(102, "move 5C 6", "move 4D 6", "move 5C 7", "move 5C 6");
        Assert.Equal("7: ## ## ## ## ## ## 6D 5C 4D", Type("click Undo")[9]);  // Só a última jogada
    }

    [Fact]
    public void UndoLeavesTheCardAboveFaceUp()
    {
        // 7C was face up before 6H left it, so undoing the move must not turn it back down.
        Assert.Equal("1: 7C 6H", Play(95, "move 6H 1", "move 6H 7", "click Undo")[3]);
    }

    [Fact]
    public void DrawOfThreeTakesWhatIsLeftAndUndoPutsBackJustThat()
    {
        PlayerPrefs.SetInt("Draw3", 2);
        Play(95, "draw", "draw", "draw", "draw", "move AH H");
        // With three cards per draw, four draws empty the 12 cards left in the stock. The fifth
        // draw recycles the 23-card waste after AH has gone up.
        Assert.Equal("Stock 23  Waste -", Type(Enumerable.Repeat("draw", 5).ToArray())[1]);
        // Seven draws take 21 cards, and the eighth takes only the last 2.
        Assert.Equal("Stock 0  Waste 10S", Type(Enumerable.Repeat("draw", 8).ToArray())[1]);
        // Undo returns just those 2 cards to the stock.
        Assert.Equal("Stock 2  Waste 8H", Type("click Undo")[1]);
        Assert.Equal("Stock 0  Waste 10S", Type("draw")[1]);
    }

    [Fact]
    public void WinCountsTheFinalScoreAndKeepsTheRecords()
    {
        Play(12);
        PlayToWin();
        string[] board = Type("esc", "tap");
        Assert.DoesNotContain("Pause", board);
        Assert.Equal("Buttons: NewGame Quit", board[10]);
        Assert.False(Gm.timer.enabled);

        // Skips the first two words of the summary line and reads every second word after that as
        // a number. The fourth number is the sum of the first three and becomes the best score.
        int[] final = board.Last().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(2).Where((w, i) => i % 2 == 0).Select(int.Parse).ToArray();
        Assert.Equal(Gm.Score, final[0]);
        // The third number is 200 minus the moves played.
        Assert.Equal(200 - Gm.Moves, final[2]);
        Assert.Equal(final[0] + final[1] + final[2], final[3]);
        Assert.Equal(final[3], PlayerPrefsManager.BestScore);
        Assert.Contains("Wins=1", File.ReadAllLines(PlayerPrefs.path));
        Assert.Contains("WinsDraw1=1", File.ReadAllLines(PlayerPrefs.path));
        Assert.Contains("Ad shown: banner", output.ToString());

        Assert.Equal("Menu", string.Join("", Type("click Quit")));
        // Quitting from the win panel shows the menu without the video ad that quitting from Pause
        // shows.
        Assert.DoesNotContain("Ad shown: video", output.ToString());
    }

    [Fact]
    public void PauseStopsTheTimer()
    {
        Play(1);
        float time = Gm.timer.time;
        // Advancing two frames moves the timer on by 2, compared to 3 decimals.
        Engine.Frame(2);
        Assert.Equal(time + 2, Gm.timer.time, 3);

        Assert.Equal("Pause", Type("esc").Last());
        Assert.Equal("Stock 24  Waste -", Type("draw")[1]);  // O painel cobre o deck
        time = Gm.timer.time;
        Engine.Frame(2);
        // While paused, the timer does not move.
        Assert.Equal(time, Gm.timer.time);
        Assert.NotEqual("Pause", Type("esc").Last());
        Assert.NotEqual("Pause", Type("esc", "click Resume").Last());
    }

    [Fact]
    public void NewGameDealsAgain()
    {
        string[] board = Play(1, "draw", "esc", "click NewGame");
        Assert.Equal(new[] { "Stock 24  Waste -", "Buttons: " }, new[] { board[1], board[10] });
        Assert.Equal((0, 0), (Gm.Score, Gm.Moves));
    }

    [Fact]
    public void QuitShowsTheMenuAndAnAd()
    {
        Assert.Equal("Menu", string.Join("", Play(1, "esc", "click Quit")));
        Assert.Contains("Ad shown: video", output.ToString());
    }

    [Fact]
    public void AFinishedRewardedAdIsReported()
    {
        Play(1);
        bool finished = false;
        // The flag is checked straight after the call, so the test expects the event to fire
        // during ShowRewardedAd.
        AdsManager.OnAdFinished += () => finished = true;
        Object.FindObjectOfType<AdsManager>().ShowRewardedAd();
        Assert.True(finished);
    }
}
