/*
 * Builds and owns the battle board. In Awake it takes the BattleGridNode children under
 * m_gridRoot, numbers them in the order they are found, links each one to its four neighbours, and
 * places the two summoner nodes just beyond the left and right edges. Other code then looks nodes
 * up by column and row, places pieces on them, clears them, and requests highlight or flashing
 * states, with each state's color taken from m_stateColor. Removal only drops a node's reference
 * to a piece; the piece's GameObject is left in place.
 */
using UnityEngine;

public class BattleGridMng : MonoBehaviour {

	public GameObject	m_pieceRoot;	// 駒のルート
	public GameObject	m_gridRoot;		// 格子のルート

	public BattleGridNode m_nodeEnemySummoner;		// SummonerのNode
	public BattleGridNode m_nodePlayerSummoner;		// SummonerのNode

	/// <summary>
	/// Indexed by (int)ENodeState, so it needs one color for each state before cNum.
	/// </summary>
	public Color[]		  m_stateColor = new Color[(int)Battle.ENodeState.cNum];     // 各状態のカラー

	/// <summary>
	/// Flat board array, where each cell's index is row * cGridColumnNum + column, as given by
	/// Battle.GetNodeNum.
	/// </summary>
	private BattleGridNode[]	  m_nodes = new BattleGridNode[Battle.cGridColumnNum * Battle.cGridRowNum];
	/// <summary>
	/// Columns from this value upward form the player's summon area; lower columns belong to the
	/// enemy.
	/// </summary>
	public static readonly int sc_iPlayerStateAreaColmun = 4;
	/// <summary>
	/// 生成時
	/// </summary>
	void Awake()
	{
		int index = 0;
		// Needs at least cGridColumnNum * cGridRowNum nodes under m_gridRoot, because the
		// neighbour loop below calls into every slot; any extra nodes are ignored. The += uses the
		// SNodePos plus int operator, so a node starting at (0,0) gets column index % 8 and row
		// index / 8, and index 13 becomes (5,1).
		foreach( BattleGridNode node in m_gridRoot.GetComponentsInChildren<BattleGridNode>() )
		{
			if( index >= Battle.cGridColumnNum * Battle.cGridRowNum )
				break;

			// ノードのポジションを確定
			node.NodePos += index;
			// ノードを登録
			m_nodes[index] = node;

			// 召喚可能エリアの判定
			node.EnableSummoner = ( node.NodePos.column >= sc_iPlayerStateAreaColmun ) ? Battle.ESummonerType.ePlayer : Battle.ESummonerType.eEnemy;
			
			index ++;
		}

		// eUp links to row - 1 and eDown to row + 1. Edge cells leave the directions that fall off
		// the board null.
		int neighborIndex = 0;
		for( int column = 0; column < Battle.cGridColumnNum; column ++ )
		{
		    for( int row = 0; row < Battle.cGridRowNum; row ++ )
			{
				index = Battle.GetNodeNum( column, row );

				// 左側
				if( column > 0 )
				{
					neighborIndex = Battle.GetNodeNum( column - 1, row );
					m_nodes[index].SetNeighborNode( Battle.EDirection.eLeft, m_nodes[neighborIndex] );
				}
				// 右側
				if( column < Battle.cGridColumnNum - 1 )
				{
					neighborIndex = Battle.GetNodeNum( column + 1, row );
					m_nodes[index].SetNeighborNode( Battle.EDirection.eRight, m_nodes[neighborIndex] );
				}
				// 上側
				if( row > 0 )
				{
					neighborIndex = Battle.GetNodeNum( column, row - 1 );
					m_nodes[index].SetNeighborNode( Battle.EDirection.eUp, m_nodes[neighborIndex] );
				}
				// 下側
				if( row < Battle.cGridRowNum - 1 )
				{
					neighborIndex = Battle.GetNodeNum( column, row + 1 );

					m_nodes[index].SetNeighborNode( Battle.EDirection.eDown, m_nodes[neighborIndex] );
				}
			}
		}

		// The summoner nodes sit one column beyond each edge on the centre row: the enemy's at
		// (-1,2) and the player's at (8,2). GetGridNode and SetSummonerObj find them at these
		// positions.
		m_nodeEnemySummoner.NodePos = new SNodePos( -1, Battle.cGridRowCenter );
		m_nodePlayerSummoner.NodePos = new SNodePos( Battle.cGridColumnNum, Battle.cGridRowCenter );
	}

	/// <summary>
	/// 座標指定で駒を設置
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	public void SetObjectOnNode( BattleObjBase obj, int column, int row, bool isPre = false )
	{
		// Uses GetGridNode, so an off-board column on a valid row places the piece on a summoner
		// node. The position must resolve to a node, because the overload below uses it directly.
		BattleGridNode gridNode = this.GetGridNode( column, row );
		this.SetObjectOnNode( obj, gridNode, isPre );
	}

	/// <summary>
	/// ノード指定で駒を設置
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="node">Node.</param>
	public void SetObjectOnNode( BattleObjBase obj, BattleGridNode node, bool isPre )
	{
		// Moves the piece under m_pieceRoot at unit scale and copies the node's local position
		// onto it.
		obj.transform.parent = m_pieceRoot.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = node.gameObject.transform.localPosition;

		// Only majins, gates and weapons are recorded on the node; summoners are attached through
		// SetSummonerObj instead.
		switch( obj.ObjectType )
		{
		case Battle.EObjectType.eMajin:
		{
			obj.NodePos = node.NodePos;
			// A majin summoned as eFriend goes into the friend slot chosen by its PlayerIndex, is
			// ignored if that index is outside 0 to sc_iFriendMaxNum - 1, and leaves node.Majin
			// untouched. Any other majin replaces node.Majin.
			BattleMajin majin = (BattleMajin)obj;
			// 婚がし召喚の場合
			if( majin.Summoner == Battle.ESummonerType.eFriend )
			{
				// 召喚したマジンを登録する
				node.SetFriendMajin( majin, majin.PlayerIndex );
				break;
			}

			node.Majin  = majin;
			break;
		}
		case Battle.EObjectType.eMagicGate:
			node.Gate    = (BattleMagicGate)obj;
			obj.NodePos = node.NodePos;
			break;
		case Battle.EObjectType.eWeapon:
			node.Weapons = (BattleWeapons)obj;
			obj.NodePos = node.NodePos;
			break;
		}
	}

	/// <summary>
	/// 座標指定でNode取得
	/// </summary>
	/// <returns>The grid node.</returns>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	public BattleGridNode GetGridNode( int column, int row )
	{
		// 盤面外判定
		if( column < 0
		 || column >= Battle.cGridColumnNum
		 || row < 0
		 || row >= Battle.cGridRowNum )
		{
			// 列の外側
			if( row >= 0
			 && row < Battle.cGridRowNum )
			{
				// 召喚師エリアか判定
				if( column < 0 )
				{
					// An off-board column on a valid row resolves to a summoner node: (-3,2) gives
					// the enemy's node and (9,0) the player's. Any off-board row gives null.
					return m_nodeEnemySummoner;
				}
				else if( column >= Battle.cGridColumnNum )
				{
					return m_nodePlayerSummoner;
				}
			}
			return null;
		}

		int num = Battle.GetNodeNum( column, row );
		return m_nodes[num];
	}

	public BattleGridNode GetGridNode( SNodePos node )
	{
		return this.GetGridNode( node.column, node.row );
	}

		
	/// <summary>
	/// A negative delay, the default, has the node apply the color on its next LateUpdate;
	/// otherwise the color changes after that many seconds. A null node is ignored.
	/// </summary>
	public void SetNodeState( Battle.ENodeState state, SNodePos node, float delay = -1 )
	{
		this.SetNodeState( state, GetGridNode( node ), delay );
	}

	public void SetNodeState( Battle.ENodeState state, BattleGridNode nodeInst, float delay = -1 )
	{
		if( nodeInst == null )
			return;

		nodeInst.SetNodeState( state, this.m_stateColor[(int)state], delay );
	}

	public void SetNodeFlashing( Battle.ENodeState state, SNodePos node )
	{
		this.SetNodeFlashing( state, GetGridNode( node ) );
	}

	public void SetNodeFlashing( Battle.ENodeState state, BattleGridNode nodeInst )
	{
		if( nodeInst == null )
			return;

		nodeInst.SetFlashingState( state, this.m_stateColor[(int)state] );
	}

	public void SetAllNodeStateIdle()
	{
		// Only the grid cells are reset; the two summoner nodes are not in m_nodes.
		for( int i = 0; i < m_nodes.Length; i ++ )
		{
			SetNodeState( Battle.ENodeState.eIdle, m_nodes[i] );
		}
	}

	/// <summary>
	/// 指定したオブジェクトを盤上から削除する（オブジェクトは削除しない)
	/// </summary>
	/// <param name="obj">Object.</param>
	public void RemoveObject( BattleObjBase obj )
	{
		// The node is found from the piece's recorded NodePos, clamped onto the board by Num. A
		// slot is cleared only when it still holds obj, so a piece that was already replaced
		// leaves the new occupant alone. For majins the main slot is checked first, then every
		// friend slot.
		BattleGridNode node = m_nodes[ obj.NodePos.Num ];
		switch( obj.ObjectType )
		{
		case Battle.EObjectType.eMajin:
			{
				// 婚がし召喚の場合
				if( node.Majin == obj)
				{
					node.Majin = null;
				}else
				{
					for( int i = 0; i < BattleGridNode.sc_iFriendMaxNum; i ++ )
					{
						// 召喚した婚がし召喚マジンを登録する
						if( node.GetFriendMajin( i ) == obj )
						{
							node.SetFriendMajin(  null, i );
						}
					}
				}
			}
			break;
		case Battle.EObjectType.eMagicGate:
			if ( node.Gate == obj)
			{
				node.Gate = null;
			}
			break;
		case Battle.EObjectType.eWeapon:
			if( node.Weapons == obj)
			{
				node.Weapons = null;
			}
			break;
		}
	}

	/// <summary>
	/// 全てのオブジェクトを盤上から削除する(オブジェクトは削除しない)
	/// </summary>
	public void RemoveAllObject()
	{
		// Clears the main majin, gate and weapon slots of the grid cells. Friend slots, PreMajin
		// and the summoner nodes keep their references.
		foreach( BattleGridNode node in m_nodes )
		{

			if( node.Majin != null )
				node.Majin = null;

			if( node.Gate != null )
				node.Gate = null;

			if( node.Weapons != null )
				node.Weapons = null;
		}
	}

	public void SetStateSommerArea( Battle.ESummonerType summoner )
	{
		// Highlights each cell whose EnableSummoner equals summoner. Awake assigns only ePlayer or
		// eEnemy, so eFriend matches no cell unless other code sets it.
		for( int i=0; i<m_nodes.Length; i++ )
		{
			if( m_nodes[i].EnableSummoner != summoner )
				continue;
			
			SetNodeState( Battle.ENodeState.eSummon, m_nodes[i] );
		}
	}

	public void SetSummonerObj( BattleSummoner summonerObj )
	{
		// Only ePlayer is tested, so eEnemy and eFriend summoners both go to the enemy summoner
		// node.
		if( summonerObj.Summoner == Battle.ESummonerType.ePlayer )
		{
			m_nodePlayerSummoner.Summoner = summonerObj;
			summonerObj.NodePos = m_nodePlayerSummoner.NodePos;
		}
		else
		{
			m_nodeEnemySummoner.Summoner = summonerObj;
			summonerObj.NodePos = m_nodeEnemySummoner.NodePos;
		}
	}
}
