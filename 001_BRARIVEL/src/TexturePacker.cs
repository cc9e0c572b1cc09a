/*
 * Holds an inspector-assigned array of textures and looks one up by exact name, skipping null
 * entries and returning null when no texture matches.
 */
using UnityEngine;

public class TexturePacker : MonoBehaviour
{
  public string TexturePath;
  public string TextureName;

  [Button("SetTutorialTexture", "テクスチャセット")]
  public int SetTutorialTextureButton;

  public UnityEngine.Texture[] TextureList;

  // 指定されたテクスチャを引く
  public   Texture GetTexture(string name)
  {
    foreach (Texture texture in TextureList)
    {
      if (texture == null || texture.name != name) continue;

      return texture;
    }

    return null;
  }

  private void SetTutorialTexture()
  {
  }
}
