/*
 * Captures 3D unit models into 256x256 textures, one index at a time. The two capture methods set
 * up the requests and enable the camera. Update asks Battle3DMain to build the model for the
 * current index, then counts frames while waiting. OnPostRender waits for at least three counted
 * frames, then copies the rendered pixels into that index's texture, notifies the list item and
 * advances. When the index reaches m_maxCount, Update disables the camera and resets the state.
 */
using UnityEngine;

public class BattleUIBookMajin : MonoBehaviour {


	private bool	m_request = false;
	public	Battle3DMain	m_3dMain = null;
	public BattleResourceCtrl	m_resourceCtrl = null;
	public Camera m_camera = null;
	public int m_counter = 0;

	private int m_maxCount = GameDefine.cDeckUnitMaxNum;

	private int m_count = 0;

	private bool m_bReqWait = false;

	public Texture2D[] m_majinTexture = new Texture2D[GameDefine.cDeckUnitMaxNum];

	public class CaptureData
	{
		public BattleUISummonListItem	listItem = null;
		public Majin					majin = null;
	}

	
	private CaptureData[] m_requestList = new CaptureData[GameDefine.cDeckUnitMaxNum];

    // Use this for initialization
    void Start () {
		for( int i= 0; i < GameDefine.cDeckUnitMaxNum; i++ ){
			m_majinTexture[i] = new Texture2D(256,256,TextureFormat.RGBA32,false);
			m_majinTexture[i].wrapMode = TextureWrapMode.Clamp;  
			m_majinTexture[i].filterMode = FilterMode.Point;  
		}
		
		m_camera.enabled = false;
	}
	
	void Update(){
		if( m_request ){
			//リクエスト.
			if( !m_bReqWait ){
				if( m_count < m_maxCount ){
					if( m_requestList[m_count] != null ){
						// The model is built from TempDemonData when it is present, and otherwise
						// from the Majin itself.
						if(   m_requestList[m_count].majin.TempDemonData != null  )
						{
							//2014/12/05 欠片仲間のリクエスト作成対応
                            m_3dMain.CreateCaptureModel(m_requestList[m_count].majin.TempDemonData);
                        }
						else{
							//通常の使役仲間のリクエスト作成
							m_3dMain.CreateCaptureModel( m_requestList[m_count].majin );
						}
						m_bReqWait = true;
					}else{
						// Null requests are skipped without a capture.
						m_count++;
					}
				}else{
					m_request = false;
					m_bReqWait = false;
					m_count = 0;
					m_counter = 0;
					m_camera.enabled = false;
				}
			}else{
				m_counter++;
			}
		}
	}

	public void CaptureMajinModel(CaptureData[] majinList) {
		m_3dMain.ResetCapture();
		m_requestList = majinList;
		m_request = true;
		m_bReqWait = false;
		m_count = 0;
		m_maxCount = majinList.Length;
		m_camera.enabled = true;
		m_counter = 0;
	}

	/// <summary>
	/// Only slot idx is captured: with idx 2, m_count starts at 2 and m_maxCount is 3, so one
	/// capture runs and then the request ends.
	/// </summary>
	public void CaptureMajinModelByIndex(CaptureData majinList, int idx) {
		m_3dMain.ResetCapture();
		m_requestList[idx] = majinList;
		m_request = true;
		m_bReqWait = false;
		m_count = idx;
		m_maxCount = idx + 1;
		m_camera.enabled = true;
		m_counter = 0;
	}

	void OnPostRender(){
		if( m_bReqWait ){
			if( m_counter >= 3 ){
				// ReadPixels copies from the active render target starting at its bottom-left
				// corner into the texture of the current index.
				m_majinTexture[m_count].ReadPixels(new Rect(0, 0, 256, 256), 0, 0);  
				m_majinTexture[m_count].Apply();
				if( m_requestList[m_count].listItem != null )
				{
					m_requestList[m_count].listItem.EndCapture();
				}
				m_bReqWait = false;
				m_count++;
				m_counter = 0;
			}
		}
	}

}
