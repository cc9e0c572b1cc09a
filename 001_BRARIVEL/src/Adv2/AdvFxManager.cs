/*
 * Spawns adventure effects from asset bundles and tracks them by effect id and owner id. CreateFx
 * looks up the effect's name, type and lifespan in AdvFxDefineManager by index. It then
 * instantiates the prefab, sets its layers, shaders, parent and position, and records an AdvFx tag
 * in m_listFx. DeleteFx and IsAliveFx search that list for matching id pairs.
 * SetActiveBillboardEffect toggles every billboard effect through their shared root.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvFxManager
	 *			演出時に使用するFXの管理を行う
	 */
	//=============================================================================
	public class AdvFxManager : MonoBehaviour
	{
		// FXタイプごとに設定するレイヤー名
		private readonly string[] cFxLayer = { "HITOBJ", "2DUI" };

		// プロパティ
		public Transform RootBillboard { get { return m_rootBillboard; } set { m_rootBillboard = value; } }


		#region メンバ変数

		// 表示済みFx管理リスト
		private	List<AdvFx>	m_listFx = new List<AdvFx>();
		/// <summary>
		/// Parent for billboard effects; if it is unassigned, those effects end up at the scene
		/// root.
		/// </summary>
		private Transform m_rootBillboard;

		#endregion メンバ変数


		#region 生成

		// 生成
		public void CreateFx(int fxID, int objID, Vector3 localPos, Transform parent)
		{
			// fxID is the row index in the AdvFxDefineManager table. An index past the table gives
			// an empty name plus the default type and lifespan.
			int type = fxID;

			// エフェクトデータを取得する
			string path = "Adv2/Effect/" + AdvFxDefineManager.GetFxNameByIndex(type);
			
			AssetBundleManager.GetAssetSync(path, 
											(Object asset, bool isError) =>
											{
												if (isError)
												{
													return;
												};
						
												if (asset == null) {
													return;
												}
						
												GameObject prefab = Instantiate(asset) as GameObject;
												EFxType fxType = AdvFxDefineManager.GetFxTypeByIndex(type);
												EFxLifeSpan lifeSpan = AdvFxDefineManager.GetFxLifeSpanByIndex(type);

												// エフェクトが使用するLayerを設定する
												var renderers = prefab.GetComponentsInChildren<Renderer>();
												foreach (var renderer in renderers) {
													// The EFxType value indexes cFxLayer, so the type's
													// enum value picks the layer name.
													renderer.gameObject.layer = LayerMask.NameToLayer(cFxLayer[(int)fxType]);
												}

												// パーティクルの中に入っているマテリアルのシェーダ情報を回復させる
												var particles = prefab.GetComponentsInChildren<ParticleSystem>();
												foreach (var particle in particles) {
													Material[] paricleMaterials = particle.GetComponent<Renderer>().materials;

													foreach (var mate in paricleMaterials) {
														// 現在設定されているシェーダの名前を名前指定でシェーダを作り直す
														string shaderName = mate.shader.name;
														// Looks up the shader by the same name and assigns
														// it, so the material uses the runtime's shader of
														// that name. If none is found, the old shader stays
														// and a warning is logged.
														Shader shader = Shader.Find(shaderName);

														if (shader != null) {
															mate.shader = shader;
														} else {
															Dbg.LogWarning(EDbgTag.eSystem, "unable to refresh shader: " + shaderName + " in material " + mate.name);
														}
													}
												}

												// fx親設定
												if (fxType == EFxType.eObject)
												{
													// Effects of other types are not reparented and stay
													// at the scene root.
													prefab.transform.parent = parent;
												}
												else if (fxType == EFxType.eBillboard)
												{
													prefab.transform.parent = RootBillboard;
												}

												// ライフスパン1(アニメ終了時に実態削除)の場合、パーティクルにOneShotEffect追加
												if (lifeSpan == EFxLifeSpan.eAnimEnd)
												{
													// アニメ終了時に削除用にコンポーネントを追加
													var endAnim = prefab.AddComponent<OneShotEffect>();
													// Uses the ParticleSystem on the prefab's root
													// object.
													endAnim.m_ParticleEffect = prefab.GetComponent<ParticleSystem>();

													// 不要になったら削除されるようにライフタイムを設定する
													endAnim.m_LifeTime = 20.0f;
												}

												// ローカル座標設定
												prefab.transform.localPosition = new Vector3( localPos.x, localPos.y, localPos.z);

												// 管理リストに追加
												AdvFx objfx = prefab.AddComponent<AdvFx>();
												// The same id pair may be registered several times;
												// DeleteFx removes all of them.
												objfx.FxID = fxID;
												objfx.ObjID = objID;
												m_listFx.Add(objfx);
											},
											false);
		}

		// 削除
		public void DeleteFx( int fxID, int objID )
		{
			// Matches are collected first because removing items from m_listFx while enumerating
			// it would throw.
			List<AdvFx>	delList = new List<AdvFx>();

			foreach( AdvFx fx in m_listFx ) {
				// Entries whose object was destroyed elsewhere compare equal to null, so they are
				// skipped and remain in the list.
				if (fx != null && fx.FxID == fxID && fx.ObjID == objID) {
					delList.Add( fx );
				}
			}

			foreach( AdvFx fx in delList ) {
				m_listFx.Remove( fx );
				Destroy( fx.gameObject );
			}
			delList.Clear();
		}

		// ビルボードのエフェクトのアクティブをまとめて設定
		public void SetActiveBillboardEffect(bool active)
		{
			if( m_rootBillboard == null )	return;
			// Toggling the root hides or shows every effect parented to it at once.
			m_rootBillboard.gameObject.SetActive(active);
		}

		#endregion 生成
		

		// fxIDの演出が再生中か
		public bool	IsAliveFx( int fxID, int objID )
		{
			foreach( AdvFx fx in m_listFx ) {
				// True while at least one matching effect object still exists.
				if( fx != null && fx.FxID == fxID && fx.ObjID == objID ) {
					return true;
				}
			}
			return false;
		}
	}
}
