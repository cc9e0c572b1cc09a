using UnityEngine;

/// <summary>
/// GameObject関連の便利メソッド
/// </summary>
public static class GameObjectUtil
{
    /// <summary>
    ///  自分の子孫を含めた全てのLayerを変更します。
    /// </summary>
    /// <param name="self">変更の起点となるGameObject</param>
    /// <param name="layer">変更するLayer</param>
    public static void SetLayerRecursively(this GameObject self, int layer)
    {
        // This recurses once per hierarchy level, depth first.
        self.layer = layer;
        foreach ( Transform childTransform in self.transform )
        {
            SetLayerRecursively( childTransform.gameObject, layer );
        }
    }

    /// <summary>
    ///  自分の子孫を含めた全てのLayerを変更します。
    /// </summary>
    /// <param name="self">変更の起点となるGameObject</param>
    /// <param name="layer">変更するLayer</param>
    public static void SetLayerRecursively( this Component self, int layer )
    {
        GameObject go = self.gameObject;
        go.layer = layer;
        foreach ( Transform childTransform in go.transform )
        {
            // childTransform is a Component, so this calls the Component overload.
            SetLayerRecursively( childTransform, layer );
        }
    }


    /// <summary>
    ///  自分の子孫を含めた全てのLayerを変更します。
    /// </summary>
    /// <param name="self">変更の起点となるGameObject</param>
    /// <param name="layerName">変更するLayerの名称</param>
    public static void SetLayerRecursively(this GameObject self, string layerName )
    {
        // An unknown name makes NameToLayer return -1, which is passed on as the layer.
        SetLayerRecursively( self, LayerMask.NameToLayer( layerName ) );
    }

    /// <summary>
    ///  自分の子孫を含めた全てのLayerを変更します。
    /// </summary>
    /// <param name="self">変更の起点となるGameObject</param>
    /// <param name="layerName">変更するLayerの名称</param>
    public static void SetLayerRecursively( this Component self, string layerName )
    {
        SetLayerRecursively( self, LayerMask.NameToLayer( layerName ) );

    }

}
