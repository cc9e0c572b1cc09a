/*
 * Holds an inspector-assigned array of textures, TipsList.
 */
using UnityEngine;

public class DownloadTipsAssets : MonoBehaviour
{
    public Texture[] TipsList;
}
