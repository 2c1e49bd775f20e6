/*
 * Test base class that deals a seeded Klondike game and plays it by typing text commands, reading
 * the result back as board lines. Play starts the program the first time and deals a new game
 * after that, so one GameManager lives on across tests; that is why test parallelization is turned
 * off. Type sends each command and returns the board. PlayToWin parses that board into candidate
 * moves and tries them one by one through Moved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game as the program starts it, with its own PlayerPrefs file, played by typed commands.
/// </summary>
public abstract class Game
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty prefs file.
    /// </summary>
    protected Game()
    {
        PlayerPrefs.path = Path.GetTempFileName();
    }

    protected static GameManager Gm => GameManager.gm;

    /// <summary>
    /// The same seed gives the same deal, because Random is seeded before the program starts or
    /// deals again.
    /// </summary>
    protected static string[] Play(int seed, params string[] commands)
    {
        Random.InitState(seed);
        if (GameManager.gm is null)
        {
            Program.Start();
        }
        else
        {
            GameManager.gm.NewGame();
            Program.Settle();
        }
        return Type(commands);
    }

    protected static string[] Type(params string[] commands)
    {
        foreach (string command in commands)
        {
            // A command must be accepted even when the move it asks for is refused. A refused move
            // only leaves Moves unchanged.
            Assert.True(Program.Command(command), command);
        }
        return Program.Board().Split('\n');
    }

    /// <summary>
    /// Plays on greedily, a typed command at a time, until the win panel shows; returns what was typed.
    /// </summary>
    protected static List<string> PlayToWin()
    {
        var typed = new List<string>();
        // The 700-command cap stops the loop from running forever on a game it cannot finish.
        while (typed.Count < 700 && !Program.Board().Contains("\nWin"))
        {
            string[] board = Type();
            string waste = board[1].Split(' ').Last();
            string[][] columns = board.Skip(3).Take(7).Select(l => l.Split(' ').Skip(1).Where(c => c != "").ToArray()).ToArray();
            // The candidates are: each column's top card and the waste to its suit's foundation,
            // the waste to every column, and each column's first face-up card to every column. A
            // king that already sits at the bottom of its column is left out.
            var moves = columns.Where(c => c.Length > 0).Select(c => c.Last()).Append(waste).Select(c => $"move {c} {c.Last()}")
                .Concat(Enumerable.Range(1, 7).Select(i => $"move {waste} {i}"))
                .Concat(columns.Select(c => c.FirstOrDefault(x => x != "##")).Where((c, i) => c != null && (c != columns[i][0] || c[0] != 'K'))
                    .SelectMany(c => Enumerable.Range(1, 7).Select(i => $"move {c} {i}")));
            // A waste of "-" means the waste is empty, so moves containing " - " are dropped.
            // Moved plays each candidate while it probes, so the first one that counts is already
            // made, and only draw or AutoComplete still has to be typed.
            string move = board.Any(l => l.Contains("AutoComplete")) ? "click AutoComplete" : moves.FirstOrDefault(m => !m.Contains(" - ") && Moved(m)) ?? "draw";
            if (!move.StartsWith("move"))
            {
                Type(move);
            }
            typed.Add(move);
        }
        return typed;
    }

    private static bool Moved(string move)
    {
        int moves = Gm.Moves;
        Type(move);
        return Gm.Moves != moves;
    }
}
