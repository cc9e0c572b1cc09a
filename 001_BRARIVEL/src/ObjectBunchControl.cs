/*
 * Turns every non-null object in m_ObjArray on or off together and skips null slots.
 */
using UnityEngine;

public class ObjectBunchControl : MonoBehaviour
{
    public GameObject[] m_ObjArray;
    public void SetActive(bool active)
    {
        foreach (var go in m_ObjArray)
        {
            if (go == null) continue;
            go.SetActive(active);
        }
    }
}
