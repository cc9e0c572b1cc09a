/*
 * Draws a three-axis status triangle as a mesh. Point 0 is the centre and points 1 to 3 are the
 * axis ends, whose resting positions Awake caches. SetParam moves each axis point toward its end
 * and rebuilds the mesh from the four positions.
 */
using UnityEngine;

public class StatusDiagramTriangle : MonoBehaviour
{

	#region DIAGRAM

	public enum EDiagramData
	{
		eNEURO,
		eSPEED,
		eARMOR,
		eNUM,
	}



	#endregion

	public MeshFilter m_meshFilter;
	public GameObject[] m_point;

	int scParamMax = 5000;
	Mesh mesh;
	Vector3[] m_pointPos = new Vector3[4];

	string[] cWeaponDiagramList = {
			"WeaponDiagram_HP",
			"WeaponDiagram_DEF",
			"WeaponDiagram_ATK",
	};

	public void SetParam(int[] param)
	{
		Vector3[] pos = new Vector3[4];
		pos[0] = new Vector3(0, 0, 0);
		for(int i = 0; i < 3; i++)
		{
			Vector3 a = m_pointPos[0];
			Vector3 b = m_pointPos[i + 1];

			// Vector3.Lerp clamps the fraction to 0..1. A value of 2500 against a maximum of 5000
			// lands halfway along the axis, and anything at or above the maximum sits on the axis
			// end.
			float vv = (float)param[i] / LevelDefineManager.GetInt(cWeaponDiagramList[i]);
			var c = Vector3.Lerp(a, b, vv);

			pos[i + 1] = c;
			m_point[i + 1].transform.localPosition = c;
		}

		mesh.vertices = pos;
		mesh.uv = new[] {
			new Vector2( 0, 0 ),
			new Vector2( 1, 0 ),
			new Vector2( 1, 1 ),
			new Vector2( 0, 1 ),
		};

		// Three triangles fan out from the centre vertex 0, one between each pair of axis points.
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 1 };

		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		m_meshFilter.sharedMesh = mesh;

	}


	void Awake () 
	{
		mesh = new Mesh();
		for (int i = 0; i < 4; i++)
		{
			// The ends are cached once so that SetParam always measures from the original
			// positions. Reading the moved points instead would shrink the triangle on every call.
			m_pointPos[i] = m_point[i].transform.localPosition;
		}
	}
}
