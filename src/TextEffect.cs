/*
 * Shows short-lived texts: a score gain, a combo count for two or more lines, and the Ready/Go
 * countdown. The score and combo texts move to the board cell's world position from Board.GetPos,
 * and ShowAt clears them after one second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextEffect : MonoBehaviour
{
    public static TextEffect instance;
    public Text m_TextReadyGo;
    public Text m_TextScore;
    public Text m_TextSpecial;

    void Awake()
    {
        instance = this;
    }

    public void PlayTextScoreEffect(Vector2Int point, int score)
    {
        StartCoroutine(ShowAt(m_TextScore, point, "+" + score));
    }

    public void PlayTextSpecialEffect(Vector2Int point, int lines)
    {
        // A single line shows no combo text; three lines show "Combo x3".
        if (lines >= 2)
            StartCoroutine(ShowAt(m_TextSpecial, point, "Combo x" + lines));
    }

    IEnumerator ShowAt(Text text, Vector2Int point, string value)
    {
        text.transform.position = Board.GetPos(point.x, point.y);
        text.text = value;
        yield return new WaitForSeconds(1f);
        text.text = string.Empty;
    }

    public IEnumerator PlayTextReadyGoEffect()
    {
        m_TextReadyGo.text = "Ready";
        yield return new WaitForSeconds(1f);
        m_TextReadyGo.text = "Go";
        yield return new WaitForSeconds(0.5f);
        m_TextReadyGo.text = string.Empty;
    }
}
