/*
 * Script command that starts a battle. Unless the mission is suspended, it stores the setup id and
 * whether the next scenario follows the battle, and disables skip, log and window taps. It then
 * plays the battle-in effect and removes the event NPC from the mission's enemies. Update waits
 * for that effect to finish, then changes scene and ends.
 */
using UnityEngine;

namespace Adv2 {
    public class ScriptBattle : ScriptBase
    {
        protected enum EState {
            eSETUP, // 0
            eTYPE,  // 1
        }

        public ScriptBattle() { }

        public override void Init(string[] data, bool skip)
        {
            if(GameStateManager.Mission.IsSuspend) {
                End();
                return;
            }

			// The setup id defaults to 1 when the parameter is missing.
			GameStateManager.BattleSetUp = GetInt(data, (int)EState.eSETUP, 1);   // 1
            int nextScenarioEndBattle = GetInt(data, (int)EState.eTYPE, 0);      // 0 = 嶻峈泏鏝烏嶦燴, 1 = 泏鏝炷(嶦徹苩)
            GameStateManager.IsNextScenarioEndBattle = (nextScenarioEndBattle > 0) ? true : false;

            Manager.SetActiveSkipBtn(false);
            Manager.SetActiveLogBtn(false);
            Manager.SetEnableTapTalkWindow(false);
            Manager.PlayBattleIn();

            // 牞烓NPC梇壽
            AdvNpc boss = GetNpc(-1);
            if(boss != null) {
                GameStateManager.Mission.RemoveEnemyNpc(boss.Number);
            }
        }

        protected override void Update() {
            // Scenes are checked in this order: a mission not in eStarted goes to the dummy battle
            // scene; IsKairoku goes to the battle scene; an unlocked Deckedit button with its
            // tutorial cleared goes through the deck edit sortie; anything else goes to the battle
            // scene.
            if(Manager.IsPlayBattleIn() == false) {
                if(GameStateManager.Mission.State != MissionInfo.EState.eStarted) {
                    Scenes.Change(ESceneID.eDUMMY_BUTTLE);
                } else if(GameStateManager.IsKairoku) {
                    //嶦欧〇槓蜊登厗夔
                    Scenes.Change(ESceneID.eBATTLE);
                } else if (TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Deckedit) 
                        && TutorialController.IsClear(BRARIVEL.TutorialDefine.MajinDeckedit)) {
                    Deckedit_Scene.GoSortie();
                } else {
                    Scenes.Change(ESceneID.eBATTLE);
                }

                End();
            }
        }

        /// <summary>
        /// 穨燌冞藎ID
        /// </summary>
        public static int AnalysisSetUpID(string[] data) {
            // Reads the setup id straight from raw data, giving -1 when it is missing, without
            // running the command.
            return GetInt(data, (int)EState.eSETUP);
        }
    }
}
