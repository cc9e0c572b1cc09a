using UnityEngine;

public class AdvDiveMovieEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	// イベント名のメソッドが実行される 状態管理の変数で処理分岐できる
	void Event_Start(AnimationEvent obj) {
		}
	void Event_Equip(AnimationEvent obj) {
		}
	void Event_Dive(AnimationEvent obj) {
		}
	void Event_Return(AnimationEvent obj) {
		}
	void Event_Remove(AnimationEvent obj) {
	}
}
