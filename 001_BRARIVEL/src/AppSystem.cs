/*
 * Static helpers for finding a named Transform among an object's children (the object itself
 * included, null if none), renaming an object, and picking a random ground position.
 */
using System;
using UnityEngine;

public static class AppSystem
{

    public static Transform getTransformToName(GameObject game_obj, string name)
    {

        Transform[] Comps = game_obj.GetComponentsInChildren<Transform>();

        foreach (Transform Comp in Comps)
        {

            if (Comp.name == name)
            {

                return Comp;
            }

        }

        return null;
    }

    public static void ClonePrafabName(GameObject prefabobj, string prefabname)
    {

        prefabobj.name = prefabname;
    }

    public static Vector3 getPositionRamdomly(float posX1, float posX2, float posZ1, float posZ2)
    {

        // The X range runs from -posX1 to posX2, so 5 and 5 give -5 to 5. Y is always 1.
        return new Vector3(UnityEngine.Random.Range(-posX1, posX2), 1.0f, UnityEngine.Random.Range(-posZ1, posZ2));
    }

}
