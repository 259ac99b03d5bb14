/*
 * Holds the three pieces waiting below the board and decides whether any of them still fits. Call
 * waits, destroys the old piece objects, then deals three new ones, each copying a shape chosen at
 * random. CheckCanMove asks Board.checkAPieceCanMove about each piece in turn and returns true at
 * the first that fits; with no pieces it returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The three pieces waiting under the board.
/// </summary>
public class BottomPiece : MonoBehaviour
{
    public static BottomPiece instance;
    public List<Piece> m_ListPiece = new List<Piece>();

    /// <summary>
    /// Cell offsets as (x, y) from a piece's origin; Random.Range's upper bound is exclusive, so
    /// every one of the seven shapes can be drawn.
    /// </summary>
    static readonly Vector2Int[][] m_Shapes =
    {
        new[] { new Vector2Int(0, 0) },
        new[] { new Vector2Int(0, 0), new Vector2Int(1, 0) },
        new[] { new Vector2Int(0, 0), new Vector2Int(0, 1), new Vector2Int(0, 2) },
        new[] { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(2, 0), new Vector2Int(3, 0) },
        new[] { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, 1), new Vector2Int(1, 1) },
        new[] { new Vector2Int(0, 0), new Vector2Int(0, 1), new Vector2Int(1, 1) },
        new[] { new Vector2Int(0, 0), new Vector2Int(0, 1), new Vector2Int(0, 2), new Vector2Int(1, 2) },
    };

    void Awake()
    {
        instance = this;
    }

    public IEnumerator Call(float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (var piece in m_ListPiece)
            Destroy(piece.gameObject);
        m_ListPiece.Clear();
        for (int i = 0; i < 3; i++)
        {
            Piece piece = new GameObject("Piece").AddComponent<Piece>();
            piece.transform.SetParent(transform);
            // Copied into a new list, so changing one piece's points leaves the shape table and
            // the other pieces untouched.
            piece.m_ListPoint = new List<Vector2Int>(m_Shapes[Random.Range(0, m_Shapes.Length)]);
            m_ListPiece.Add(piece);
        }
    }

    public bool CheckCanMove()
    {
        foreach (var piece in m_ListPiece)
        {
            if (Board.instance.checkAPieceCanMove(piece))
                return true;
        }
        return false;
    }
}
