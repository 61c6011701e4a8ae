/*
 * Appends a per-turn play log to a file under Application.persistentDataPath. Player and Grid are
 * injected; postConstruct opens the file in append mode and builds the layout assembler, and
 * deconstruct closes the file. Each turn entry is a blank line followed by a timestamped JSON line
 * with the swap text, a comment, the level, the turn count and the moves. Every write is flushed
 * at once, and writes are skipped while no stream is open.
 */
using System;
using UnityEngine;
using System.IO;
using System.Linq;

public sealed class LevelLogService
{
    private struct LayoutMessage
    {
        public String layout;
    }

    private struct PlayerTurnMessage
    {
        public int turn;
        public int moves;
        public string swap;
        public string comment;
        public int level;
    }

    /// <summary>
    /// Marker text placed inside strings before serialization; toJson swaps it for a real line
    /// break after JsonUtility has escaped everything else.
    /// </summary>
    private const String NEW_LINE = "NEW_LINE";

    private StreamWriter OutputStream;

    [Inject]
    public Player player { get; set; }

    [Inject]
    public Grid grid { get; set; }

    private GridLayoutAssembler gridLayoutAssembler;

    public LevelLogService()
    {
    }

    [PostConstruct]
    public void postConstruct()
    {
      
        this.gridLayoutAssembler = new GridLayoutAssembler(this.grid);
        // Passing true opens the file in append mode, so lines from earlier sessions are kept.
        this.OutputStream = new StreamWriter(Path.Combine(Application.persistentDataPath, ViewConstant.LOG_FILENAME), true);
    }


    [Deconstruct]
    void deconstruct()
    {
      
        if (this.OutputStream != null)
        {
            this.OutputStream.Close();
            this.OutputStream = null;
        }
    }

    public void logFormat(String format, params object[] args)
    {
        String message = String.Format(format, args);
        this.log(message);
    }

    public void logTimeStamp(String message)
    {
        // H:mm:ss is 24-hour time with no leading zero on the hour, giving for example "[ 9:05:03]
        // {...}".
        this.logFormat("[ {0:H:mm:ss}] {1}", DateTime.Now, message);
    }

    /// <summary>
    /// A null message writes an empty line; the turn loggers use this to separate entries.
    /// </summary>
    public void log(String message = null)
    {
        if (this.OutputStream != null)
        {
            this.OutputStream.WriteLine(message);
            this.OutputStream.Flush();
        }
    }

    public void logElementSwap(IElement element1, IElement element2)
    {
        if (element1 != null && element2 != null)
        {
            this.log();

            var playerTurnMessage = new PlayerTurnMessage
            {
                swap = string.Format("{0} <> {1}", formatSwapElement(element1), formatSwapElement(element2)),
                comment = string.Format("{0} <> {1}", element1.Type, element2.Type)
            };

            this.logPlayerTurn(playerTurnMessage);
        }
    }

    public void logBoosterActivationByTap(IBoostable booster)
    {
        if (booster != null)
        {
            this.log();

            var playerTurnMessage = new PlayerTurnMessage
            {
                swap = string.Format("{0}", booster.BoosterType.ToString()),
                comment = "booster activated by tap"
            };

            this.logPlayerTurn(playerTurnMessage);
        }      
    }

    public void logHandBoosterHit(IBoostable handBooster, IElement element)
    {
        if (handBooster != null && element != null)
        {     
            this.log();

            var playerTurnMessage = new PlayerTurnMessage();
            playerTurnMessage.swap = string.Format("{0} > {1}", handBooster.BoosterType.ToString(), formatSwapElement(element));
            playerTurnMessage.comment = string.Format("{0}", element.Type);

            this.logPlayerTurn(playerTurnMessage);
        }
    }

    String toJson(System.Object obj)
    {
        String json = JsonUtility.ToJson(obj);
        return json.Replace(NEW_LINE, Environment.NewLine);
    }

    /// <summary>
    /// Splits the assembled layout into rows of ColumnCount cells, joined with the NEW_LINE marker
    /// plus an 11-space indent. Example: 2 rows, 2 columns and cells a,b,c,d give " a,b" +
    /// ",NEW_LINE" + 11 spaces + " c,d".
    /// </summary>
    public string formatGridLayout()
    {
        var space = new String(' ', 11);

        var layout = this.gridLayoutAssembler.Assemble();

        var columns = this.grid.ColumnCount;
        var rows = this.grid.RowCount;
        var layoutList = new string[rows];

        for (int i = 0; i < rows; i++)
        {
            var ls = layout.Skip(i * columns).Take(columns).ToArray();
            layoutList[i] = " " + string.Join(",", ls);
        }

        var delimiter = "," + NEW_LINE + space;

        return string.Join(delimiter, layoutList);
    }

    public void logGridLayout()
    {

    }

    private string formatSwapElement(IElement element)
    {
        // Prints 1-based coordinates: RC row 0, column 4 prints "(1,5)".
        return String.Format("({0:d},{1:d})", element.RC.row + 1, element.RC.column + 1);
    }

    private void logPlayerTurn(PlayerTurnMessage message)
    {
        // Level, turn count and moves are read from the player at write time, overwriting any
        // values the caller set.
        message.level = (int) player.LevelNumber;
        message.turn = player.turnAttemptCount;
        message.moves = (int) player.Moves;

        var json = toJson(message);
        this.logTimeStamp(json);
    }
}
