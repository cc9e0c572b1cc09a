/*
 * Fills a parts detail page from one DemonPartsData. It loads the part's model asynchronously
 * under a model root, writes the name, type, rarity and stat labels, and adds a skill row and an
 * evolution chain to two grids. After the load callback sets m_centerParts, LateUpdate re-aims
 * "BookCamera" every frame. It points the camera at the average center of the model's active
 * renderers and sizes it from their combined bounds.
 */
using UnityEngine;
using BRARIVEL;

public class MajinDetails_View_PageParts : UIBase
{
	public Shader shader;
	public Texture FillTexture;
	/// <summary>
	/// Stays null until the asset loads without error; LateUpdate does nothing while it is null.
	/// </summary>
	GameObject m_centerParts;

	MajinParts m_parts;
	
	public void Init (BRARIVEL.DemonPartsData data) {
		AssetBundleManager.GetAsset (data.AssetModelPath, delegate(UnityEngine.Object asset, bool isError) {

			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// load that finishes after the page is gone is dropped.
			if(this == null)
				return;
			if(isError)
				return;

			// 読み込んだアセットにデータを埋める
			GameObject instantObject = InstantiatePrefab(GetScript<Transform>("PGM_root_majin_model").gameObject,asset as GameObject);
			// Moves every descendant, inactive ones included, onto layer 16 before the camera is
			// told to render.
			foreach(var tr in instantObject.GetComponentsInChildren<Transform> (true)) {
				tr.gameObject.layer = 16;
			}
			GetScript<MajinDetails_ModelView_RenderCameraPause>("BookCamera").IsRender = true;
			m_centerParts = instantObject;
			// Only active particle systems are found here, and each one is switched off.
			foreach(var ps in instantObject.GetComponentsInChildren<ParticleSystem>()) {
				ps.gameObject.SetActive(false);
			}
		}, true);

		GetScript<UILabel> ("PGM_name").text = data.Name;
        GetScript<UISprite>("rarity").spriteName = data.AssetRarityName;
        GetScript<UILabel>("PGM_type_name").text = data.PartsTypeName;
        GetScript<UISprite>("PGM_type_icon").spriteName = data.AssetPartsTypeName;
		GetScript<UILabel>("PGM_hp").text = data.HP.ToString();
		GetScript<UILabel>("PGM_immunity").text = data.Immunity.ToString();
		GetScript<UILabel>("PGM_defense").text = data.Armor.ToString();
		GetScript<UILabel>("PGM_mobility").text = data.MoveRange.ToString();
		GetScript<UILabel>("PGM_attack").text = data.Power.ToString();
		GetScript<UILabel>("PGM_speed").text = data.Speed.ToString();
		
		// diagram
		GetScript<DiagramGenerater>("DiagramParam").SetParam(data.DiagramParam);
		
		// skill
		if(data.DemonSkillData!=null)
		{
			// Builds one skill row; tapping it opens a PopupSkill for that row's skill with an
			// empty close callback.
			GameObject kirakiraObj = InstantiatePrefab(GetScript<UIGrid>("PGM_grid_skill").gameObject, "MajinDetails_ListItem_SkillParts");
			kirakiraObj.GetComponent<MajinDetails_ListItem_SkillParts>().Init(data.DemonSkillData, delegate(MajinDetails_ListItem_SkillParts item){
				var popup = PopupManager.Create<PopupSkill>("Popupskill");
				popup.Init(item.DemonSkillData,()=>{});
			});
			GetScript<UIGrid>("PGM_grid_skill").repositionNow=true;
		}
		
		// evolution
		if(data.IsEvolutionTree)
		{
			// Adds one evolution row per CN, starting with this part's own CN and following
			// GetBasePartsDataFromCN until it returns null. The row for the last CN is added
			// before the lookup ends the loop, so a chain A to B yields two rows.
			int nextCn = data.CN;
			while(true)
			{
				GameObject obj = InstantiatePrefab(GetScript<UIGrid>("PGM_grid_evolution").gameObject, "MajinDetails_ListItem_Evolution");
				obj.GetComponent<MajinDetails_ListItem_Evolution>().Init(nextCn);
				BRARIVEL.Net.Master.MstDemon.Parts nextParts = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN(nextCn);
				if(nextParts==null)
					break;
				nextCn = nextParts.CN;
			}
			GetScript<UIGrid>("PGM_grid_evolution").repositionNow=true;
		}
	}
	
	// shader差し替え
	void ChangeShader(GameObject root)
	{
		// Includes inactive renderers, sets every material's shader to the serialized one and
		// binds FillTexture to "_FillTex".
		foreach(var ren in root.GetComponentsInChildren<Renderer>(true))
		{
			foreach(var mate in ren.materials)
			{
				mate.shader = shader;
				mate.SetTexture("_FillTex", FillTexture);
			}
		}
	}
	
	// モデルがカメラの真ん中にくるように距離を調べる
	Vector3 LookAtCenter(GameObject root)
	{
		// Averages the bounds centers of active renderers; for example, centers (0,0,0) and
		// (2,4,0) give (1,2,0). With no active renderer, the root's own position is returned.
		Vector3 ret = Vector3.zero;
		int count = 0;
		foreach(var ren in root.GetComponentsInChildren<Renderer>(false))
		{
			Bounds bounds = ren.bounds;
			ret += bounds.center;
			count++;
		}
		if(count>0) {
			ret /= (float)count;
		} else {
			ret = root.transform.position;
		}
		return ret;
	}
	
	// モデルのサイズに合わせてカメラのサイズを調整
	float TargetScale(GameObject root)
	{
		// Each extreme takes a renderer's value while it is still 0 and is min/max-compared after
		// that. For example, one renderer spanning (-2,1) to (3,5) gives width 5 and height 4, so
		// the result is 5 * 0.8 = 4. With no active renderer the result is 0.
		float maxX=0,minX=0,maxY=0,minY=0;
		foreach(var ren in root.GetComponentsInChildren<Renderer>(false))
		{
			Bounds bounds = ren.bounds;
			if(maxX==0)	{ maxX = bounds.max.x; } else { maxX = Mathf.Max(maxX,bounds.max.x); }
			if(maxY==0)	{ maxY = bounds.max.y; } else { maxY = Mathf.Max(maxY,bounds.max.y); }
			if(minX==0)	{ minX = bounds.min.x; } else { minX = Mathf.Min(minX,bounds.min.x); }
			if(minY==0)	{ minY = bounds.min.y; } else { minY = Mathf.Min(minY,bounds.min.y); }
		}
		return Mathf.Max( maxX-minX, maxY-minY) * 0.8f;
	}
	
	void LateUpdate() {
		if(m_centerParts == null)
			return;
			
		// Converts the world-space model center into the camera parent's local space, then places
		// the camera 1000 units back from it along local z.
		var camPos = GetScript<Transform>("BookCamera").parent.InverseTransformPoint(LookAtCenter(m_centerParts));
		GetScript<Camera>("BookCamera").transform.localPosition = camPos + new Vector3(0,0,-1000f);
		GetScript<Camera>("BookCamera").orthographicSize = TargetScale(m_centerParts);
	}
}
