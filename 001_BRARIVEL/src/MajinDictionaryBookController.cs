/*
 * Book controller for the dictionary. It shows or hides the two arrow buttons from the current
 * page index and keeps that index between 0 and m_pagenum as pages turn. The left arrow turns back
 * and the right arrow turns forward, each only when the index has room to move.
 */
using UnityEngine;

public class MajinDictionaryBookController : BookController
{
	[SerializeField] private GameObject			m_arrowLeftBtn;
	[SerializeField] private GameObject			m_arrowRightBtn;

	/// <summary>
	/// Only looks up the scene's InputManager.
	/// </summary>
	protected override void Start() {
		
		m_inputMng = FindObjectOfType(typeof(InputManager)) as InputManager;
	}
	
	// Update is called once per frame
	protected override void Update () {
		
		// The left arrow is visible while m_nowpage is below m_pagenum, and the right arrow while
		// it is above 0.
		if (m_nowpage < m_pagenum)
		{
			m_arrowLeftBtn.SetActive(true);
		}
		else
		{
			m_arrowLeftBtn.SetActive(false);
		}
		
		if (m_nowpage > 0)
		{
			m_arrowRightBtn.SetActive(true);
		}
		else
		{
			m_arrowRightBtn.SetActive(false);
		}
		
		OnTurnPage();
	}
	
	//ページをめくる直前に一度だけ呼ばれる
	protected override void PreTurnPage()
	{
		
	}
	
	//ページを次にめくるたびに呼ばれる
	protected override void PostPageNext()
	{
		// Clamped so the index never passes m_pagenum; PostPageBack clamps at 0 the same way.
		if (m_nowpage < m_pagenum)
		{
			m_nowpage++;
		}
	}
	
	//ページを戻すたびに呼ばれる
	protected override void PostPageBack()
	{
		if (m_nowpage > 0)
		{
			m_nowpage--;
		}
	}
	
	//-------------------------------
	//　ボタンイベント
	//-------------------------------
	public void OnArrowLeftBtn()
	{
		//ページを戻す
		if(m_nowpage<m_pagenum){
			StartCoroutine(PlayPageAnim(false));
		}
	}
	
	public void OnArrowRightBtn()
	{
		//ページを送る
		if(m_nowpage>0){
			StartCoroutine(PlayPageAnim(true));
		}
	}
}
