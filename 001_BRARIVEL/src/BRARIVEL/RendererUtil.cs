/*
 * Measures the combined world-space bounds of every active Renderer under a root object, keeping a
 * running per-axis minimum and maximum taken from each Renderer.bounds. Center returns the
 * midpoint of those extremes, and SizeXY returns the larger of the X and Y spans. With no active
 * renderers, every extreme stays at 0, so Center gives a zero vector and SizeXY gives 0.
 */
using UnityEngine;

namespace BRARIVEL
{
	public static class RendererUtil
	{
		public static Vector3 Center( GameObject root )
		{
			float xMax = 0f;
			float xMin = 0f;
			float yMax = 0f;
			float yMin = 0f;
			float zMax = 0f;
			float zMin = 0f;

			// Passing false leaves out renderers on inactive objects.
			var renderers = root.GetComponentsInChildren<Renderer>( false );
			foreach ( var renderer in renderers ) {
				var bounds = renderer.bounds;
				// An extreme still at 0 takes the next bound's value directly; after that, Max and
				// Min only widen it.
				if ( xMax == 0f ) {
					xMax = bounds.max.x;
				} else {
					xMax = Mathf.Max( xMax, bounds.max.x );
				}
				if ( yMax == 0f ) {
					yMax = bounds.max.y;
				} else {
					yMax = Mathf.Max( yMax, bounds.max.y );
				}
				if ( zMax == 0f ) {
					zMax = bounds.max.z;
				} else {
					zMax = Mathf.Max( zMax, bounds.max.z );
				}
				if ( xMin == 0f ) {
					xMin = bounds.min.x;
				} else {
					xMin = Mathf.Min( xMin, bounds.min.x );
				}
				if ( yMin == 0f ) {
					yMin = bounds.min.y;
				} else {
					yMin = Mathf.Min( yMin, bounds.min.y );
				}
				if ( zMin == 0f ) {
					zMin = bounds.min.z;
				} else {
					zMin = Mathf.Min( zMin, bounds.min.z );
				}
			}
			// Midpoint per axis: renderers spanning x 2..6 and 4..10 give xMin 2 and xMax 10, so
			// the centre x is 6.
			return new Vector3( ( xMax + xMin) * 0.5f, (yMax + yMin) * 0.5f, (zMax + zMin) * 0.5f );
		}

		public static float SizeXY( GameObject root )
		{
			float xMax = 0f;
			float xMin = 0f;
			float yMax = 0f;
			float yMin = 0f;

			var renderers = root.GetComponentsInChildren<Renderer>( false );
			foreach ( var renderer in renderers ) {
				var bounds = renderer.bounds;
				if ( xMax == 0f ) {
					xMax = bounds.max.x;
				} else {
					xMax = Mathf.Max( xMax, bounds.max.x );
				}
				if ( yMax == 0f ) {
					yMax = bounds.max.y;
				} else {
					yMax = Mathf.Max( yMax, bounds.max.y );
				}
				if ( xMin == 0f ) {
					xMin = bounds.min.x;
				} else {
					xMin = Mathf.Min( xMin, bounds.min.x );
				}
				if ( yMin == 0f ) {
					yMin = bounds.min.y;
				} else {
					yMin = Mathf.Min( yMin, bounds.min.y );
				}
			}
			// Only X and Y count: a footprint 8 wide and 3 tall returns 8, whatever its depth.
			return Mathf.Max( xMax - xMin, yMax - yMin );
		}
	}
}
