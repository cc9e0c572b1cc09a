using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

namespace Mission
{
	/// <summary>
	/// 基底クラス.
	/// </summary>
	public class ScriptBase : MonoBehaviour
	{
		/// <summary>
		/// ログ表示.
		/// </summary>
		private bool	m_bOpenLog	= false;
		public bool	IsOpenLog	{ get { return m_bOpenLog; } }

		/// <summary>
		/// ログ表示設定.
		/// </summary>
		/// <param name="sw"></param>
		private void SwitchDispLog( bool sw )
		{
			m_bOpenLog	= sw;
		}
		/// <summary>
		/// bes.
		/// </summary>
		public MissionManager	Manager { get; set; }

		/// <summary>
		/// 
		/// </summary>
		public bool				IsEnd	{ get; set; }

		/// <summary>
		/// パラメータが存在するか.
		/// </summary>
		/// <param name="param"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected bool IsExistParam( string[] param, int index )
		{
			// Reports whether the index is in range. An empty string still counts as present.
			return param.Length > index ? true : false;
		}

		/// <summary>
		/// stringを取得.
		/// </summary>
		/// <param name="param"></param>
		/// <param name="index"></param>
		/// <param name="org"></param>
		/// <returns></returns>
		protected static string GetParam( string[] param, int index, string org = "" )
		{
			// Falls back to org when the index is out of range or the value is empty.
			if (param.Length > index && !string.IsNullOrEmpty (param [index])) {
				return param [index];
			}
			return org;
		}

		/// <summary>
		/// intを取得.
		/// </summary>
		/// <param name="param"></param>
		/// <param name="index"></param>
		/// <param name="org"></param>
		/// <returns></returns>
		protected static int GetInt( string[] param, int index, int org = -1 )
		{
			int value = -1;
			if (param.Length > index && !string.IsNullOrEmpty (param [index])) {
				// Text that cannot be parsed gives 0, not org. A missing or empty value gives org.
				int.TryParse (param [index], out value);
				return value;
			}
			return org;
		}

		/// <summary>
		/// floatを取得.
		/// </summary>
		/// <param name="param"></param>
		/// <param name="index"></param>
		/// <param name="org"></param>
		/// <returns></returns>
		protected static float GetFloat( string[] param, int index, float org = 0.0f )
		{
			float value = -1.0f;
			if (param.Length > index && !string.IsNullOrEmpty (param [index])) {
				// Text that cannot be parsed gives 0, not org.
				float.TryParse (param [index], out value);
				return value;
			}
			return org;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void Awake()
		{
			// Commands are added onto the MissionManager's GameObject, which is where this lookup
			// finds the manager.
			Manager = GetComponent<MissionManager>();
			IsEnd = false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public virtual void Init( string[] data, bool skip )
		{
			// The base command ends at once when it is initialised.
			IsEnd = true;
		}

		/// <summary>
		/// 
		/// </summary>
		protected virtual void Update()
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void SwitchLog( bool disp )
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void Skip()
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void BlockDisp()
		{
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		protected virtual void End()
		{
			IsEnd = true;
			// The component is destroyed at the end of this frame, so the manager must check IsEnd
			// and not the reference.
			Destroy( this );
		}
	}
}
