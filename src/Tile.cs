/*
 * Holds a board cell's view: its board coordinates m_X and m_Y, image, original sprite and text.
 * DestroytileEffect removes the tile's object after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour
{
    public int m_X;
    public int m_Y;
    public Image m_Image;
    public Sprite m_Original;
    public Text m_Text;

    public void setPos(float x, float y, float z)
    {
        transform.position = new Vector3(x, y, z);
    }

    public IEnumerator DestroytileEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
