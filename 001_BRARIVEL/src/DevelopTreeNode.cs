/*
 * Represents one entry of the weapon development tree, linked to a node on the same row and a node
 * on the next row. GetSameLineCN and GetNextLineCN read the recipes in treeDataList to find which
 * weapon CN follows. Both return -1 when there is no such weapon.
 */
using System.Collections.Generic;

/// <summary>
/// 開発ツリーのノードクラス.
/// </summary>
public class DevelopTreeNode
{
    /// <summary>
    /// 作成済みならtrue.
    /// </summary>
    public bool CreateDone;

    /// <summary>
    /// 同じ段のノード.
    /// </summary>
    public DevelopTreeNode sameLineNode;

    /// <summary>
    /// 次の段のノード.
    /// </summary>
    public DevelopTreeNode nextLineNode;

    /// <summary>
    /// 次に開発可能なノードの、武器CNのリスト.
    /// 段ごとの最後のノード以外は1つしか入らない.
    /// </summary>
    /// <remarks>
    /// 現在[0]を使っていないため、必ず同じ段の武器が2つ入る.
    /// 将来武器ツリー画面に段数表示機能が付くかもしれないため、
    /// 仕様的には配列にしている.
    /// </remarks>
    public List<WeaponDevelopTreeData> treeDataList = new List<WeaponDevelopTreeData>();

    /// <summary>
    /// 同段の次の武器CNを取得する.
    /// </summary>
    /// <returns>武器CN</returns>
    public int GetSameLineCN()
    {
        // Only the last entry's recipe is used. The method returns -1 when the list is empty or
        // that entry has no recipe.
        int treeDataListCount = this.treeDataList.Count;

        if (treeDataListCount != 0 && this.treeDataList[treeDataListCount - 1].Recipe != null )
        {
			return this.treeDataList[treeDataListCount - 1].Recipe.ADV_WEAPON_CN;
        }

        return -1;  
    }
    
    /// <summary>
    /// 次段の最初の武器CNを取得する.
    /// </summary>
    /// <returns>武器CN</returns>
    public int GetNextLineCN()
    {
        // 武器CNを抜き出す
        for ( int i=0; i<this.treeDataList.Count-1; ++i )
        {
			// The loop stops before the last entry, and the first earlier entry with a recipe
			// decides the result. Example: entries CN 10 (advances to 11) and CN 11 give -1
			// because 11 is on this row; an advance to 20 would return 20.
			if (this.treeDataList[i].Recipe != null)
			{
				int cn = this.treeDataList[i].Recipe.ADV_WEAPON_CN;
            
	            // 同段のCNかどうかチェック
	            foreach(var data in treeDataList)
	            {
	                if (data.CN == cn)
	                {
	                    // 同段だったら次段は無い
	                    return -1;
	                }
	            }
	            
	            // ここまで同段に存在しなかったら他段なのでそのCNを返す
	            return cn;
			}
        }
        
        // Reached when the list has fewer than two entries or none of the entries before the last
        // has a recipe.
        return -1;
    }
}
