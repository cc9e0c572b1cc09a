/// <summary>
/// BattleEventManager.LoadEventData が名前で読み込むバトルイベント（既定の動作のまま）
/// </summary>
public class Stage00_Battle00 : BattleEventData
{
}
