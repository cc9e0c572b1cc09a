/*
 * Empty MonoBehaviour: it declares no fields, no methods and no Unity callbacks.
 */
using UnityEngine;

public class TestBattle3DRoot : MonoBehaviour
{
}
