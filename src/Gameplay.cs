/*
 * Holds the lose flag that setLose raises and a static step counter that outlives rounds.
 */
using UnityEngine;

public class Gameplay : MonoBehaviour
{
    public static Gameplay instance;
    public static int m_CountStep;
    public bool m_IsLose;

    void Awake()
    {
        instance = this;
    }

    public void setLose()
    {
        m_IsLose = true;
    }
}
