/*
 * Restarts every active child NGUI tweener in one group, then a coroutine polls until they finish
 * and calls didEnd.
 */
using UnityEngine;
using System;
using System.Collections;

public class UITweenController : MonoBehaviour
{
	public void Play( int group = 0, Action didEnd = null )
	{
		StartCoroutine( PlayEX( group , didEnd ) );
	}

	private IEnumerator PlayEX( int group, Action didEnd )
	{
		var components = gameObject.GetComponentsInChildren<UITweener>( false );
		foreach( var component in components )
		{
			if( component.tweenGroup != group )
			{
				continue;
			}

			component.ResetToBeginning();
			component.PlayForward();
		}

		// With no playing Once tweener the loop is skipped, and didEnd runs before Play returns.
		while( IsTweenPlay( group ) )
		{
			yield return null;
		}
		
		if( didEnd != null )
		{
			didEnd();
		}
	}

	private bool IsTweenPlay( int group )
	{
		var components = gameObject.GetComponentsInChildren<UITweener>( false );
		foreach( var component in components )
		{
			if( component.tweenGroup != group )
			{
				continue;
			}

			// A Once tweener disables itself on finishing, so an enabled one is still playing;
			// tweeners of other styles are ignored.
			if( component.style != UITweener.Style.Once )
			{
				continue;
			}

			if( component.enabled )
			{
				return true;
			}
		}

		return false;
	}
}
