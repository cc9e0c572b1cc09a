/*
 * Keeps the newest instance as SharedInstance, destroying the previous one's GameObject, and loads
 * the "Japanese" text asset into Localization on wake.
 */
using UnityEngine;

public class LocalizeManager : MonoBehaviour
{
    public static LocalizeManager SharedInstance;
    private TextAssets m_assets;

    private void Awake()
    {
        if (SharedInstance != null)
        {
            GameObject.Destroy(SharedInstance.gameObject);
        }
        SharedInstance = this;
        m_assets = GetComponent<TextAssets>();
        if (m_assets != null)
        {
            Localization.Load(m_assets.GetAsset("Japanese"));
        }
    }
}
