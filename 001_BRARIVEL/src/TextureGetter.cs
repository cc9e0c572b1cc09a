/*
 * Loads icons asynchronously and copies them into NGUI UITextures. Each loader builds an asset
 * path, mostly AssetIconPath plus an icon name, asks AssetBundleManager.GetAsset for it, and in
 * the callback copies the loaded prefab's UITexture mainTexture into the target. If the load
 * reports an error or the prefab has no UITexture, the target is left unchanged. GetSortieTexture
 * alone loads synchronously, from Resources.
 */
using UnityEngine;

public class TextureGetter {
	public static void GetUnacquiredTexture( UITexture uitex, bool bigFlag = false)
	{
		// Example: bigFlag true requests "Icon/Weapon/icon_wepon_none_256"; false drops the
		// suffix.
		AssetBundleManager.GetAsset("Icon/Weapon/icon_wepon_none" + (bigFlag ? "_256" : string.Empty), (UnityEngine.Object asset, bool isError) => { 
			if (isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null )
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}
	public static Texture GetSortieTexture()
	{
		string path = "Common/Image/bg_demo_02";
		// Resources.Load returns null when nothing exists at the path, so callers can receive
		// null.
		Texture obj = (Texture)Resources.Load(path);
		return obj;
	}
	public static void GetWeaponsTextureKari(BRARIVEL.WeaponData w, UITexture uitex, bool bigFlag = false)
	{
        // The path is AssetIconPath + AssetIconName, plus "_256" when bigFlag is set. uitex is
        // captured and updated whenever the load completes.
        AssetBundleManager.GetAsset(w.AssetIconPath + w.AssetIconName + (bigFlag ? "_256" : string.Empty), (UnityEngine.Object asset,bool isError) => {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}

	public static void GetTexture(ShopItemDataBuy sidb, UITexture uitex)
	{
        // Shop items use IconSpriteName as the file part of the path.
        AssetBundleManager.GetAsset(sidb.IconAssetPath + sidb.IconSpriteName, (UnityEngine.Object asset, bool isError) =>
        {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();

			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}
    public static void GetItemTexture(BRARIVEL.ItemData w, UITexture uitex)
    {
		AssetBundleManager.GetAsset( w.AssetIconPath + w.AssetIconName, (UnityEngine.Object asset, bool isError) =>
        {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
    }
	public static void GetTexture( RewardData rd, UITexture uitex)
	{
		AssetBundleManager.GetAsset( rd.AssetIconPath + rd.AssetIconName, (UnityEngine.Object asset, bool isError) =>
		{
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}
	public static void GetTexture( MissionInfo mi, UITexture uitex)
	{
		AssetBundleManager.GetAsset( mi.AssetIconPath + mi.AssetIconName, (UnityEngine.Object asset, bool isError) =>
		                             {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}
	public static void GetTexture( string name, UITexture uitex)
	{
		// Plain names are looked up under "Icon/Other/".
		AssetBundleManager.GetAsset( "Icon/Other/" + name, (UnityEngine.Object asset, bool isError) =>
		                             {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				uitex.mainTexture = tex.mainTexture;
			}
		},true);
	}
    public static void GetTexture(BRARIVEL.AchieveData w, UITexture @base, UITexture chara)
	{
		// The base and chara textures are two separate loads, so either can fail or finish without
		// the other.
		AssetBundleManager.GetAsset( w.AssetIconPath + w.AssetBaseName, (UnityEngine.Object asset, bool isError) =>
		                             {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				@base.mainTexture = tex.mainTexture;
			}
		},true);
		
		AssetBundleManager.GetAsset( w.AssetIconPath + w.AssetCharaName, (UnityEngine.Object asset, bool isError) =>
		                             {
			if( isError)
				return;
			var tex = (asset as GameObject).GetComponent<UITexture>();
			if( tex != null)
			{
				chara.mainTexture = tex.mainTexture;
			}
		},true);
	}
}
