/*
 * Loads two skill tables from JSON text assets under Resources into lists of SkillPack rows.
 * GetNumToSkill and GetNumToItemSkill find a row by number, create the class named "Skill_" plus
 * the row's kind by reflection, and initialise it from that row. LoadSkillData must run first, or
 * both return null. The other methods map a few fixed string ids to tags, icon names and
 * localisation keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One table row. kind selects the Skill_ class, and power holds POW1 to POW5 in order.
/// </summary>
public class SkillPack
{
	public	int			num;
	public	string		tag;
	public	string		name;
	public	string		kind;
	public	string		trigger;
	public	string		target;
	public	string		area;
	public	int[]		power		= new int[5];
	public	string		efftype;
}

public class SkillManager 
{
	private	List<SkillPack> m_skillPackList		= new List<SkillPack>();
	private	List<SkillPack> m_itemSkillPackList = new List<SkillPack>();

	public SkillManager ()
	{
	}
	
	
	public void LoadSkillData()
	{
		LoadMajinSkillData();
		LoadItemSkillData();
	}
	
	public void LoadMajinSkillData()
	{
		// Clearing first makes a reload replace the list rather than append to it.
		m_skillPackList.Clear();
		
		string assetFile = "Data/Skill/SkillList";
		TextAsset textAsset = Resources.Load(assetFile) as TextAsset;
		
		IList		i = ( IList )MiniJSON.Json.Deserialize( textAsset.ToString() );
		
		foreach( IDictionary dict in i )
		{
			SkillPack pack			= new SkillPack();
			
			// Every value is cast to string, so a field stored as a bare JSON number would make
			// the cast throw.
			pack.num				= Util.GetIntToString( (string)dict["NO"], 0 );
			pack.name				= (string)dict["NAME"];
			pack.kind				= (string)dict["SKILL_KIND"];
			pack.trigger			= (string)dict["TRIGGER"];
			pack.target				= (string)dict["TARGET"];
			pack.area				= (string)dict["AREA"];
			pack.power[0]			= Util.GetIntToString( (string)dict["POW1"], 0 );
			pack.power[1]			= Util.GetIntToString( (string)dict["POW2"], 0 );
			pack.power[2]			= Util.GetIntToString( (string)dict["POW3"], 0 );
			pack.power[3]			= Util.GetIntToString( (string)dict["POW4"], 0 );
			pack.power[4]			= Util.GetIntToString( (string)dict["POW5"], 0 );
			pack.efftype			= (string)dict["EFFTYPE"];
			
			m_skillPackList.Add(pack);
		}
	}

	public void LoadItemSkillData()
	{
		// Uses the same row format as the main table, read from a separate asset into its own
		// list.
		m_itemSkillPackList.Clear();
		
		string assetFile = "Data/Skill/ItemSkillList";
		TextAsset textAsset = Resources.Load(assetFile) as TextAsset;
		
		IList		i = ( IList )MiniJSON.Json.Deserialize( textAsset.ToString() );
		
		foreach( IDictionary dict in i )
		{
			SkillPack pack			= new SkillPack();
			
			pack.num				= Util.GetIntToString( (string)dict["NO"], 0 );
			pack.name				= (string)dict["NAME"];
			pack.kind				= (string)dict["SKILL_KIND"];
			pack.trigger			= (string)dict["TRIGGER"];
			pack.target				= (string)dict["TARGET"];
			pack.area				= (string)dict["AREA"];
			pack.power[0]			= Util.GetIntToString( (string)dict["POW1"], 0 );
			pack.power[1]			= Util.GetIntToString( (string)dict["POW2"], 0 );
			pack.power[2]			= Util.GetIntToString( (string)dict["POW3"], 0 );
			pack.power[3]			= Util.GetIntToString( (string)dict["POW4"], 0 );
			pack.power[4]			= Util.GetIntToString( (string)dict["POW5"], 0 );
			pack.efftype			= (string)dict["EFFTYPE"];
			
			m_itemSkillPackList.Add(pack);
		}
	}
	
	public	SkillBase 	GetNumToSkill( int num )
	{
		SkillBase skillData = null;
	
		// The loop has no break. When several rows share a number, the last one whose class exists
		// wins.
		foreach( SkillPack pack in m_skillPackList )
		{
			if( pack.num != num )
				continue;
			
			// Kind "CC" resolves to Skill_CC. Type.GetType with a bare name finds types only in
			// the calling assembly or the core library.
			System.Type type = System.Type.GetType( "Skill_" + pack.kind );
			if( type != null )
			{
				// Each call builds a fresh instance, so skills obtained this way never share
				// m_buffData.
				skillData = type.GetConstructor( System.Type.EmptyTypes ).Invoke( null ) as SkillBase;
				skillData.InitData(pack);
			}
		}
		
		return skillData;
	}

	public SkillBase GetNumToItemSkill(int num)
	{
		SkillBase skillData = null;
		
		foreach (SkillPack pack in m_itemSkillPackList)
		{
			if (pack.num != num)
				continue;
			
			System.Type type = System.Type.GetType("Skill_" + pack.kind);
			if (type != null)
			{
				skillData = type.GetConstructor(System.Type.EmptyTypes).Invoke(null) as SkillBase;
				skillData.InitData(pack);
			}
		}
		
		return skillData;
	}

	public SkillPack GetPackDataFromID(string id)
	{
		// Only ids "1" to "5" are mapped, matched on the row's tag in the main list. Any other id
		// returns null.
		if (id == "1")
		{
			return m_skillPackList.Find(i => i.tag == "KAMINARINOORI");
		}
		else if (id == "2")
		{
			return m_skillPackList.Find(i => i.tag == "DOKUNOKIBA");
		}
		else if (id == "3")
		{
			return m_skillPackList.Find(i => i.tag == "SOUKOU_UP");
		}
		else if (id == "4")
		{
			return m_skillPackList.Find(i => i.tag == "SOUKOU_DOWN");
		}
		else if (id == "5")
		{
			return m_skillPackList.Find(i => i.tag == "SOUKOU_DOWN2");
		}

		return null;
	}

	public string GetSkillIconName(string id)
	{
		// Ids "4" and "5" share one icon. Every other id, "1" and "2" included, returns null.
		if (id == "3")
		{
			return "icon_skill_08";
		}
		else if (id == "4")
		{
			return "icon_skill_01";
		}
		else if (id == "5")
		{
			return "icon_skill_01";
		}
		
		return null;
	}

	public string GetSkillDetailNotes(string id)
	{
		// The id is appended after "00", so "3" gives MAJIN_SKILL_INFO_003 and "12" gives
		// MAJIN_SKILL_INFO_0012.
		return Localization.Get("MAJIN_SKILL_INFO_00" + id);
	}
}
