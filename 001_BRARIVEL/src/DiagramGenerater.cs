/*
 * Draws a radar chart. SetParam turns an array of values into a fan-shaped mesh around a centre
 * vertex and puts a marker object at each tip. ClearParam empties the mesh and removes the
 * markers. Both briefly enable RenderCamera so that it renders the change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiagramGenerater : UIBase
{
    /// <summary>
	/// 拡大率
	/// </summary>
	public float Scale;

	/// <summary>
	/// 頂点オブジェクトのプレハブ
	/// </summary>
	public GameObject PointPrefab;

	/// <summary>
	/// レーダー表示用のメッシュフィルター
	/// </summary>
	public MeshFilter MeshFilter;

    public Camera RenderCamera;

    /// <summary>
	/// レーダー表示のパラメータをセットする
	/// </summary>
	/// <param name="paramList">パラメータのリスト</param>
	public void SetParam(float[] paramList)
    {
        List<Vector2> uvList = new List<Vector2>();
        List<Vector3> posList = new List<Vector3>();
        List<int> indexList = new List<int>();
        
        uvList.Add(new Vector2(0f, 0f));
        posList.Add(new Vector3(0f, 0f, 0f));

        // Each value is capped at 1 and placed at angle 360/n × i, measured clockwise from
        // straight up, because x uses sine and y uses cosine. With four values and Scale 100, a
        // value of 0.5 at i = 1 sits at (50, 0).
        for (int i = 0; i < paramList.Length; i++)
        {
            float data = Mathf.Min(paramList[i], 1.0f);
			float divideAngle = 360.0f / paramList.Length;
			float deg = divideAngle * i;
			float sinTheta = Mathf.Sin(deg * Mathf.Deg2Rad);
			float cosTheta = Mathf.Cos(deg * Mathf.Deg2Rad);
			Vector3 pos = new Vector3(Scale * sinTheta * data, Scale * cosTheta * data, 0f);
			uvList.Add(new Vector2(sinTheta, cosTheta));
			posList.Add(pos);
			// Triangle (0, i+1, i+2) joins the centre to this tip and the next one; for the last
			// tip, i+2 is the copy of the first tip appended after the loop, which closes the
			// shape.
			indexList.Add(0);
			indexList.Add(i + 1);
			indexList.Add(i + 2);

            if (PointPrefab != null)
            {
                GameObject pointInstance = InstantiatePrefab(gameObject, PointPrefab);
                pointInstance.transform.localPosition = pos;
            }
            else
            {
                // Without PointPrefab the marker comes from the name "Diagram_Point", and
                // ClearParam finds markers by names containing that text.
                GameObject pointInstance = InstantiatePrefab(gameObject, "Diagram_Point");
                pointInstance.transform.localPosition = pos;
            }
        }

        uvList.Add(new Vector2(uvList[1].x, uvList[1].y));
        posList.Add(new Vector3(posList[1].x, posList[1].y, posList[1].z));

        var mesh = new Mesh();
        mesh.vertices = posList.ToArray();
        mesh.triangles = indexList.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        MeshFilter.sharedMesh = mesh;
        if (RenderCamera != null)
            StartCoroutine(UpdateRender());
    }

    public void SetLayer(int layer)
    {
        MeshFilter.gameObject.layer = layer;
    }

	/// <summary>
	/// Enables the camera for two frames and then turns it off again, so it renders only after the
	/// chart changes.
	/// </summary>
	IEnumerator UpdateRender()
	{
		RenderCamera.enabled = true;
		yield return null;
		yield return null;
		RenderCamera.enabled = false;
	}

	/// <summary>
	/// 表示をクリアする
	/// </summary>
	public void ClearParam()
	{
		if (MeshFilter != null && MeshFilter.sharedMesh != null)
        {
			MeshFilter.sharedMesh.Clear();
        }

        // Unity's equality reports a destroyed object as null, so this stops before the transform
        // of a destroyed component is touched.
        if (this == null)
            return;

        foreach (Transform child in gameObject.transform)
        {
            if (child.gameObject.name.Contains("Diagram_Point"))
                Destroy(child.gameObject);
        }

        if (RenderCamera != null)
			StartCoroutine(UpdateRender());
	}
}
