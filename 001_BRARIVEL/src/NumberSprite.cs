/*
 * Shows a number as one or two digit sprites, each named by appending the digit to
 * m_spriteBaseName.
 */
using UnityEngine;

/// <summary>
/// 0～99の数値を２桁で表示する
/// </summary>
public class NumberSprite : MonoBehaviour
{
    //==============================================
    // inspecter
    //==============================================
    public UISprite m_one;
    public UISprite m_ten;
    public string m_spriteBaseName;

    //==============================================
    // const
    //==============================================
    private readonly int cTenNumber = 10;

    //==============================================
    // メソッド
    //==============================================
    public void Init(int number)
    {
        // 表示できる数字は 99 以下
        int param = Mathf.Min(number, 99);

        // Example: 42 gives ones 2 and tens 4, 7 gives ones 7 and hides the tens sprite, and 150
        // is clamped to 99. Negative input is not clamped, so -5 yields a ones sprite name ending
        // in -5.
        int uNumber = param % cTenNumber;
        int dNumber = param / cTenNumber;

        m_one.gameObject.SetActive(true);
        m_one.spriteName = m_spriteBaseName + uNumber;

        if (dNumber > 0)
        {
            m_ten.gameObject.SetActive(true);
            m_ten.spriteName = m_spriteBaseName + dNumber;
        }
        else
        {
            m_ten.gameObject.SetActive(false);
        }
    }
}
