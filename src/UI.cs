/*
 * Shows the in-game score. Init zeroes the score and its text, and setScoreJump counts a text from
 * its current number up to a new score over the given time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public static UI instance;
    public Text m_TextScoreInGame;

    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        Score.m_Score.Set(0);
        m_TextScoreInGame.text = "0";
    }

    public void setScoreJump(Text text, int score, float time)
    {
        StartCoroutine(ScoreJump(text, score, time));
    }

    IEnumerator ScoreJump(Text text, int score, float time)
    {
        // The text must hold an integer, as Init leaves it; otherwise int.Parse throws.
        int from = int.Parse(text.text);
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            text.text = ((int)(from + (score - from) * t / time)).ToString();
            yield return null;
        }
        text.text = score.ToString();
    }
}
