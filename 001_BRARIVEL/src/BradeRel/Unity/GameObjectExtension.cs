/*
 * Attaches, instantiates and loads child objects under a parent, and tests for a component. The
 * GameObject overloads check for null and forward to the Transform overloads, unwrapping the
 * result. Loading chains down: LoadChild fetches a prefab from Resources, CreateChild clones it,
 * and AddChild reparents the clone. Null or empty input logs a warning and yields null instead of
 * throwing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BradeRel.Unity
{
    /// <summary>
    /// GameObject extension class of CS quiz.
    /// </summary>
    public static class GameObjectExtension
    {
        public static GameObject AddChild(this GameObject parent, GameObject target)
        {
            if (parent == null || target == null)
            {
                CSDebug.LogWarning("[GameObjectExtension] AddChild Failed");
                return null;
            }

            return AddChild(parent.transform, target.transform).gameObject;
        }

        public static GameObject CreateChild(this GameObject parent, GameObject prefab)
        {
            if (parent == null || prefab == null)
            {
                CSDebug.LogWarning("[GameObjectExtension] CreateChild Failed");
                return null;
            }

            return CreateChild(parent.transform, prefab).gameObject;
        }

        public static GameObject LoadChild(this GameObject parent, string path)
        {
            if (parent == null || string.IsNullOrEmpty(path))
            {
                CSDebug.LogWarning("[GameObjectExtension] LoadChild Failed");
                return null;
            }

            var child = LoadChild(parent.transform, path);
            // A prefab missing from Resources makes the Transform overload return null, so the
            // result is checked before taking its gameObject.
            return child != null ? child.gameObject : null;
        }

        public static bool HasComponent<T>(this GameObject self)
            where T : UnityEngine.Component
        {
            return self.GetComponent<T>() != null;
        }

        public static Transform AddChild(this Transform parent, Transform target)
        {
            if (parent == null || target == null)
            {
                CSDebug.LogWarning("[GameObjectExtension] AddChild Failed");
                return null;
            }

            // Passing false keeps the child's local position, rotation and scale, so it is placed
            // relative to the new parent rather than holding its world placement.
            target.SetParent(parent, false);
            return target;
        }

        public static Transform CreateChild(this Transform parent, GameObject prefab)
        {
            if (parent == null || prefab == null)
            {
                CSDebug.LogWarning("[GameObjectExtension] CreateChild Failed");
                return null;
            }

            // The clone is made without a parent and only then attached.
            var gameObj = UnityEngine.Object.Instantiate<GameObject>(prefab);
            return AddChild(parent, gameObj.transform);
        }

        public static Transform LoadChild(this Transform parent, string path)
        {
            if (parent == null || string.IsNullOrEmpty(path))
            {
                CSDebug.LogWarning("[GameObjectExtension] LoadChild Failed");
                return null;
            }

            // Resources.Load returns null when no GameObject exists at the path; CreateChild then
            // warns and returns null.
            var gamePrefab = Resources.Load<GameObject>(path);
            return CreateChild(parent, gamePrefab);
        }
    }
}
