/*
 * Spins this object about the Y axis while a turn button is held. The press handlers set the turn
 * direction and release sets idle; Update adds or subtracts m_rad each frame and rebuilds the
 * local rotation from the running angle. A debug flag copies the mesh and material from one
 * renderer to another.
 */
using UnityEngine;

public class TurnObj : MonoBehaviour 
{
    public enum ETurnType
    {
        eIdle,
        eTurnRight,
        eTurnLeft,
    }

	public float m_rad;
	public SkinnedMeshRenderer m_dstMeshRenderer;		// 変更対象のメッシュレンダラ
	public SkinnedMeshRenderer m_srcMeshRenderer;		// 反映したいメッシュレンダラ

	public bool m_dbgChangeMesh;	// 入れ替えチェック用フラグ

	protected float m_rotationY;
	protected ETurnType m_turnType;

	void Update()
	{
		//入れ替えチェック用処理
		if (m_dbgChangeMesh)
		{
			this.ChangeMesh();
			// The flag is cleared after one swap, so each tick in the inspector swaps once.
			m_dbgChangeMesh = false;
		}

		switch (this.m_turnType)
		{
			// Right turns decrease the angle. m_rad is in degrees per frame, so a value of 2 at 60
			// fps turns 120 degrees per second.
			case ETurnType.eTurnRight: m_rotationY -= m_rad; break;
			case ETurnType.eTurnLeft: m_rotationY += m_rad; break;
		}

		// The rotation is rebuilt from the stored angle each frame, which replaces any other
		// rotation on this object's local transform.
		this.gameObject.transform.localRotation = Quaternion.AngleAxis(m_rotationY, Vector3.up);
	}

    public void OnPressTurnRightBtn()
    {
        this.m_turnType = ETurnType.eTurnRight;
    }

    public void OnPressTurnLeftBtn()
    {
        this.m_turnType = ETurnType.eTurnLeft;
    }
    public void OnReleaseBtn()
    {
        this.m_turnType = ETurnType.eIdle;
    }

	protected void ChangeMesh()
	{
		if (this.m_dstMeshRenderer == null ||
			this.m_srcMeshRenderer == null)
		{	
			return;
		}

		// Both mesh and material are taken from the source, and the call does nothing if either
		// renderer is unset.
		this.m_dstMeshRenderer.sharedMesh = this.m_srcMeshRenderer.sharedMesh;
		this.m_dstMeshRenderer.sharedMaterial = this.m_srcMeshRenderer.sharedMaterial;
	}
}
