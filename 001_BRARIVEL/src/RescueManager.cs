/*
 * Keeps one rescue notice on screen that lists up to the four most recent rescue spots. Spot ids
 * and display numbers sit in two parallel linked lists that are added to and trimmed together.
 * Each new spot rebuilds the notice from the lists. When the notice stops playing, Update destroys
 * it and clears both lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 救援リスト管理（一枚のみ）
/// </summary>
public class RescueManager : MonoBehaviour
{
    public GameObject m_prefabRescueAnim;
    private readonly int cMaxSpotNum = 4;

    void Update()
    {
        if (m_rescueAnim != null)
        {
            if(!m_rescueAnim.IsPlaying())
            {
                Destroy(m_rescueAnim.gameObject);
                m_rescueAnim = null;
                m_spotIdList.Clear();
                m_numberList.Clear();
            }
        }
        
       
    }

    /// <summary>
    /// A spot id already in the list is ignored. Otherwise the current notice is destroyed, the
    /// pair is appended, and beyond four entries the oldest is dropped, so a fifth distinct rescue
    /// removes the first. The new notice shows every kept number, oldest first.
    /// </summary>
    public void AddRescue(string number, int spotID)
    {
        // 重複チェック
        for (LinkedListNode<int> nodeSpotID = m_spotIdList.First; nodeSpotID != null; nodeSpotID = nodeSpotID.Next)
        {
            if (nodeSpotID.Value == spotID)
                return;
        }

        if (m_rescueAnim != null)
        {
            Destroy(m_rescueAnim.gameObject);
			m_rescueAnim = null;
        }

        m_spotIdList.AddLast(spotID);
        m_numberList.AddLast(number);
        if (m_spotIdList.Count > cMaxSpotNum)
        {
            m_spotIdList.RemoveFirst();
            m_numberList.RemoveFirst();
        }

        GameObject resucAnim = Instantiate(m_prefabRescueAnim);
        resucAnim.transform.parent        = gameObject.transform;
        resucAnim.transform.localPosition = Vector3.zero;
        resucAnim.transform.localScale    = Vector3.one;
        
        //  スポットナンバー用テキスト作成
        string[] arrNum = new string[m_numberList.Count];
        LinkedListNode<string> node = m_numberList.First;
        int cnt = 0;
        while (node != null)
        {
            arrNum[cnt] = node.Value;
            node = node.Next;
            cnt++;
        }

        RescueAnim rescue = resucAnim.GetComponent<RescueAnim>();
        rescue.SpotID = spotID;
        rescue.SetSpotNumber(arrNum);
        rescue.Play(number);

        m_rescueAnim = rescue;
    }

    private LinkedList<int>    m_spotIdList    = new LinkedList<int>();
    private LinkedList<string> m_numberList    = new LinkedList<string>();
    private RescueAnim         m_rescueAnim    = null;
}
