/*
 * Builds and draws a weapon development tree from the master weapon data. Init must run first. It
 * groups weapons into one DevelopTreeNode per family and buckets families by category. It also
 * records which weapon each recipe advances to and links each node to a same-row and a next-row
 * neighbour. Create then draws the chosen families, starting from weapons that no recipe produces,
 * and recursively places neighbour nodes to the right or below, joined by rotated line prefabs.
 * Destroy removes the drawn objects from a parent, and SetLineActive toggles the joining lines.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BRARIVEL;
using UnityEngine;

public class DevelopTree : UIBase
{
		
		/// <summary>
		/// Singleton set in Awake; WeaponDictionaryData reaches the tree through it.
		/// </summary>
		public static DevelopTree SharedInstance;

		
		/// <summary>
		/// Offsets between a panel and its icons: CreateImpl shifts each panel by (-60, +40), and
		/// CreateNode puts the first icon at (60, -40).
		/// </summary>
		public int BACKGROUND_X = 60;
		public int BACKGROUND_Y = 40;
		public int LINE_WIDTH = 90;
		public int LINE_HEIGHT = 4;
		/// <summary>
		/// Horizontal step between icons; a panel of n icons pushes its same-row neighbour right by
		/// 120*n + 60.
		/// </summary>
		public int BOX_DIFF = 120;
		/// <summary>
		/// Vertical unit: rows are BOX_HEIGT*7 = 140 apart, and connecting lines start 20 below
		/// their origin.
		/// </summary>
		public int BOX_HEIGT = 20;
		
		/// <summary>
		/// Static, so every instance shares it: the lowest row y drawn so far, which Create resets
		/// to 400 and uses to start each new root one row lower.
		/// </summary>
		private static int m_minHeight = 400;

		// デベベから親か?(レシピから参照できる)	
		private Dictionary<int, BRARIVEL.Net.Master.MstWeapon.Recipe> m_cnDictionary = new Dictionary<int, BRARIVEL.Net.Master.MstWeapon.Recipe>();

		// デベベから親か?(ツリーから参照できる)	
		private Dictionary<int, WeaponDevelopTreeData> m_cnMstDictionary = new Dictionary<int, WeaponDevelopTreeData>();

		/// <summary>
		/// Maps a weapon CN that a recipe advances to back to that recipe's source weapon CN;
		/// Create treats these keys as non-roots.
		/// </summary>
		public Dictionary<int, int> m_cnRevDictionary = new Dictionary<int, int>();

		/// <summary>
		/// Category to the set of families in it, filled by Init and picked by Create(trans, type).
		/// </summary>
		public Dictionary<int, HashSet<int>> m_typeFamilyListDic = new Dictionary<int, HashSet<int>>();
		
		// familyをノードに
		public Dictionary<int, DevelopTreeNode> m_familyNodeDic = new Dictionary<int, DevelopTreeNode>();
		/// <summary>
		/// Weapon CN to its family; Create iterates these keys.
		/// </summary>
		public Dictionary<int, int> m_cnFamilyDic = new Dictionary<int, int>();
		
		// 画像紐づく番号
		public Dictionary<int, int> m_familyPicNumberDic = new Dictionary<int, int>();
		
		/// <summary>
		/// Lines made by CreateLine, kept for SetLineActive; entries are never removed here.
		/// </summary>
		private List<GameObject> m_lineObjList = new List<GameObject>();
		
		/// <summary>
		/// Tap callback handed to every icon's DevelopNode; Create(trans, type, act) sets it before
		/// drawing.
		/// </summary>
		private Action<DevelopNode> m_DidTapNode;
		
		void Awake()
		{

				// Only the first instance is kept; a later one destroys its own GameObject and
				// leaves SharedInstance unchanged.
				if (SharedInstance != null)
				{
						Destroy(gameObject);
						return;

				}
				
				SharedInstance = this;
		}
		
		public DevelopTreeNode GetDevelopTreeNode(int cn)
		{
				// Resolves weapon CN to family to node; the Dictionary indexers throw
				// KeyNotFoundException if either lookup misses.
				return m_familyNodeDic[m_cnFamilyDic[cn]];
		}
		
		/// <summary>
		/// Takes a weapon CN and returns its family, or -1 when the weapon is unknown.
		/// </summary>
		public int GetCNByFamilyCN(int fam)
		{
				
				if (m_cnFamilyDic.ContainsKey(fam))
				{
						return m_cnFamilyDic[fam];
				}

				return -1;
		}
		
		public int GetPictureNumber(int famCN)
		{
				// FindIndex gives -1 on no match, so this is the family's 1-based position in the
				// master FAMILY array, or 0 when absent.
				int picNum = Array.FindIndex(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.FAMILY, (BRARIVEL.Net.Classes.Family f) => f.CN == famCN) + 1;
				return picNum;
		}
		
		public void Init()
		{
				

				// Maps are rebuilt from empty, and the new nodes start with CreateDone false;
				// m_lineObjList is kept.
				m_cnDictionary.Clear();
				m_cnMstDictionary.Clear();
				m_cnRevDictionary.Clear();
				m_typeFamilyListDic.Clear();
				m_familyNodeDic.Clear();
				m_cnFamilyDic.Clear();

				foreach (BRARIVEL.Net.Master.MstWeapon.List item in BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.LIST)
				{

						//Categoryがキーになるようにリストを作成する
						if (m_typeFamilyListDic.ContainsKey(item.CATEGORY))
						{
								// A HashSet, so a family with several weapons appears once per
								// category.
								m_typeFamilyListDic[item.CATEGORY].Add(item.FAMILY);
						}
						else
						{
								m_typeFamilyListDic[item.CATEGORY] = new HashSet<int>();
								m_typeFamilyListDic[item.CATEGORY].Add(item.FAMILY);

						}


						//武器のFaminlyをKeyにしてノードの入っているListを管理している
						if (m_familyNodeDic.ContainsKey(item.FAMILY))
						{
								// A family's weapons are appended in master list order, which sets
								// their left-to-right icon order in CreateNode.
								m_familyNodeDic[item.FAMILY].treeDataList.Add(new WeaponDevelopTreeData(item.CN));
						}
						else
						{
								m_familyNodeDic[item.FAMILY] = new DevelopTreeNode();
								m_familyNodeDic[item.FAMILY].treeDataList.Add(new WeaponDevelopTreeData(item.CN));

						}

						m_cnFamilyDic[item.CN] = item.FAMILY;


						// With no recipes, every weapon gets null entries and m_cnRevDictionary
						// stays empty, so every weapon counts as a root.
						if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.RECIPE != null &&
								BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.RECIPE.Length > 0)

						{
								// Takes only the first recipe whose source is this weapon, or
								// null.
								BRARIVEL.Net.Master.MstWeapon.Recipe recipe = Array.Find(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.RECIPE,
									(BRARIVEL.Net.Master.MstWeapon.Recipe r) => r.WEAPON_CN == item.CN);

								m_cnDictionary[item.CN] = recipe;


								if (recipe != null)
								{
										m_cnMstDictionary[item.CN] = new WeaponDevelopTreeData(recipe.ADV_WEAPON_CN);


										// If two recipes advance to the same weapon, the later
										// source overwrites the earlier.
										m_cnRevDictionary[recipe.ADV_WEAPON_CN] = item.CN;
								}

						}
						else
						{

								m_cnDictionary[item.CN] = null;
								m_cnMstDictionary[item.CN] = null;

						}

				}

				
				// Links are resolved after every node exists; a neighbour CN that is not a known
				// weapon, including -1, leaves the link null.
				foreach (DevelopTreeNode n in m_familyNodeDic.Values)
				{

						int sameLineCN = n.GetSameLineCN();

						if (!m_cnFamilyDic.ContainsKey(sameLineCN))
						{
								n.sameLineNode = null;
						}
						else if (!m_familyNodeDic.ContainsKey(m_cnFamilyDic[sameLineCN]))
						{
								n.sameLineNode = null;
						}
						else
						{
								n.sameLineNode = (sameLineCN == -1) ? null : m_familyNodeDic[m_cnFamilyDic[sameLineCN]];
						}

						int nextLineCN = n.GetNextLineCN();

						if (!m_cnFamilyDic.ContainsKey(nextLineCN))
						{
								n.nextLineNode = null;
						}
						else if (!m_familyNodeDic.ContainsKey(m_cnFamilyDic[nextLineCN]))
						{
								n.nextLineNode = null;
						}
						else
						{
								n.nextLineNode = (nextLineCN == -1) ? null : m_familyNodeDic[m_cnFamilyDic[nextLineCN]];
						}

				}

		}



		
		public void Create(Transform trans, int type, Action<DevelopNode> act)
		{
				m_DidTapNode = act;
				if (m_typeFamilyListDic.ContainsKey(type))
						this.Create(trans, m_typeFamilyListDic[type]);
		}

		public void Create(Transform trans, HashSet<int> familySet)
		{
				
				// Reset so the first root of each call starts at 400 - 140 = 260.
				m_minHeight = 400;
				
				
				// Keys are weapon CNs; a weapon starts a chain when its family is in the set and
				// no recipe produces it.
				foreach (int famCN in m_cnFamilyDic.Keys)
				{

						//Family集合にそのキーが入っているか
						// UIのスタート時にm_cnRevDictionaryに入っている武器はデフォルトで入っている
						if (familySet.Contains(m_cnFamilyDic[famCN]) && !m_cnRevDictionary.ContainsKey(famCN))
						{
								int copy_famCN = famCN;
								
								// AssultRifle_H_Standardとか
								DevelopTreeNode n = m_familyNodeDic[m_cnFamilyDic[copy_famCN]];
								// Only root nodes get the flag, so a family with several root
								// weapons is drawn once per Init.
								if(n.CreateDone){
									continue;
								}

								// Each root starts one row below the lowest drawn so far: after a
								// root at 260 with a next row at 120, the following root starts at
								// -20.
								CreateImpl(trans, n, new Vector2(0, m_minHeight - (BOX_HEIGT * 7)));
								
								
								n.CreateDone = true;
						}
				}
		}
		
		public void CreateImpl(Transform trans, DevelopTreeNode node, Vector2 pos)
		{
				GameObject newObj = CreateNode(trans, node);
				newObj.transform.localPosition = new Vector3(pos.x, pos.y);
				Vector3 newpos = newObj.transform.localPosition;

				newpos.x -= BACKGROUND_X;
				newpos.y += BACKGROUND_Y;
				newObj.transform.localPosition = newpos;
				// Same-row neighbours share pos.y, so only next-row steps lower this.
				m_minHeight = (int)Mathf.Min(pos.y, m_minHeight);

				
				if (node.nextLineNode != null)
				{
						// Next row is straight below, e.g. from (0, 260) to (0, 120).
						Vector2 newPos = new Vector2(pos.x, pos.y - (float)(BOX_HEIGT * 7));
						this.CreateLine(trans, pos, newPos);
						this.CreateImpl(trans, node.nextLineNode, newPos);
				}
				
				if (node.sameLineNode != null)
				{
						// With 3 weapons in this panel, the neighbour's x grows by 360 + 60 = 420.
						Vector2 newPos = new Vector2(pos.x + (BOX_DIFF * node.treeDataList.Count) + (BOX_DIFF / 2), pos.y);
						this.CreateLine(trans, pos, newPos);
						this.CreateImpl(trans, node.sameLineNode, newPos);
				}
		}
		
		private void CreateLine(Transform trans, Vector2 ori, Vector2 dest)
		{

				// The line is a child of the tree parent, so Destroy(trans) finds it by name.
				GameObject lineObj = this.InstantiatePrefab(trans.gameObject, "flowchart_line");

				Vector3 pos = ori;
				pos.y -= BOX_HEIGT;
				lineObj.transform.localPosition = pos;

				//角度取得
				Single rad = Mathf.Atan2(dest.y - ori.y, dest.x - ori.x);
				// Rotation is the angle from origin to destination, -90 degrees for a next-row
				// link and 0 for a same-row one; the width is the straight distance, e.g. 140 or
				// 420.
				lineObj.GetComponent<UIBase>().GetScript<Transform>("line_01").localRotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * rad);

				//線の長さ
				lineObj.GetComponent<UIBase>().GetScript<UIWidget>("line_01")
						.SetDimensions((int)(Vector3.Distance(ori, dest) * 1f), LINE_HEIGHT);


				m_lineObjList.Add(lineObj);
		}
		
		public void SetLineActive(bool flag)
		{
				// Listの外を見ないように
				for (int i = 0; i < m_lineObjList.Count; ++i)
				{
						// Destroyed GameObjects compare equal to null in Unity, so lines removed
						// by Destroy(trans) are skipped.
						if (m_lineObjList[i] != null)
								m_lineObjList[i].gameObject.SetActive(flag);
				}
				
		}
		
		private GameObject CreateNode(Transform trans, DevelopTreeNode item)
		{
				
				GameObject obj = this.InstantiatePrefab(trans.gameObject, "Background");


				//FamilyNameのFamilyはCategory的な感じ
				
				UILabel[] labelUI = obj.GetComponentsInChildren<UILabel>(true);

				// 日本語名変更
				labelUI[0].text = item.treeDataList[0].FamilyName;

				// The title goes into the first UILabel found, inactive ones included, from the
				// first weapon's FamilyName; then one icon is made per weapon.
				int num = item.treeDataList.Count;
				
				for (int i = 0; i < num; ++i)
				{
						GameObject iObj = this.InstantiatePrefab(obj, "wepon_develop_icon");

						// Icons run right from (60, -40) in steps of 120, so the third sits at x =
						// 300.
						iObj.transform.localPosition = new Vector3(BACKGROUND_X + (float)(BOX_DIFF * i),-BACKGROUND_Y);
						// Named by the CN as 16-digit lowercase hex plus the icon index.
						iObj.name = GetGameObjectName(item.treeDataList[i], i);
						iObj.GetComponent<DevelopNode>().Init(item.treeDataList[i], m_DidTapNode);
				}

				GameObject lineObj = this.InstantiatePrefab(obj, "flowchart_line");

				// Underline 60 below the panel origin, 90 wide per weapon.
				lineObj.transform.localPosition = new Vector3(BACKGROUND_X,-(BACKGROUND_Y + BOX_HEIGT ));

				int lw = LINE_WIDTH * num;
				lineObj.GetComponent<UIBase>().GetScript<UIWidget>("line_01").SetDimensions(lw, LINE_HEIGHT);


				GameObject tmpObj = obj.transform.FindChild("window").gameObject;
				UIWidget widget = tmpObj.GetComponent<UIWidget>();
				// Integer math left to right: a 600-wide window with 3 weapons becomes 3*600/5 =
				// 360.
				tmpObj.GetComponent<UIWidget>().SetDimensions(num * widget.width/5, widget.height);
				return obj;

		}
		
		
		/// <summary>
		/// Checks only direct children of trans; a child goes if its name contains Background or
		/// flowchart_line or it carries a DevelopNode.
		/// </summary>
		public void Destroy(Transform trans)
		{
				foreach (Transform t in trans)
				{
						bool flag = false;
						flag |= Regex.Match(t.gameObject.name, "Background").Success;
						flag |= (t.gameObject.GetComponent<DevelopNode>() != null);
						flag |= Regex.Match(t.gameObject.name, "flowchart_line").Success;

						if (flag)
						{
								// Unity defers Destroy to the end of the frame, so the loop over
								// trans still visits every child.
								Destroy(t.gameObject);
						}

				}
		}




		private string GetGameObjectName(WeaponDevelopTreeData data, int lv)
		{
				// CN 255 at index 2 gives "00000000000000ff2".
				return (data.CN.ToString("x16"))  + lv;
		}

		private string GetGameObjectName(BRARIVEL.WeaponData data, int lv)
		{
				return (data.CN.ToString("x16")) + lv;
		}
		
}
