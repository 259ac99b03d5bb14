/*
 * Tests the board on the same scene the start builds. Each test instance builds it in a field
 * initializer and runs 0.1 s of frames, so every test begins with fresh behaviours and static
 * instances. Drop plays the placing caller's part: it bumps Gameplay.m_CountStep, clones the
 * template tile and hands each clone to Board.AddTileToBoard. Time moves only through Engine.Run,
 * so timed effects are checked by counting 0.02 s frames. Score, Gameplay.m_CountStep, Time.time
 * and the screen size are static and carry over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Field initializers run before the constructor body, so the scene exists before the first
    /// frames run.
    /// </summary>
    readonly RectTransform m_Canvas = Scene.Build();

    public BoardTests()
    {
        Engine.Run(0.1f);
    }

    static void StartRound()
    {
        Board.instance.Reset_InitBoard();
        Engine.Run(1.6f);
    }

    // The placing caller's part: one step a piece, then its tiles.
    static Tile[] Drop(params (int x, int y)[] cells)
    {
        // Bumped once per call, so all tiles of one drop share one step value, which
        // m_BoardTempInt records.
        Gameplay.m_CountStep++;
        return cells.Select(cell =>
        {
            var tile = GameObject.Instantiate(Board.instance.m_TemPlatedBG.gameObject).GetComponent<Tile>();
            tile.m_X = cell.x;
            tile.m_Y = cell.y;
            Board.instance.AddTileToBoard(tile);
            return tile;
        }).ToArray();
    }

    static (int, int)[] Row(int y) => Enumerable.Range(0, 8).Select(x => (x, y)).ToArray();

    [Fact]
    public void StartingARoundLaysTheBoardAndDealsThreePieces()
    {
        Score.m_Score.Set(50);
        StartRound();
        Assert.Equal(1f, Board.m_TileSize);
        for (int row = 0; row < 8; row++)
            for (int col = 0; col < 8; col++)
            {
                Assert.Equal(Board.GetPos(col, row), Board.instance.m_BoardBG[row, col].transform.position);
                // Checkerboard: a cell whose row + col is even is at half alpha; for example,
                // (0,0) is 0.5 and (0,1) is 1.
                Assert.Equal((row + col) % 2 == 0 ? 0.5f : 1f, Board.instance.m_BoardBG[row, col].m_Image.color.a);
            }
        Assert.Equal(3, BottomPiece.instance.m_ListPiece.Count);
        Assert.Equal(0, Score.m_Score.Get());
        Assert.Equal("0", UI.instance.m_TextScoreInGame.text);
        Assert.Equal(new[] { SoundEngine.instance._soundStar1 }, SoundEngine.instance._AUdioSourceSFX2.played);
        // Ready is shown at first, Go 1 s later, and the text is empty after 0.5 s more.
        Assert.Equal("Ready", TextEffect.instance.m_TextReadyGo.text);
        Engine.Run(1f);
        Assert.Equal("Go", TextEffect.instance.m_TextReadyGo.text);
        Engine.Run(0.5f);
        Assert.Equal("", TextEffect.instance.m_TextReadyGo.text);
    }

    [Fact]
    public void BoardAndWorldCoordinatesMapBothWays()
    {
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                Assert.Equal(new Vector2(x, y), Board.GetXYInBoard(Board.GetPos(x, y)));
        // Points left of or below the board map back to -1.
        Assert.Equal(-1, Board.GetXYInBoard(Board.GetPos(-1, 0)).x);
        Assert.Equal(-1, Board.GetXYInBoard(Board.GetPos(0, -1)).y);
    }

    [Fact]
    public void APieceFitsOnlyOnFreeCellsInsideTheBoard()
    {
        var piece = new GameObject("Piece").AddComponent<Piece>();
        piece.m_ListPoint = new List<Vector2Int> { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, 1) };
        // These calls expect the first argument to run along y and the second along x. At (5, 6)
        // the piece covers (6,5), (7,5) and (6,6), so the tile later dropped at (7, 5) blocks it.
        // At (5, 7) and (7, 6) one cell lands at x 8 or y 8, outside the board.
        Assert.True(Board.instance.checkAPiceInOnePoint(piece, 5, 6));
        Assert.False(Board.instance.checkAPiceInOnePoint(piece, 5, 7));
        Assert.False(Board.instance.checkAPiceInOnePoint(piece, 7, 6));
        Drop((7, 5));
        Assert.False(Board.instance.checkAPiceInOnePoint(piece, 5, 6));
        Assert.True(Board.instance.checkAPieceCanMove(piece));
    }

    [Fact]
    public void APlacedTileIsStoredAndMarkedWithItsStep()
    {
        var tile = Drop((2, 5))[0];
        Assert.Same(tile, Board.instance.m_BoardCurrent[2, 5]);
        Assert.Equal(Gameplay.m_CountStep, Board.instance.m_BoardTempInt[2, 5]);
        Assert.NotEqual(0, Board.instance.m_BoardTempInt[2, 5]);
    }

    [Fact]
    public void ThePreviewTintsTheLinesADropCompletesAndTheResetRestoresThem()
    {
        // Covers x 0 to 6 on row 2, so a tile dragged to (7, 2) would complete the row.
        var placed = Drop(Row(2).Take(7).ToArray());
        var dragged = GameObject.Instantiate(Board.instance.m_TemPlatedBG.gameObject).GetComponent<Tile>();
        dragged.m_X = 7;
        dragged.m_Y = 2;
        dragged.setPos(Board.GetPos(7, 2).x, Board.GetPos(7, 2).y, 0);
        dragged.m_Image.sprite = new Sprite();
        Board.instance.CheckAndShowFixArowOrCol(new List<Tile> { dragged });
        // (-1, 2) names row 2, with -1 standing in for the column.
        Assert.Equal(new[] { new Vector2Int(-1, 2) }, Board.instance.m_ListRowAndColFix);
        Assert.All(placed, tile => Assert.Same(dragged.m_Image.sprite, tile.m_Image.sprite));
        Board.instance.Resetm_ListRowAndColFix();
        // Resetting the dragged tile's cell zeroes its step mark, while the placed tile at (6, 2)
        // keeps the step of its drop.
        Board.instance.ResetTempInBoardInt(dragged);
        Board.instance.ResetTempInBoardInt(placed[6]);
        Assert.All(placed, tile => Assert.Same(tile.m_Original, tile.m_Image.sprite));
        Assert.Empty(Board.instance.m_ListRowAndColFix);
        Assert.Equal(0, Board.instance.m_BoardTempInt[7, 2]);
        Assert.Equal(Gameplay.m_CountStep, Board.instance.m_BoardTempInt[6, 2]);
    }

    [Fact]
    public void FullLinesClearRipplingOutAndScore()
    {
        StartRound();
        // Two drops, so (7, 3) is the last tile placed.
        var row = Drop(Row(3).Take(7).ToArray()).Concat(Drop((7, 3))).ToArray();
        Board.instance.StartCoroutine(Board.instance.DestroyAllRowAndColFix());
        Engine.Run(0.1f);
        Assert.Equal(0, Score.m_Score.Get());
        Engine.Run(0.1f);
        Assert.All(Enumerable.Range(0, 8), x => Assert.Null(Board.instance.m_BoardCurrent[x, 3]));
        // After 0.2 s the last-dropped tile at (7, 3) is gone but (0, 3), farthest from it, is
        // not: the clear ripples outward and (0, 3) goes within 1 s more.
        Assert.True(row[7] == null);
        Assert.False(row[0] == null);
        Assert.Equal(10, Score.m_Score.Get());
        Assert.Equal("+10", TextEffect.instance.m_TextScore.text);
        Assert.Same(SoundEngine.instance._soundFix, SoundEngine.instance._AUdioSourceSFX2.played.Last());
        Engine.Run(1f);
        Assert.True(row[0] == null);
        Assert.Equal("10", UI.instance.m_TextScoreInGame.text);

        Drop(Row(6));
        Drop(Enumerable.Range(0, 8).Where(y => y != 6).Select(y => (2, y)).ToArray());
        Board.instance.StartCoroutine(Board.instance.DestroyAllRowAndColFix());
        Engine.Run(0.2f);
        // Row 6 and column 2 complete together: the second clear adds 30 on top of the first
        // line's 10 and shows "Combo x2".
        Assert.Equal(40, Score.m_Score.Get());
        Assert.Equal("+30", TextEffect.instance.m_TextScore.text);
        Assert.Equal("Combo x2", TextEffect.instance.m_TextSpecial.text);
        Assert.All(Enumerable.Range(0, 8), i => Assert.True(Board.instance.m_BoardCurrent[i, 6] == null && Board.instance.m_BoardCurrent[2, i] == null));

        Drop((0, 0));
        Board.instance.StartCoroutine(Board.instance.DestroyAllRowAndColFix());
        Engine.Run(0.2f);
        // A single tile completes nothing: the score stays and the put-in-board clip plays instead
        // of the fix clip.
        Assert.Equal(40, Score.m_Score.Get());
        Assert.Same(SoundEngine.instance._soundPutIBoard, SoundEngine.instance._AUdioSourceSFX2.played.Last());
    }

    [Fact]
    public void TheRoundIsLostOnlyWhenNoWaitingPieceFits()
    {
        StartRound();
        Board.instance.CheckLose();
        Assert.False(Gameplay.instance.m_IsLose);
        for (int y = 0; y < 8; y++)
            Drop(Row(y));
        // All 64 cells are full and nothing cleared them, so no waiting piece fits.
        Board.instance.CheckLose();
        Assert.True(Gameplay.instance.m_IsLose);
    }

    [Fact]
    public void CanvasesFitTheScreenAfterEverySizeChange()
    {
        var panel = new GameObject("Panel").AddComponent<RectTransform>();
        panel.gameObject.AddComponent<CanvasRefiner>();
        Screen.SetResolution(1000, 2000, true);
        Engine.Run(0.04f);
        // The full-screen canvas takes the virtual size, 1920 * 1000 / 2000 = 960 by 1920, while
        // the plain panel takes the screen's pixels.
        Assert.Equal(new Vector2(960, 1920), m_Canvas.sizeDelta);
        Assert.Equal(new Vector2(1000, 2000), panel.sizeDelta);
        Screen.SetResolution(2000, 1000, true);
        Engine.Run(0.02f);
        Assert.Equal(new Vector2(3840, 1920), m_Canvas.sizeDelta);
        Assert.Equal(new Vector2(4000, 2000), panel.sizeDelta);
    }

    [Fact]
    public void ALevelLoadRefitsTheCanvasAndTheFirstBoardKeepsTheInstance()
    {
        var first = Board.instance;
        new GameObject("Board").AddComponent<Board>().m_TemPlatedBG = first.m_TemPlatedBG;
        Engine.Run(0.02f);
        Screen.SetResolution(1500, 1000, true);
        SceneManager.LoadScene(1);
        Assert.Same(first, Board.instance);
        // 1920 * 1500 / 1000 = 2880: the level load alone refits the canvas.
        Assert.Equal(new Vector2(2880, 1920), m_Canvas.sizeDelta);
        Board.instance = null;
        // With the instance cleared, both Boards get the message in the order they were added, and
        // the test expects the first to take the instance back.
        SceneManager.LoadScene(1);
        Assert.Same(first, Board.instance);
    }
}
