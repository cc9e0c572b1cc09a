/*
 * Uses the base sort popup as is, with no overrides of its own.
 */
using UnityEngine;

public class FriendCommonSortPopup : CommonSortPopup {

}
