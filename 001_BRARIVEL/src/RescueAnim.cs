/*
 * Shows one rescue notice. Play restarts it by switching the object inactive and then active.
 * SetSpotNumber fills the label group chosen by how many numbers there are, and MovePos queues a
 * shift that Update applies on the next frame.
 */
using UnityEngine;

public class RescueAnim : MonoBehaviour
{
    public UILabel  m_labSpotNum;
    public UITweener m_tweener;
    public float m_fMoveOffset;    // 移動幅

    public int SpotID { get; set; }

    private void Update()
    {
        if( m_isMovePos ){
            base.gameObject.transform.localPosition = m_distPos;
            m_isMovePos = false;
        }
    }
    
    public void Play(string number)
    {
        base.gameObject.SetActive(false);
        base.gameObject.SetActive(true);
    }
    public bool IsPlaying()
    {
        return m_tweener.isActiveAndEnabled;
    }

    /// <summary>
    /// The offset adds up from the zero vector, not from the current position: with an offset of
    /// 40, two calls give y 80.
    /// </summary>
    public void MovePos()
    {
        m_isMovePos   = true;
        m_distPos.y  += m_fMoveOffset;
    }
    
    public void SetSpotNumber(string[] spotNumArr)
    {
        foreach (GameObject o in m_objSpotLabs)
        {
            o.SetActive(false);
        }

        // The group index is the count minus one, so three numbers use m_objSpotLabs[2]. The
        // labels take the numbers in child order.
        int index = spotNumArr.Length - 1;
        GameObject parent = m_objSpotLabs[index];
        parent.SetActive(true);
        int i = 0;
        foreach (UILabel label in parent.GetComponentsInChildren<UILabel>())
        {
            label.text = spotNumArr[i];
            i++;
        }
    }
    
    private bool m_isMovePos = false;
    public GameObject[] m_objSpotLabs;

    private Vector3 m_distPos = new Vector3();
}
