/*
 * Draws a six-spoke radar diagram as a fan mesh. Awake creates the mesh and records the rest
 * positions of the m_point objects: entry 0 is the centre and entries 1 to 6 are the spoke ends.
 * Each SetParam overload moves vertex and marker i+1 part way from the centre toward spoke end
 * i+1, then rebuilds the mesh. Awake must run first, since SetParam uses both the mesh and the
 * recorded positions.
 */
using UnityEngine;

public class BattleUISummonDiagram : MonoBehaviour 
{
	public enum EDiagramData
	{
		eNEURO		= 0,
		eSPEED		= 1,
		eIMMUNITY	= 2,
		eSIGHTING	= 3,
		eARMOR		= 4,
		eTEST		= 5,
		eNUM		= 6
	}
	public MeshFilter	m_meshFilter;
	public GameObject[] m_point;

	private Mesh		mesh;
	/// <summary>
	/// This is the parameter value that puts a point at its spoke end; a value of 1250 gives a rate
	/// of 0.5, which is halfway.
	/// </summary>
	private int			scParamMax	= 2500;

	/// <summary>
	/// m_point needs exactly seven entries, because Awake copies each one into this array and
	/// SetParam reads and moves entries up to index 6.
	/// </summary>
	private Vector3[]		m_pointPos		= new Vector3[7];

	public void SetParam( int[] param )
	{
		Vector3[] vertices		= new Vector3[7];
		vertices[0]				= new Vector3(0,0,0);
		for(int i = 0; i < (int)EDiagramData.eNUM; ++i)
		{
			// Entries past the end of param are skipped, which leaves that vertex at the origin
			// and its marker where it was.
			if( param.Length <= i )
			{
				continue;
			}

			Vector3 fixPos			= m_pointPos[(int)EDiagramData.eNEURO];
			Vector3 targetPos		= m_pointPos[i+1];
			// Vector3.Lerp clamps the rate to 0..1, so a value above scParamMax stops at the spoke
			// end and a negative value stays at the centre.
			float		lerpRate	= (float)param[i]/(float)scParamMax;
			Vector3 dest			= Vector3.Lerp( fixPos, targetPos, lerpRate );
			vertices[i+1]			= dest;
			m_point[i+1].transform.localPosition = dest;
		}

		
		
		mesh.vertices = vertices;
		
		mesh.uv = new Vector2[] 
		{
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(1,1),
			new Vector2(0,1),
			new Vector2(0,1),
			new Vector2(0,0),
			new Vector2(1,0)
		};
		
		// Six triangles fan out from vertex 0, and the last one closes from spoke 6 back to spoke
		// 1.
		mesh.triangles = new int[] 
		{ 
			0, 1, 2, // 正面1
			0, 2, 3, // 正面2
			0, 3 ,4,
			0, 4 ,5,
			0, 5,6,
			0, 6,1 
		};
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		m_meshFilter.sharedMesh = mesh;
	}

	public void SetParam( float[] param )
	{
		Vector3[] vertices		= new Vector3[7];
		vertices[0]				= new Vector3(0,0,0);
		for(int i = 0; i < (int)EDiagramData.eNUM; ++i)
		{
			if( param.Length <= i )
			{
				continue;
			}
			
			Vector3 fixPos			= m_pointPos[(int)EDiagramData.eNEURO];
			Vector3 targetPos		= m_pointPos[i+1];
			// This overload takes the value as a ready 0..1 rate without dividing by scParamMax;
			// Lerp still clamps it.
			float	lerpRate		= param[i];
			Vector3 dest			= Vector3.Lerp( fixPos, targetPos, lerpRate );
			vertices[i+1]			= dest;
			m_point[i+1].transform.localPosition = dest;
		}

		mesh.vertices = vertices;

		mesh.uv = new Vector2[] 
		{
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(1,1),
			new Vector2(0,1),
			new Vector2(0,1),
			new Vector2(0,0),
			new Vector2(1,0)
		};
		
		mesh.triangles = new int[] 
		{ 
			0, 1, 2, // 正面1
			0, 2, 3, // 正面2
			0, 3 ,4,
			0, 4 ,5,
			0, 5,6,
			0, 6,1 
		};
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		m_meshFilter.sharedMesh = mesh;
	}

	void Awake()
	{
		mesh = new Mesh();

		for(int i = 0; i < m_point.Length; ++i)
		{
			m_pointPos[i] = m_point[i].transform.localPosition;
		}
	}
}
