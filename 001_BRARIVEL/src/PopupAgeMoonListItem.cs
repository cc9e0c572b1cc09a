/*
 * Empty UIBase subclass with no behavior of its own.
 */
using UnityEngine;

public class PopupAgeMoonListItem : UIBase
{
}
