using UnityEngine;

/// <summary>
/// Removes its own GameObject once the "anime" Animation stops, so each instance plays only once.
/// </summary>
public class Battle2DAnimeBase : UIBase
{
	Animation	m_anime;


	void Awake()
	{
		m_anime = GetScript<Animation>("anime");
	}


	// Update is called once per frame
	void Update()
	{
		if ( m_anime != null )
		{
			if ( !m_anime.isPlaying )
			{
				Destroy(gameObject);
			}
		}
	}
}
