/*
 * Draws an on-screen debug overlay showing either managed memory statistics or a frame-rate
 * readout, picked by a menu button; that choice and an on/off toggle persist in PlayerPrefs and
 * are restored in Start. OnGUI draws the buttons and dispatches to DispMemoryInfo, which samples
 * the GC on each GUI pass and keeps running counters in fields so rates and collection intervals
 * can be derived between calls.
 */
using UnityEngine;
using System.Text;
using UnityEngine.Profiling;

public class Debug_DispMemoryInfo : MonoBehaviour
{
	/*
	 * Statistic Constants
	 */
	private float lastCollect = 0;
	private float lastCollectNum = 0;
	private float delta = 0;
	private float lastDeltaTime = 0;
	private int allocRate = 0;
	private int lastAllocMemory = 0;
	/// <summary>
	/// Starts far in the past so the first allocation-rate sample is taken on the first call.
	/// </summary>
	private float lastAllocSet = -9999;
	private int allocMem;
	private int collectAlloc = 0;
	private int peakAlloc = 0;
	
	private bool m_bDisable = false;
	private int m_iSelMenu = (int)EMenu.eMemory;
	private enum EMenu
	{
		eMemory = 0,
		eFPS,

		eEnumMax,
	}
	private string[] m_sMenuList = { "Memory", "FPS", "None" };


	void OnGUI()
	{
		if( GUI.Button(new Rect(5,5,110,25),"Dbg Info :"+ (m_bDisable ? "ON" : "OFF")) )
		{
			m_bDisable = !m_bDisable;
			PlayerPrefs.SetInt( "DEBUG_DISP", (m_bDisable ? 1 : 0) );
		}

		// When the toggle is set, only the toggle button is drawn.
		if(m_bDisable) return;

		// セレクトメニューボタンの表示
		if(GUI.Button( new Rect(120,5,75,25), m_sMenuList[ m_iSelMenu ]) )
		{
			m_iSelMenu++;
			// Cycles Memory, then FPS, then back, so this button never selects the "None" entry.
			if(EMenu.eEnumMax <= (EMenu)m_iSelMenu)
			{
				m_iSelMenu = (int)EMenu.eMemory;
			}
			PlayerPrefs.SetInt( "DEBUG_DISP_SELMENU", m_iSelMenu );
		}

		switch( (EMenu)m_iSelMenu )
		{
		case EMenu.eMemory:
			DispMemoryInfo();
			break;
		case EMenu.eFPS:
			// FPS
			GUI.Label( new Rect(10, 30, 1000, 200), ( 1f / Time.deltaTime ).ToString( "0.0" )  +" fps" );
			break;
		}
	}

	private void DispMemoryInfo()
	{
		int collCount = System.GC.CollectionCount(0);
		
		// A change in the generation-0 collection count marks a collection since the last call;
		// collectAlloc then takes the previous call's reading, the amount held just before it.
		if (lastCollectNum != collCount)
		{
			lastCollectNum = collCount;
			delta = Time.realtimeSinceStartup - lastCollect;
			lastCollect = Time.realtimeSinceStartup;
			lastDeltaTime = Time.deltaTime;
			collectAlloc = allocMem;
		}
		
		allocMem = (int)System.GC.GetTotalMemory(false);
		peakAlloc = allocMem>peakAlloc ? allocMem : peakAlloc;
		
		// Samples at most every 0.3 seconds, and a drop, as after a collection, keeps the old
		// rate. For example, 12,000,000 then 12,600,000 bytes gives allocRate 600,000, shown as
		// 0.6mb per interval.
		if (Time.realtimeSinceStartup - lastAllocSet > 0.3F)
		{
			int diff = allocMem - lastAllocMemory;
			lastAllocMemory = allocMem;
			lastAllocSet = Time.realtimeSinceStartup;
			
			if (diff >= 0)
			{
				allocRate = diff;
			}
		}
		StringBuilder sb = new StringBuilder();

		sb.Append("Currently allocated\t\t\t");
		sb.Append((allocMem/(1000000f)).ToString("0"));
		sb.Append("mb\n");
		sb.Append("Peak allocated\t\t\t\t");
		sb.Append((peakAlloc/(1000000f)).ToString("0"));
		sb.Append("mb (last\tcollect ");
		sb.Append((collectAlloc/(1000000f)).ToString("0"));
		sb.Append(" mb)\n");
		sb.Append("Allocation rate\t\t\t\t");
		sb.Append((allocRate/(1000000f)).ToString("0.0"));
		sb.Append("mb\n");
		sb.Append("Collection frequency\t\t");
		sb.Append(delta.ToString("0.00"));
		sb.Append("s\n");
		sb.Append("Last collect delta\t\t\t");
		sb.Append(lastDeltaTime.ToString("0.000"));
		sb.Append("s (");
		sb.Append((1f/lastDeltaTime).ToString("0.0"));
		sb.Append(" fps)\n");
		sb.Append("memsize              \t\t   ");
		sb.Append(SystemInfo.systemMemorySize.ToString()+"mb");
		sb.Append("\n");
		sb.Append("memsize gra       \t\t   ");
		sb.Append(SystemInfo.graphicsMemorySize.ToString()+"mb");
		sb.Append("\n");
		sb.Append("heapsize             \t\t   ");
		
		// Heap size divides by 1024*1024 per mb, while the lines above divide by 1,000,000.
		float f2 = (float)Profiler.usedHeapSize/(1024*1024);
		sb.Append(f2.ToString("F4"));
		sb.Append("mb\n");
		
		GUI.Box(new Rect(5,35,310,310), string.Empty );
		GUI.Label(new Rect(10,40,310,310), sb.ToString() );
	}

	private void InfoWindow (int wndID)
	{
		// セレクトメニューの表示
		string[]     menuList    = { "Memory", "FPS", "None" };
		m_iSelMenu = GUI.SelectionGrid( new Rect(10, 25, 300, 25), m_iSelMenu, menuList, 3 );
		switch(m_iSelMenu)
		{
		case 0:
			DispMemoryInfo();
			break;
		case 1:
			// FPS
			break;
		case 2:
			break;
		}

		GUI.DragWindow ();
	}
	
	// Use this for initialization
	void Start ()
	{
		m_bDisable  = (1 <= PlayerPrefs.GetInt( "DEBUG_DISP", 0 )) ? true : false;
		m_iSelMenu = PlayerPrefs.GetInt( "DEBUG_DISP_SELMENU", 0 ); 
	}
}
