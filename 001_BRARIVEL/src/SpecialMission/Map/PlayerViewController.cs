/*
 * Moves the player marker between spots of a View_CoopMap. Init supplies the map view and the
 * stick prefab, and SetSpot places the marker at once. MoveStart runs Move, which slides out a
 * stick pointing from the current spot toward the target, moves the marker with its own
 * TweenPosition over one second, then pulls the stick back, destroys it and fires the callback.
 * Move starts from CurrentSpotId, which only SetSpot changes. A new MoveStart stops any running
 * move, and the stopped move's callback never fires.
 */
using System.Collections;
using UnityEngine;
using BRARIVEL.Net;
using Master = BRARIVEL.Net.Master;


namespace SpecialMission
{
	namespace Map
	{
		/// <summary>
		/// プレイヤー管理クラス
		/// </summary>
		public class PlayerViewController : UIBase
		{
			/// <summary>移動アニメーションを行っている短冊用コルーチン</summary>
			private IEnumerator moveCoroutine = null;

			/// <summary>経路表示用の短冊</summary>
			private GameObject goStick = null;
			
			/// <summary>マップ描画クラス</summary>
			private View_CoopMap mapView = null;

			/// <summary>経路表示用の短冊を作るもとになるプレハブ</summary>
			private GameObject stickPrefab = null;

			/// <summary>
			/// 現在のプレイヤーが居るスポットIDを取得設定する
			/// ※スポットIDはマップデータ内のスポットIDと紐付いているIDで、
			/// 　スポット上での役割の異なるロケーションは同一マップ上では
			/// 　同一のIDを持っている
			/// </summary>
			/// <value>The current spot identifier.</value>
			public int CurrentSpotId { get; private set; }
		
			private void Awake()
			{
				this.moveCoroutine = null;
				this.goStick = null;

				// 一つ目の子供としてStickRootというゲームオブジェクトを作る
				GameObject root_obj = new GameObject("StickRoot");
				// StickRoot sits at the marker's origin with no rotation or scaling, so rotating
				// it later only turns the stick around the marker.
				root_obj.transform.parent = this.transform;
				root_obj.transform.localPosition = Vector3.zero;
				root_obj.transform.localRotation = Quaternion.identity;
				root_obj.transform.localScale = Vector3.one;
			}
		
			public void Init(View_CoopMap map, GameObject _stickPrefab)
			{
				this.mapView = map;
				this.stickPrefab = _stickPrefab;
			}
		
			public void SetSpot(int spotId)
			{
				this.CurrentSpotId = spotId;
				if( this.mapView != null ) {
					Spot spot = this.mapView.GetSpotWithSpotId( this.CurrentSpotId );
					if( spot != null ) {
						// Without a map view or a matching spot, the id still changes but the
						// marker stays where it is.
						this.transform.localPosition = this.mapView.GetSpotPos( spot.Data.Location );
					}
				}
			}
		
			public void MoveStart( int spotId, System.Action finishedCallback )
			{
				if( this.moveCoroutine != null ) {
					// Stopping mid-move leaves the marker and any stick where they are; a leftover
					// stick is reused by the next move.
					StopCoroutine( this.moveCoroutine );
				}
				this.moveCoroutine = Move( this.CurrentSpotId , spotId, finishedCallback );
				StartCoroutine( this.moveCoroutine );
			}
		
			/// <summary>
			/// 移動アニメーションを行っているコルーチン
			/// 実際に移動しているモジュールはTweenPositionで
			/// 指定した時間単位で目的地まで移動するように細工をしております
			/// </summary>
			private IEnumerator Move( int fromSpotId, int toSpotId, System.Action finishedCallback )
			{
				Vector3 startPos = Vector3.zero;
				Vector3 endPos = Vector3.zero;
				// Positions stay at Vector3.zero when the view or a spot is missing.
				if( this.mapView != null ) {
					Spot spot = this.mapView.GetSpotWithSpotId( fromSpotId );
					if( spot != null ) {
						startPos = this.mapView.GetSpotPos( spot.Data.Location );
					}
					spot = this.mapView.GetSpotWithSpotId( toSpotId );
					if( spot != null ) {
						endPos = this.mapView.GetSpotPos( spot.Data.Location );
					}
				}
				//短冊生成とアニメーション
				yield return StartCoroutine( this.Move_AppearStick(startPos, endPos) );
				
				// アニメーション処理
				TweenPosition tween = GetComponent<TweenPosition>();
				tween.from = startPos;
				tween.to = endPos;
				tween.ResetToBeginning();
				// The duration is set before playing, and the wait loop below relies on the tween
				// disabling itself once it reaches its end.
				tween.duration = 1.0f;
				tween.PlayForward();
				while( tween.enabled == true ) {
					yield return null;
				}
				yield return StartCoroutine( this.Move_DisappearStick() );
				
				// Cleared before the callback, so a MoveStart called from the callback finds no
				// move to stop.
				this.moveCoroutine = null;
				// 移動終了をコールバック関数で通知を返す
				if( finishedCallback != null ) {
					finishedCallback();
				}
			}
		
			/// <summary>
			/// 短冊を出すアニメーション
			/// </summary>
			private IEnumerator Move_AppearStick(Vector3 start, Vector3 end)
			{
				if( this.goStick == null && this.stickPrefab != null ) {
					Transform rootTransform = GetScript<Transform>("StickRoot");
					if( rootTransform == null ) {
						GameObject go = new GameObject("StickRoot");
						go.transform.parent = this.transform;
						rootTransform = go.transform;
					}
					this.goStick = InstantiatePrefab( rootTransform.gameObject, this.stickPrefab );
				}
				if( this.goStick != null ) {
					// 始点と終点の位置関係から、回転角を求める
					float angle = 0;
					// Measures the angle from straight up to the direction of travel, from 0 to
					// 180, and mirrors it when the target lies to the right. A move along +x gives
					// 90 and then 270, while a move along -x stays at 90, so the parent's local up
					// points at the target.
					angle = Vector3.Angle( new Vector3(0,1,0), end-start );
					if( start.x < end.x ) {
						angle = 360-angle;
					}
					this.goStick.transform.parent.eulerAngles = new Vector3(0,0,angle);
					
					TweenPosition tween = this.goStick.GetComponent<TweenPosition>();
					// Slides the stick out from 65 units below its parent to the tween's preset
					// end point.
					tween.from = new Vector3(0,-65,0);
					tween.ResetToBeginning();
					tween.PlayForward();
					while( tween.enabled == true ) {
						yield return null;
					}
				}
			}
		
			/// <summary>
			/// 短冊を引っ込めるアニメーション
			/// </summary>
			private IEnumerator Move_DisappearStick()
			{
				if( this.goStick != null ) {
					TweenPosition tween = this.goStick.GetComponent<TweenPosition>();
					// Reversing runs toward the from value, so the stick retracts to 1034 units
					// below its parent before it is destroyed.
					tween.from = new Vector3(0,-1034,0);
					tween.PlayReverse();
					while( tween.enabled == true ) {
						yield return null;
					}
					GameObject.Destroy(this.goStick);
					this.goStick = null;
				}
			}
		}
	}
}
