/*
 * Aggregates the typed blocks of one server response in properties named after their JSON keys,
 * and lets a caller swap a block in by name. Apply finds the property by reflection, disposes the
 * block it held and stores the new one. It does this only when the name is not on the ignore list
 * set at construction, so that list decides which blocks a given holder never receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRARIVEL {
namespace Net {
	public class ResponseData
    {
        public ResServer        SERVER          { get; set; }   
        public ResSession       SESSION         { get; set; }
        public ResPopup         POPUP           { get; set; }
        public ResGet           GET             { get; set; }
        public ResUser          USER            { get; set; }
        public ResApi           API             { get; set; }
        public ResFriend        FRIEND          { get; set; }
        public ResFriendDeck    FRIEND_DECK     { get; set; }
        public ResPresent       PRESENT         { get; set; }
        public ResQuest         QUEST           { get; set; }
        public ResBattle        BATTLE          { get; set; }
        public ResDeck          DECK            { get; set; }
        public ResInventory     INVENTORY       { get; set; }
        public ResLibrary       LIBRARY         { get; set; }
        public ResLetter        LETTER          { get; set; }
        public ResGacha         GACHA           { get; set; }
        public ResDbg           DBG             { get; set; }
        public ResExecTime      EXEC_TIME       { get; set; }
        public ResAchieve       ACHIEVE         { get; set; }
        public ResShop          SHOP            { get; set; }
        public ResPurchase      PURCHASE        { get; set; }
        public ResUrl           URL             { get; set; }
        public ResLoginbonus    LOGINBONUS      { get; set; }

        public ResTactics TACTICS { get; set; }

        public ResTutorial TUTORIAL { get; set; }
        public ResBonus BONUS { get; set; }

        public ResTacticsRecruit TACTICS_RECRUIT { get; set; }
        public ResPath           PATH { get; set; }

        public ResNotice NOTICE { get; set; }

        public ResActv ACTV { get; set; }

        public ResFriendWarRecord FRIEND_WAR_RECORD { get; set; }

        public ResTerminology TERMINOLOGY { get; set; }

        public ResHistory HISTORY { get; set; }

        public ResIndepAchieve INDEP_ACHIEVE { get; set; }

        public ResCaptureLocation CAPTURE_LOCATION { get; set; }

        public ResStepLot StepLot { get; set; }

        public List<string> IgnoreList { get; private set; }
        
        /// <summary>
        /// A null argument gives an empty ignore list. A supplied list is kept by reference, so
        /// later changes to it change what Apply skips.
        /// </summary>
        public ResponseData(List<string> ignorePropertyList = null){
            if(ignorePropertyList == null)
                IgnoreList = new List<string>();
            else
                IgnoreList = ignorePropertyList;
        }

        public void Apply(string propertyName, ResponseBase value)
        {
            // List.Contains compares names exactly and case-sensitively, so "url" on the list
            // would not skip the URL property.
            if(IgnoreList.Contains(propertyName))return;

            var type = this.GetType();
            // propertyName must match a public property name exactly, for example "LOGINBONUS" or
            // "StepLot".
            var p = type.GetProperty(propertyName);
            var response = p.GetValue(this, null) as ResponseBase;
            // The old block is disposed before it is replaced, so callers must not keep using a
            // block after another one is applied under the same name.
            if(response != null){
                response.Dispose();
            }
            type.GetProperty(propertyName).SetValue(this, value, null);
        }
    }
}}
