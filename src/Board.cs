/*
 * Keeps an 8x8 puzzle grid: placed tiles in m_BoardCurrent, a per-cell step number in
 * m_BoardTempInt, and background tiles in m_BoardBG. Tiles enter through AddTileToBoard.
 * CheckAndShowFixArowOrCol previews the lines a drop would complete. The DestroyAllRowAndColFix
 * coroutine then clears full rows and columns, awards score and asks BottomPiece whether play can
 * continue. GetPos and GetXYInBoard convert between cell indices and world positions using
 * m_TileSize, which Start must set before either is used.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Board : MonoBehaviour
{
    /// <summary>
    /// Width and height of the board in cells; every array and loop here is sized from it.
    /// </summary>
    public static int m_MAX_TILE = 8;

    public Tile m_TemPlatedBG;
    /// <summary>
    /// World size of one cell: the template's rect width divided by 100.
    /// </summary>
    public static float m_TileSize;
    /// <summary>
    /// Background tiles, indexed [row, col] as TestCreateBoardMap fills it.
    /// </summary>
    public Tile[,] m_BoardBG = new Tile[m_MAX_TILE, m_MAX_TILE];
    /// <summary>
    /// Placed tiles indexed [x, y] (column, row); null means the cell is free.
    /// </summary>
    public Tile[,] m_BoardCurrent = new Tile[m_MAX_TILE, m_MAX_TILE];
    /// <summary>
    /// Per-cell marker indexed [x, y]: the step count when a tile was placed, -1 for a previewed
    /// cell, 0 for empty. Row and column checks read only this array, so any nonzero value counts
    /// as filled.
    /// </summary>
    public int[,] m_BoardTempInt = new int[m_MAX_TILE, m_MAX_TILE];
    public static Board instance;
    /// <summary>
    /// Completed lines: (-1, y) means row y and (x, -1) means column x.
    /// </summary>
    public List<Vector2Int> m_ListRowAndColFix;

    void Start()
    {
        // Only the first Board to start registers itself; a later one returns before setting
        // m_TileSize or creating the list.
        if (instance != null)
            return;
        m_TileSize = m_TemPlatedBG.gameObject.GetComponent<RectTransform>().rect.width / 100f;
        instance = this;
        m_ListRowAndColFix = new List<Vector2Int>();
    }

    /// <summary>
    /// Repeats Start's registration after a scene load, with the same first-instance guard.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Debug.Log("aaaaaaaa");
        if (instance != null)
            return;
        m_TileSize = m_TemPlatedBG.gameObject.GetComponent<RectTransform>().rect.width / 100f;
        instance = this;
        m_ListRowAndColFix = new List<Vector2Int>();
    }

    void Awake()
    {
    }

    /// <summary>
    /// Resets the UI, plays a sound, rebuilds the background grid and empties the pending line
    /// list.
    /// </summary>
    public void Reset_InitBoard()
    {
        UI.instance.Init();
        SoundEngine.instance.PlayOneShot(SoundEngine.instance._AUdioSourceSFX2, SoundEngine.instance._soundStar1);

        TestCreateBoardMap();
        m_ListRowAndColFix.Clear();
    }

    void Update()
    {
    }

    /// <summary>
    /// Columns are centred on 0 (x = 0 at -3.5 tiles, x = 7 at +3.5), and rows step down from y =
    /// 3.80.
    /// </summary>
    public static Vector3 GetPos(int x, int y)
    {
        return new Vector3(-(m_TileSize * 3.5f)
                  + x * m_TileSize
                  , 3.80f - y * (m_TileSize)
                  , 0);
    }

    /// <summary>
    /// Inverse of GetPos, rounding to the nearest cell by adding half a tile before truncating; x =
    /// -1.5 tiles gives (-1.5 + 0.5 + 3.5) = 2.5, so column 2.
    /// </summary>
    public static Vector2 GetXYInBoard(Vector2 pos)
    {
        Vector2 point = new Vector2();

        float t = (pos.x + m_TileSize / 2f + m_TileSize * 3.5f) / m_TileSize;
        // Negative values become -1 explicitly, because an int cast would turn a value such as
        // -0.5 into 0.
        if (t < 0)
        {
            point.x = -1;
        }
        else
        {
            point.x = (int)t;
        }

        t = (3.80f - pos.y + m_TileSize / 2f) / m_TileSize;
        if (t < 0)
        {
            point.y = -1;
        }
        else
        {
            point.y = (int)t;
        }

        return point;
    }

    public void AddTileToBoard(Tile tile)
    {
        m_BoardCurrent[tile.m_X, tile.m_Y] = tile;
        // The stored step lets a later line clear find the most recently placed cell.
        m_BoardTempInt[tile.m_X, tile.m_Y] = Gameplay.m_CountStep;
    }

    /// <summary>
    /// Tries the piece at each of the 64 anchors and stops at the first one that fits.
    /// </summary>
    public bool checkAPieceCanMove(Piece piece)
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            for (int j = 0; j < m_MAX_TILE; j++)
            {
                if (checkAPiceInOnePoint(piece, i, j) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Each offset in m_ListPoint adds x to col and y to row. Any cell that is off the board or
    /// already occupied rejects the anchor, and a piece with no points fits anywhere.
    /// </summary>
    public bool checkAPiceInOnePoint(Piece piece, int row, int col)
    {
        foreach (var item in piece.m_ListPoint)
        {
            if (row + item.y < 0 || row + item.y >= m_MAX_TILE)
            {
                return false;
            }
            if (col + item.x < 0 || col + item.x >= m_MAX_TILE)
            {
                return false;
            }
            if (m_BoardCurrent[col + item.x, row + item.y] != null)
            {
                return false;
            }
        }
        return true;
    }

    public void ResetTempInBoardInt(Tile tile)
    {
        // Turns a preview mark back into empty and leaves real step counts alone.
        if (m_BoardTempInt[tile.m_X, tile.m_Y] == -1)
            m_BoardTempInt[tile.m_X, tile.m_Y] = 0;
    }

    public void ResetAllTempinBoardInt()
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            for (int j = 0; j < m_MAX_TILE; j++)
            {
                m_BoardTempInt[i, j] = 0;
            }
        }
    }

    /// <summary>
    /// Ends the game when BottomPiece.CheckCanMove returns false.
    /// </summary>
    public void CheckLose()
    {
        if (BottomPiece.instance.CheckCanMove() == false)
        {
            Debug.Log("Lose");
            Gameplay.instance.setLose();
        }
        else
        {
        }
    }

    /// <summary>
    /// The tiles' cells are marked -1 so they count as filled. Every full row and column is then
    /// recorded and repainted with the first tile's sprite. The list is appended to, not cleared;
    /// Resetm_ListRowAndColFix undoes the repaint.
    /// </summary>
    public void CheckAndShowFixArowOrCol(List<Tile> m_ListTile)
    {
        foreach (var item in m_ListTile)
        {
            Vector2 point = GetXYInBoard(item.transform.position);
            m_BoardTempInt[(int)point.x, (int)point.y] = -1;
        }

        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (CheckARow(i) == true)
            {
                m_ListRowAndColFix.Add(new Vector2Int(-1, i));
                SetEffectSameSpriteWhenFiexRow(i, m_ListTile[0].m_Image.sprite);
            }

            if (CheckACol(i) == true)
            {
                m_ListRowAndColFix.Add(new Vector2Int(i, -1));
                SetEffectSameSpriteWhenFiexCol(i, m_ListTile[0].m_Image.sprite);
            }
        }
    }

    /// <summary>
    /// The list is rebuilt before any cell is cleared. A cell where a full row meets a full column
    /// is therefore counted in both lines, and the second pass skips it as null.
    /// </summary>
    public IEnumerator DestroyAllRowAndColFix()
    {
        m_ListRowAndColFix.Clear();
        yield return new WaitForSeconds(0.15f);

        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (CheckARow(i) == true)
            {
                m_ListRowAndColFix.Add(new Vector2Int(-1, i));
            }

            if (CheckACol(i) == true)
            {
                m_ListRowAndColFix.Add(new Vector2Int(i, -1));
            }
        }

        Vector2Int vPoint = new Vector2Int();
        foreach (var item in m_ListRowAndColFix)
        {
            if (item.y >= 0)
            {
                // The newest cell in the line is the ripple origin; each tile's destroy effect is
                // delayed 0.1 s per cell of distance from it.
                var p = GetRightPointMaxInRowCol(item);
                vPoint = p;
                for (int j = 0; j < m_MAX_TILE; j++)
                {
                    if (m_BoardCurrent[j, item.y] != null)
                    {
                        StartCoroutine(m_BoardCurrent[j, item.y].DestroytileEffect(0.1f * Mathf.Abs(j - p.x)));
                        m_BoardTempInt[j, item.y] = 0;
                        m_BoardCurrent[j, item.y] = null;
                    }
                }
            }
            else
            {
                var p = GetRightPointMaxInRowCol(item);
                vPoint = p;
                Debug.Log(p.x + "," + p.y);
                for (int j = 0; j < m_MAX_TILE; j++)
                {
                    if (m_BoardCurrent[item.x, j] != null)
                    {
                        StartCoroutine(m_BoardCurrent[item.x, j].DestroytileEffect(0.1f * Mathf.Abs(j - p.y)));
                        m_BoardTempInt[item.x, j] = 0;
                        m_BoardCurrent[item.x, j] = null;
                    }
                }
            }
        }
        // Score is 10 per line plus (int)((n - 1) * 1.5) * 10: one line gives 10, two give 20 + 10
        // = 30, three give 30 + 30 = 60. The score animation lasts 0.5 s per line, and the popups
        // appear at the last line's origin.
        if (m_ListRowAndColFix.Count > 0)
        {
            Score.m_Score.Set(Score.m_Score.Get() + 10 * m_ListRowAndColFix.Count + (int)((m_ListRowAndColFix.Count - 1) * 1.5f) * 10);
            UI.instance.setScoreJump(UI.instance.m_TextScoreInGame, Score.m_Score.Get(), 0.05f * (m_ListRowAndColFix.Count * 10));
            TextEffect.instance.PlayTextScoreEffect(vPoint, 10 * m_ListRowAndColFix.Count + (int)((m_ListRowAndColFix.Count - 1) * 1.5f) * 10);
            TextEffect.instance.PlayTextSpecialEffect(vPoint, m_ListRowAndColFix.Count);
            SoundEngine.instance.PlayOneShot(SoundEngine.instance._AUdioSourceSFX2, SoundEngine.instance._soundFix);
        }
        else
        {
            SoundEngine.instance.PlayOneShot(SoundEngine.instance._AUdioSourceSFX2, SoundEngine.instance._soundPutIBoard);
        }

        m_ListRowAndColFix.Clear();

        // Runs after every drop, whether or not any lines cleared.
        CheckLose();
    }

    /// <summary>
    /// Finds the cell with the highest m_BoardTempInt value, which is the latest step, in row v2.y
    /// when y &gt;= 0 and otherwise in column v2.x. Ties keep the lowest index, and if no value
    /// exceeds -1 it returns (0, 0).
    /// </summary>
    Vector2Int GetRightPointMaxInRowCol(Vector2Int v2)
    {
        int max = -1;
        Vector2Int vPointMax = new Vector2Int();

        if (v2.y >= 0)
        {
            for (int i = 0; i < m_MAX_TILE; i++)
            {
                if (m_BoardTempInt[i, v2.y] > max)
                {
                    max = m_BoardTempInt[i, v2.y];
                    vPointMax.x = i;
                    vPointMax.y = v2.y;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_MAX_TILE; i++)
            {
                if (m_BoardTempInt[v2.x, i] > max)
                {
                    max = m_BoardTempInt[v2.x, i];
                    vPointMax.x = v2.x;
                    vPointMax.y = i;
                }
            }
        }
        return vPointMax;
    }

    /// <summary>
    /// Restores each tile's m_Original sprite in every recorded line, undoing the preview tint,
    /// then empties the list.
    /// </summary>
    public void Resetm_ListRowAndColFix()
    {
        foreach (var item in m_ListRowAndColFix)
        {
            if (item.y >= 0)
            {
                for (int i = 0; i < m_MAX_TILE; i++)
                {
                    if (m_BoardCurrent[i, item.y] != null)
                    {
                        m_BoardCurrent[i, item.y].m_Image.sprite = m_BoardCurrent[i, item.y].m_Original;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_MAX_TILE; i++)
                {
                    if (m_BoardCurrent[item.x, i] != null)
                    {
                        m_BoardCurrent[item.x, i].m_Image.sprite = m_BoardCurrent[item.x, i].m_Original;
                    }
                }
            }
        }
        m_ListRowAndColFix.Clear();
    }

    public void SetEffectSameSpriteWhenFiexRow(int y, Sprite sprite)
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (m_BoardCurrent[i, y] != null)
            {
                m_BoardCurrent[i, y].m_Image.sprite = sprite;
            }
        }
    }

    public void SetEffectSameSpriteWhenFiexCol(int x, Sprite sprite)
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (m_BoardCurrent[x, i] != null)
            {
                m_BoardCurrent[x, i].m_Image.sprite = sprite;
            }
        }
    }

    /// <summary>
    /// A row is full when none of its cells holds 0.
    /// </summary>
    public bool CheckARow(int y)
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (m_BoardTempInt[i, y] == 0)
                return false;
        }
        return true;
    }

    public bool CheckACol(int x)
    {
        for (int i = 0; i < m_MAX_TILE; i++)
        {
            if (m_BoardTempInt[x, i] == 0)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Each of the 64 background tiles tweens into place over (col + row) * 0.1 s, so the grid
    /// sweeps in diagonally. Cell (7, 7) arrives last, at 1.4 s, and its completion starts play.
    /// </summary>
    public void TestCreateBoardMap()
    {
        for (int row = 0; row < m_MAX_TILE; row++)
        {
            for (int col = 0; col < m_MAX_TILE; col++)
            {
                GameObject newTileTemp = GameObject.Instantiate(m_TemPlatedBG.gameObject);
                newTileTemp.SetActive(true);
                Tile t = newTileTemp.GetComponent<Tile>();
                t.transform.SetParent(this.transform);
                t.m_Text.text = string.Empty;
                t.setPos(0, 0, 0);
                newTileTemp.transform.localScale = Vector3.one;
                m_BoardBG[row, col] = t;
                if (col == m_MAX_TILE - 1 && row == m_MAX_TILE - 1)
                {
                    newTileTemp.transform.DOMove(GetPos(col, row), (col + row) * 0.1f, false).OnComplete(InitBoardBGOkCallBack);
                }
                else
                {
                    newTileTemp.transform.DOMove(GetPos(col, row), (col + row) * 0.1f, false);
                }
                // Cells with an even row + col are drawn at half alpha, giving a checkerboard.
                if ((row + col) % 2 == 0)
                {
                    t.m_Image.color = new Color(1, 1, 1, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Runs once the background finishes animating: starts BottomPiece.Call with a 0.1 delay and
    /// the ready-go text.
    /// </summary>
    void InitBoardBGOkCallBack()
    {
        StartCoroutine(BottomPiece.instance.Call(0.1f));
        StartCoroutine(TextEffect.instance.PlayTextReadyGoEffect());
    }
}
