/// <summary>
/// One shared score value, read and written through Get and Set.
/// </summary>
public class Score
{
    public static Score m_Score = new Score();
    int m_Value;

    public int Get()
    {
        return m_Value;
    }

    public void Set(int value)
    {
        m_Value = value;
    }
}
