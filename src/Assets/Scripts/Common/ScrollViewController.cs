/*
 * Eases a scroll view toward a target position after it opens, and all instances share one static
 * isOpen flag. Start jumps to the top. myUpdate sets the target type and runs one step at once,
 * then Update keeps easing until the position is close enough.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollViewController : MonoBehaviour
{
    public ScrollRect m_Scroll;
    public Scrollbar m_Scrollbar;

    public static bool isOpen = false;

    public int mshopType;

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        isOpen = true;
        m_Scroll.verticalNormalizedPosition = 1f;
    }
    public void myUpdate(int shoptype)
    {
        Debug.Log("myUpdate(EnterType)" + shoptype);
        mshopType = shoptype;
        isOpen = true;
        Update();
    }

    /// <summary>
    /// Type 1 eases to the middle (0.5) and type 2 to the bottom (0). Each frame closes 8 *
    /// deltaTime of the gap, about 13% at 60 fps. Any other type leaves isOpen set but moves
    /// nothing.
    /// </summary>
    void Update()
    {
        if (isOpen)
        {
            if (mshopType == 1)
            {
                if (m_Scroll.verticalNormalizedPosition < 0.51f && m_Scroll.verticalNormalizedPosition > 0.49f)
                {
                    isOpen = false;
                    return;
                }
                else
                {
                    float v = m_Scroll.verticalNormalizedPosition;
                    m_Scroll.verticalNormalizedPosition = Mathf.Lerp(v, 0.5f, 8 * Time.deltaTime);
                }
            }
            else if (mshopType == 2)
            {
                if (m_Scroll.verticalNormalizedPosition < 0.01f)
                {
                    isOpen = false;
                    return;
                }
                float v = m_Scroll.verticalNormalizedPosition;
                m_Scroll.verticalNormalizedPosition = Mathf.Lerp(v, 0, 8 * Time.deltaTime);
            }
        }

    }

}
