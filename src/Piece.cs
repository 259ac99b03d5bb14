/*
 * A piece is only its list of cell offsets, filled by BottomPiece.Call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public List<Vector2Int> m_ListPoint;
}
