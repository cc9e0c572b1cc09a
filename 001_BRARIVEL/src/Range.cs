/*
 * Draws a weapon's attack area as a grid of cells. Init instantiates one cell prefab under
 * battle_range for each AttackRange point and tints it with the colour of the "collar_" texture
 * named after the skill type. OnDestroy destroys the cells it created.
 */
using UnityEngine;
using System.Collections.Generic;

public class Range : UIBase
{
	private List<GameObject> m_rangeNodeList = new List<GameObject>();
	protected override void OnDestroy()
	{
		base.OnDestroy();
		for (int i = 0; i < m_rangeNodeList.Count; ++i)
		{
			if (m_rangeNodeList[i] != null)
			{
				GameObject.Destroy(m_rangeNodeList[i]);
				m_rangeNodeList[i] = null;
			}
		}
	}
    public void Init(BRARIVEL.WeaponData wd)
    {
        foreach (var p in wd.AttackRange)
        {
			GameObject obj = InstantiatePrefab( GetScript<Transform>("battle_range").gameObject, "MajinDetails_ListItem_AttackArea");
			// Cells are 24 units apart, with columns going right and rows going down. Example:
			// column 2, row 1 sits at (48, -24, 0).
			obj.transform.localPosition = new Vector3( p.column * 24, -p.row * 24, 0);
			obj.GetComponent<UITexture>().color = GetScript<UITexture>("collar_" + wd.SkillTypeName).color;
			m_rangeNodeList.Add( obj);
        }
    }

}
