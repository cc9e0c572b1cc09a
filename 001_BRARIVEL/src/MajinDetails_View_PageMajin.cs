/*
 * Shows the family page for one demon family. Either Init(DemonData) or Init(Family) picks a
 * demon, builds a rarity filter and a grid of family members, and UpdateDemon fills in text, up to
 * two appearance locations, the 3D model and an evolution list. The model loads asynchronously,
 * and its callback finds the "Bip001" bone. From then on, LateUpdate fits ModelCamera's viewport
 * to the rectangle between two marker transforms and moves the camera to follow that bone. Tapping
 * a rarity rebuilds the grid, tapping a grid item replaces the shown demon, and a choice in the
 * evolution popup swaps a part and reloads the model. Init(Majin) is a separate path that fills
 * other fields and plays the wait motion.
 */
using System;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Master;

public class MajinDetails_View_PageMajin : UIBase
{
	public Texture FillTexture;

	/// <summary>
	/// True while AnimePlay runs; both motion buttons ignore taps in the meantime.
	/// </summary>
	bool bPlaying;
	Majin m_majin;
	BRARIVEL.Net.Classes.Family m_family;
	DemonData m_demon;
	/// <summary>
	/// Rarity filter for UpdateList; 0 shows every family member.
	/// </summary>
	int m_rarity;
	/// <summary>
	/// Set by the model-load callback; until it is set, LateUpdate only fits the viewport and does
	/// not move the camera.
	/// </summary>
	Transform m_lookatParts;
	/// <summary>
	/// Requests that the next LateUpdate recompute m_offsetPosition once after a model load.
	/// </summary>
	bool m_bUpdateOffsetPosition;
	Vector3 m_offsetPosition;
	/// <summary>
	/// Rebuilt by every UpdateDemon call and handed to the evolution popup.
	/// </summary>
	System.Collections.Generic.List<DemonPartsData> m_evolutionList;

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Init(DemonData demon)
	{
		Init(demon.MstFamily, demon);
	}

	/// <summary>
	/// Without a default demon, the first family member found in the library is shown. If there is
	/// none, Init returns before building lists or handlers and leaves the name empty.
	/// </summary>
	public void Init(BRARIVEL.Net.Classes.Family family, DemonData defaultDemon = null)
	{
		m_family = family;
		GetScript<UILabel>("PGM_name").text = string.Empty;

		//選択とステータスを表示するライブラリを探す
		if (defaultDemon != null)
		{
			m_demon = defaultDemon;
		}
		else
		{
			//一致するライブラリの表示
			foreach (MstDemon.List item in MasterDataManager.SharedInstance.Cache.DEMON.GetDemonListFromFamily(m_family.CN))
			{
				DemonData demon = new DemonData(item.CN, 1);
				if (BRARIVELApp.LibraryData.GetDemonDataFromCN(item.CN) == null)
				{
					continue;
				}
				m_demon = demon;
				break;
			}
		}

		if (m_demon == null)
		{
			return;
		}
		// The filter starts at the shown demon's rarity, so the grid first lists only that rarity.
		m_rarity = m_demon.Rarity;

		UpdateList();
		UpdateDemon(m_demon);

		// A button is made only for rarities that at least one family member has; tapping the
		// rarity that is already selected does nothing.
		foreach (MstRarity.List item in MasterDataManager.SharedInstance.Cache.RARITY.LIST)
		{
			if (!IsRarityEnable(item.CN))
			{
				continue;
			}

			MajinDetails_ListItem_Rarity t = InstantiatePrefab(GetScript<UIGrid>("PGM_rarity_choose").gameObject, "MajinDetails_ListItem_Rarity")
				.AddComponent<MajinDetails_ListItem_Rarity>();
			t.Init(item.CN, (MajinDetails_ListItem_Rarity rarityItem) =>
			{
				if (m_rarity == rarityItem.Rarity)
				{
					return;
				}
				m_rarity = rarityItem.Rarity;
				UpdateList();
			});
			t.IsSelect = (item.CN == m_rarity);
		}

		EventDelegate.Add(GetScript<UIButton>("PGM_anime_play00").onClick, new EventDelegate.Callback(DidTapAnimePlay00));
		EventDelegate.Add(GetScript<UIButton>("PGM_anime_play01").onClick, new EventDelegate.Callback(DidTapAnimePlay01));
		EventDelegate.Add(GetScript<UIButton>("PGM_seisoku_list").onClick, new EventDelegate.Callback(DidTapSeisokuList));
		EventDelegate.Add(GetScript<UIButton>("PGM_evolution_list").onClick, new EventDelegate.Callback(DidTapEvolutionList));
	}

	void LateUpdate()
	{
		//仮想画面の位置
		Camera cam = MajinDetails_Screen.SharedInstance.CameraUI;
		if (cam != null)
		{
			Vector3 lt = cam.WorldToViewportPoint(GetScript<Transform>("PGM_point_lt").position);
			Vector3 rb = cam.WorldToViewportPoint(GetScript<Transform>("PGM_point_rb").position);
			// Viewport y grows upward, so lt has the larger y. For lt (0.2, 0.8) and rb (0.6,
			// 0.3), the rect is x 0.2, y 0.3, width 0.4, height 0.5.
			Vector3 center = (lt + rb) / 2;
			Vector3 size = new Vector3(rb.x - lt.x, lt.y - rb.y, 0);
			Vector3 half = size / 2;
			GetScript<Camera>("ModelCamera").rect = new Rect(center.x - half.x, center.y - half.y, size.x, size.y);
		}

		//カメラ位置の調整
		if (m_lookatParts == null)
		{
			return;
		}

		// The bone position is converted into the space of the camera's parent, where
		// localPosition is set below.
		Vector3 pos = GetScript<Transform>("ModelCamera").parent.InverseTransformPoint(m_lookatParts.position);
		if (m_bUpdateOffsetPosition)
		{
			m_bUpdateOffsetPosition = false;
			// The offset is taken once per load: the vertical gap from the bone to the renderers'
			// center, so the camera follows the bone but is aimed at the model's center height.
			// The -1000 on z pulls the camera back.
			Vector3 offset = GetScript<Transform>("ModelCamera").parent.InverseTransformPoint(RendererUtil.Center(GetScript<MajinModelCtrl>("PartsCtrl").gameObject));
			m_offsetPosition = new Vector3(0, offset.y - pos.y, 0);
		}

		GetScript<Transform>("ModelCamera").localPosition = pos + m_offsetPosition + new Vector3(0, 0, -1000);
	}

	/// <summary>
	/// Returns true if any family member has this rarity. IsRarityRegist below additionally
	/// requires that member to be in the library.
	/// </summary>
	public bool IsRarityEnable(int rarity)
	{
		foreach (MstDemon.List item in MasterDataManager.SharedInstance.Cache.DEMON.GetDemonListFromFamily(m_family.CN))
		{
			DemonData demon = new DemonData(item.CN, 1);
			if(rarity != demon.Rarity)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	public bool IsRarityRegist(int rarity)
	{
		foreach (MstDemon.List item in MasterDataManager.SharedInstance.Cache.DEMON.GetDemonListFromFamily(m_family.CN))
		{
			DemonData demon = new DemonData(item.CN, 1);
			if(rarity != demon.Rarity)
			{
				continue;
			}
			if (BRARIVELApp.LibraryData.GetDemonDataFromCN(item.CN) == null)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the grid for the current filter. Members missing from the library use InitNotfound
	/// and get no tap handler, while each registered member's handler captures its own demon.
	/// </summary>
	void UpdateList()
	{
		RemoveItems<MajinDetails_ListItem_Family>();

		foreach (MstDemon.List item in MasterDataManager.SharedInstance.Cache.DEMON.GetDemonListFromFamily(m_family.CN))
		{
			DemonData demon = new DemonData(item.CN, 1);

			if (m_rarity == 0)
			{
				//特になし
			}
			else if (m_rarity != demon.Rarity)
			{
				continue;
			}

			GameObject obj = InstantiatePrefab(GetScript<UIGrid>("PGM_demon_grid").gameObject, "MajinDictionaly_ListItem_page02");
			if (BRARIVELApp.LibraryData.GetDemonDataFromCN(item.CN) == null)
			{
				obj.AddComponent<MajinDetails_ListItem_Family>().InitNotfound(demon);
				continue;
			}
			obj.AddComponent<MajinDetails_ListItem_Family>().Init(demon, (MajinDetails_ListItem_Family familyItem) =>
			{
				UpdateDemon(demon);
			});
		}
		GetScript<UIGrid>("PGM_demon_grid").repositionNow = true;
	}
	void UpdateDemon(DemonData demon)
	{
		// m_demon holds demon.Clone(); the labels below read the argument, and the later steps
		// read m_demon.
		m_demon = demon.Clone();
		GetScript<UILabel>("PGM_name").text = demon.Name;
		GetScript<UILabel>("PGM_kind").text = demon.RaceText;
		GetScript<UILabel>("PGM_detail").text = demon.Detail;
		GetScript<UISprite>("PGM_rarity").spriteName = demon.AssetRarityName;
		GetScript<UISprite>("PGM_icon_tribe").spriteName = demon.AssetRaceName;
		GetScript<UISprite>("PGM_form_icon").spriteName = demon.AssetFormName;
		GetScript<UILabel>("PGM_form_text").text = demon.FormText;

		GetScript<UILabel>("PGM_location01").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_location02").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_location_none").gameObject.SetActive(false);

		//出現場所
		int index = 0;
		if (m_demon.MstData.QUEST != null)
		{
			foreach (BRARIVEL.Net.Master.MstDemon.Quest quest in m_demon.MstData.QUEST)
			{
				BRARIVEL.Net.Master.MstQuest.List questData = MasterDataManager.SharedInstance.Cache.QUEST.GetListDataFromCN(quest.CN);
				if (questData == null)
				{
					continue;
				}
				BRARIVEL.Net.Master.MstLocation.List locationData = MasterDataManager.SharedInstance.Cache.LOCATION.GetListDataFromCN(questData.LOCATION_CN);
				if (locationData == null)
				{
					continue;
				}

				index++;
				if (index > 2)
				{
					continue;
				}

				GameObject obj = GetScript<UILabel>("PGM_location" + index.ToString("d2")).gameObject;
				obj.SetActive(true);
				obj.GetComponent<UILabel>().text = Text.RemoveRubi(locationData.NAME);
				obj.transform.FindChild("PGM_quest").gameObject.GetComponent<UILabel>().text = questData.NAME;
			}
		}

		if (index == 0)
		{
			GetScript<UILabel>("PGM_location_none").gameObject.SetActive(true);
			GetScript<UIButton>("PGM_seisoku_list").isEnabled = false;
		}
		else
		{
			GetScript<UIButton>("PGM_seisoku_list").isEnabled = true;
		}

		//モデル
		DemonModelLoad(m_demon);

		//進化チャート
		m_evolutionList = new System.Collections.Generic.List<DemonPartsData>();
		foreach (DemonPartsData parts in m_demon.DemonPartsList)
		{
			if (parts == null)
			{
				continue;
			}

			MstDemon.Parts partsRoot = MasterDataManager.SharedInstance.Cache.DEMON.GetRootPartsDataFromCN(parts.CN);
			AddEvolutionPartsList(partsRoot.CN);
		}

		if (m_evolutionList.Count > 0)
		{
			GetScript<UIButton>("PGM_evolution_list").isEnabled = true;
		}
		else
		{
			GetScript<UIButton>("PGM_evolution_list").isEnabled = false;
		}
	}

	/// <summary>
	/// Recursive depth-first walk over RECIPE ADV_PARTS_CN. A part enters the list only if its
	/// evolution is registered in the library, and a part that is not on an evolution tree ends the
	/// walk on that branch.
	/// </summary>
	void AddEvolutionPartsList(int cn)
	{
		//ライブラリの有無で、ダミーかどうかを判定する
		DemonPartsData parts = new DemonPartsData(cn, 1, 40);
		if (!parts.IsEvolutionTree)
		{
			return;
		}

		if (BRARIVELApp.LibraryData.IsDemonPartsEvolutionRegister(parts.CN))
		{
			m_evolutionList.Add(parts);
		}

		//上から辿る
		foreach (BRARIVEL.Net.Master.MstDemon.Recipe recipe in parts.MstData.RECIPE)
		{
			AddEvolutionPartsList(recipe.ADV_PARTS_CN);
		}
	}

	void UpdateRarity(int rarity)
	{
		m_rarity = rarity;
	}

	public void Init(Majin majin)
	{
		m_majin = majin;

		GetScript<UILabel>("PGM_name").text = m_majin.Name;
		GetScript<UILabel>("PGM_detail").text = m_majin.MajinDetail;
		GetScript<UILabel>("PGM_type").text = GameDefine.cMajinTypeName[(int)m_majin.Type];
		GetScript<UILabel>("PGM_kind").text = GameDefine.cMajinRaceName[(int)m_majin.Race];
		GetScript<UISprite>("PGM_rarity").spriteName = string.Format("icon_rarity_txt_{0}", m_majin.Rarity.ToString("d2"));
		// Type 0 is padded to two digits and other types are not: 0 gives icon_player_1_mj_00, and
		// 3 gives icon_player_1_mj_3.
		int type = (int)m_majin.Type;
		if (type == 0)
		{
			GetScript<UISprite>("PGM_type").spriteName = string.Format("icon_player_1_mj_{0}", type.ToString("d2"));
		}
		else
		{
			GetScript<UISprite>("PGM_type").spriteName = string.Format("icon_player_1_mj_{0}", type.ToString("d1"));
		}

		GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(m_majin, "2DUI");
		GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(global::EMajinMotionType.eWait, 0, false);

		EventDelegate.Add(GetScript<UIButton>("PGM_anime_play00").onClick, new EventDelegate.Callback(DidTapAnimePlay00));
		EventDelegate.Add(GetScript<UIButton>("PGM_anime_play01").onClick, new EventDelegate.Callback(DidTapAnimePlay01));
	}

	void DidTapAnimePlay00()
	{
		if (bPlaying)
		{
			return;
		}

		StartCoroutine(AnimePlay(EMajinMotionType.eSummon));
	}

	void DidTapAnimePlay01()
	{
		if (bPlaying)
		{
			return;
		}

		StartCoroutine(AnimePlay(EMajinMotionType.eAttack));
	}

	/// <summary>
	/// Plays the motion, checks once per frame until it stops, then returns to the wait motion and
	/// clears bPlaying.
	/// </summary>
	System.Collections.IEnumerator AnimePlay(EMajinMotionType anime)
	{
		bPlaying = true;

		GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(anime, 0, false);

		while (GetScript<MajinModelCtrl>("PartsCtrl").IsPlaying())
		{
			yield return null;
		}
		GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(EMajinMotionType.eWait, 0, false);

		bPlaying = false;
	}

	void DemonModelLoad(DemonData demon)
	{
		//モデル表示
		GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(demon, "BOOKCAPTURE", true, false, () =>
		{
			GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(EMajinMotionType.eWait, 0, false);

			// Inactive children are included. If several transforms are named "Bip001", the last
			// one found wins; if none is, m_lookatParts keeps its earlier value.
			foreach(Transform item in GetScript<MajinModelCtrl>("PartsCtrl").gameObject.GetComponentsInChildren<Transform>(true))
			{
				if(item.name != "Bip001")
				{
					continue;
				}
				m_lookatParts = item;
			}
			m_bUpdateOffsetPosition = true;
		});
	}

	void ChangeShader(GameObject root)
	{
		// renderer.materials returns per-renderer material instances, so the shader and
		// FillTexture change only this model's renderers.
		Renderer[] components = root.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in components)
		{
			foreach (Material material in renderer.materials)
			{
				material.shader = Shader.Find("Hand-Drawn/Fill/Textured");
				material.SetTexture("_FillTex", FillTexture);
			}
		}
	}

	void DidTapSeisokuList()
	{
		PopupMajinseisoku popup = this.InstantiatePrefab(this.gameObject, "PopupMajinseisoku").GetComponent<PopupMajinseisoku>();
		popup.Init(m_demon, () =>
		{
		});
	}

	void DidTapEvolutionList()
	{
		if (m_demon == null)
		{
			return;
		}

		MajinDetails_Popup_EvolutionList popup = this.InstantiatePrefab(this.gameObject, "MajinDetails_Popup_EvolutionList").GetComponent<MajinDetails_Popup_EvolutionList>();
		// A null choice is ignored. Otherwise the part is swapped on m_demon and only the model is
		// reloaded; the grid and the evolution list are not rebuilt.
		popup.Init(m_evolutionList.ToArray(), (DemonPartsData parts) =>
		{
			if (parts == null)
			{
				return;
			}

			//仮IDを設定する
			m_demon.UpdateParts(parts.CN);

			//再描画
			DemonModelLoad(m_demon);
		});
	}
}
