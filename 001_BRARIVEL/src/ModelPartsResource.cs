/*
 * Builds Resources paths for majin part models and loads them, either from numeric IDs or from
 * parts data with a fallback path.
 */
using UnityEngine;

/**
 *	部位リソースファイルアクセス用
 */ 
public static class ModelPartsResource {
    
	/// <summary>
	/// Part suffixes, indexed by partID in GetPartsFileName.
	/// </summary>
	private static readonly string[] cPartName = new string[]{
		"body", 
		"R_arm", 
		"L_arm", 
		"leg", 
		"F_leg", 
		"B_leg", 
		"wing",
	};

	/**
	 * Resources.Load 経由
	 */ 
	public static Object LoadResource(int majinID, int typeID, int partID)
	{
		// Type and part combinations disabled in cEnableSetPartTbl return null without touching
		// Resources.
		if(GameDefine.cEnableSetPartTbl [typeID, partID] == false){
			return null;
		}
		return LoadResource (GetPartsFileName (majinID, typeID, partID));
	}

	/// <summary>
	/// AssetBundle経由
	/// </summary>
	/// <returns>The resource.</returns>
	/// <param name="partsData">Parts data.</param>
	/// <param name="form">Form.</param>
	public static Object LoadResource(BRARIVEL.DemonPartsData partsData, int form)
	{
		// The prefix is stripped because the private overload adds it back.
		Object obj = LoadResource (partsData.AssetModelPath.Replace("Majin/", string.Empty));
		if( obj == null ){
			string majinID = string.Empty;
			switch( partsData.Form ){
			case 1: // 素体
				majinID = "00000";
				break;
			case 2: // 妙体
				majinID = "00000";
				break;
			case 3: // 神魔体
				majinID = "00000";
				break;
			default: // それ以外はリソースにはなし
				break;
			}

			// The fallback path is built from the form and category names in the parts data.
			string fileId = string.Format("majin_{0}_{1}", majinID, partsData.AssetModelFormName);
			obj = LoadResource(string.Format ("{0}/{1}_{2}", fileId, fileId, partsData.AssetModelCategoryName));
		}

		return obj;
	}

	private	static Object LoadResource(string fileName)
	{
		string path = "Majin/" + fileName;
		return Resources.Load (path);
	}

	public static string GetPartsFileName(int majinID, int typeID, int partID)
	{
		// Example: majin 3 with part 1 gives majin_00003_<type name>/majin_00003_<type
		// name>_R_arm.
		string ID = "majin_" + majinID.ToString ("D5") + 
						"_" + GameDefine.cTypeName[typeID];
		string path = ID + 
					"/" + ID + 
					"_" + cPartName[partID];
			
		return path;
	}
}
