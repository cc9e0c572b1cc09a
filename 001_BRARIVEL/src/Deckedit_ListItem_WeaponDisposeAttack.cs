/*
 * Declares an empty UIBase subclass that adds no fields, properties or methods.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponDisposeAttack : UIBase
{
}
