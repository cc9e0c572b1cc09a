/*
 * Shows a demon or weapon icon: Init picks the display by the object's runtime type, and the icon
 * atlas is loaded asynchronously from an asset bundle.
 */
using System;
using BRARIVEL;
using UnityEngine;

public class Deckedit_ListItem_TopUnit : UIBase
{
    public void Init(object obj)
    {
        // The exact type comparison means subclasses of either type, and any other object, show
        // nothing; a null obj throws.
        if (obj.GetType() == typeof(DemonData))
        {
            UpdateDispDemon(obj as DemonData);
        }
        else if (obj.GetType() == typeof(WeaponData))
        {
            UpdateDispWeapon(obj as WeaponData);
        }
    }

    public void UpdateDispDemon( DemonData data )
    {
        AssetBundleManager.GetAsset( data.AssetIconPath, ( UnityEngine.Object asset, bool isError ) =>
        {
            // The callback can arrive after this item is destroyed; Unity's overloaded null check
            // then skips it.
            if( this == null )
                return;

            if( isError )
                return;

            UIAtlas atlas = ( asset as GameObject ).GetComponent<UIAtlas>();
            GetScript<UISprite>( "PGM_icon" ).atlas = atlas;
            GetScript<UISprite>( "PGM_icon" ).spriteName = data.AssetIconName;
        }, true );

        // The frame is set at once, before the icon has loaded.
        GetScript<UISprite>( "PGM_frame" ).spriteName = data.AssetFrameName;
    }

    public void UpdateDispWeapon( WeaponData data )
    {
        AssetBundleManager.GetAsset( data.AssetIconPath, ( UnityEngine.Object asset, bool isError ) =>
        {
            if( this == null )
                return;

            if( isError )
                return;

            UIAtlas atlas = ( asset as GameObject ).GetComponent<UIAtlas>();
            GetScript<UISprite>( "PGM_icon" ).atlas = atlas;
            GetScript<UISprite>( "PGM_icon" ).spriteName = data.AssetIconName;
        }, true );
    }

}
