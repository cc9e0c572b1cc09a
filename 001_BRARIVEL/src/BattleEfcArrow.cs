/*
 * Drives an arrow effect whose size and rotation come from a node offset and which flashes by
 * scrolling its material's texture vertically. SetArrowScale picks the player or enemy material
 * and sets up the delays. Update then cycles through three phases: a short hold at offset 1, an
 * optional delay at offset 0, and a scroll that jumps back to 1 each time the offset falls below
 * cUVAnimTh.
 */
using UnityEngine;


public class BattleEfcArrow : MonoBehaviour
{
		public  GameObject m_objArrowEfc;
   		public    Material[]     m_materials;

		
		protected Material   m_efcMaterial;
		protected Color      m_colorMain;

		protected static readonly string cEfcColorName = "_TintColor";

		public int m_countFlashing = 3;
		public float m_timeFlashing = 1.0f;

		protected float m_timeOnFlashing = 1.0f;

		protected float cUVAnimTh = 0.35f;

		
		protected float m_stopTimer   = 0.2f;
		protected float m_stop   = 0.2f;
		protected float m_time;
		protected Vector2   m_offset;
		protected int       m_count;
		protected Battle.ESummonerType  m_summoner;
		protected float		m_delayTimer;
		protected float		m_setDelayTime;

		public bool	IsDispCount
		{
			get;
			set;
		}

		void Start()
		{
			m_efcMaterial = m_objArrowEfc.GetComponent<Renderer>().material;
			IsDispCount = true;
			// Example: 1 s over 3 flashes gives 0.333 s per flash, and dividing by 0.35 gives
			// about 0.952 s for the offset to fall by 1.
			m_timeOnFlashing  = (float)m_timeFlashing / (float)m_countFlashing;
			//UVアニメする部分のみ猶予時間を考慮する
			m_timeOnFlashing /= cUVAnimTh;
			
			m_offset = m_efcMaterial.GetTextureOffset("_MainTex");
			
			m_count = 0;
			
			m_efcMaterial.SetTextureOffset("_MainTex", new Vector2(m_offset.x, 0.0f));
		}


		void Update()
		{
			m_offset.y -= Time.deltaTime / m_timeOnFlashing;

			// Hold phase: it lasts while m_stopTimer is below m_stop, with the offset pinned at 1.
			// m_offset.y keeps falling during the hold, so the scroll resumes below 1.
			if( m_stopTimer + Time.deltaTime < m_stop)
			{
				m_efcMaterial.SetTextureOffset("_MainTex", new Vector2(m_offset.x, 1.0f));
				m_stopTimer += Time.deltaTime;
			}
			else if (m_delayTimer + Time.deltaTime < m_setDelayTime)
			{
				// Delay phase: it counts m_delayTimer up to m_setDelayTime, with the offset at 0
				// and the flash count reset. Once the flash limit is passed, m_delayTimer goes
				// back to 0, so a full delay follows.
				m_count = 0;
				m_efcMaterial.SetTextureOffset("_MainTex", new Vector2(m_offset.x, 0.0f));
				m_delayTimer += Time.deltaTime;
			}
			else
			{
				if (m_offset.y < cUVAnimTh)
				{
					m_count++;
					// m_count starts at 0, so with a limit of 3 the fourth wrap clears the display
					// flag and restarts the delay.
					if (m_count > m_countFlashing)
					{
						IsDispCount = false;
						m_delayTimer = 0.0f;
					}

					m_offset.y = 1.0f;
					m_stopTimer = 0;
				}
				m_efcMaterial.SetTextureOffset("_MainTex", m_offset);
			}

		}
		
		public void SetArrowScale(SNodePos nodeScale, Battle.ESummonerType summoner ,int delayCount = 0, int firstDelayCount = 0)
		{
			float dist = Mathf.Sqrt (nodeScale.row * nodeScale.row + nodeScale.column * nodeScale.column);

			float val = 0.0f;
			// Both branches give dist. Example: row 3, column 4 gives dist 5, a scale of (5, 1,
			// 3.33) and an angle of Atan2(3, -4), about 143.13 degrees.
			val = (nodeScale.column > 0)? dist : dist;
			val *= 2.0f/3.0f;

			m_objArrowEfc.transform.localScale = new Vector3(dist,1.0f,val);

	        var angle = Mathf.Atan2(nodeScale.row, - nodeScale.column);
	        angle *= Mathf.Rad2Deg;
	        gameObject.transform.localEulerAngles = new Vector3(0, 0, angle);

			m_summoner = summoner;

			// m_materials needs at least two entries: index 0 for any non-enemy summoner, index 1
			// for the enemy.
			m_objArrowEfc.GetComponent<Renderer>().material = ( summoner != Battle.ESummonerType.eEnemy )
																				? m_materials[0] : m_materials[1];

			m_efcMaterial = m_objArrowEfc.GetComponent<Renderer>().material;
			m_offset = m_efcMaterial.GetTextureOffset("_MainTex");
			m_count = 0;
			// The counts are used as seconds. Because firstDelayCount preloads the timer, the
			// first delay lasts delayCount minus firstDelayCount seconds.
			m_setDelayTime = delayCount * 1;
			m_delayTimer = firstDelayCount * 1;

			}
}
