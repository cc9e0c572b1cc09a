/*
 * Holds a parsed deck response: the deck list, last updated deck number and deck capacity. Decks
 * are looked up by number, and membership is checked by asking each deck in turn whether it holds
 * the given object.
 */
using System;
using LitJson;
using BRARIVEL.Net.Classes;

namespace BRARIVEL.Net
{
    using Deck = BRARIVEL.Net.Classes.Deck;
    /// <summary>
    /// デッキレスポンス
    /// </summary>
    public class ResDeck : ResponseBase
    {
        #region Property

        /// <summary>
        /// デッキリスト情報
        /// </summary>
        public Deck[] LIST { get; set; }

        /// <summary>
        /// 最終更新デッキ番号
        /// </summary>
        public int LAST_DECK_NO { get; set; }

        /// <summary>
        /// デッキ編成可能数
        /// </summary>
        public int CAPACITY { get; set; }
        #endregion
        #region Function

        /// <summary>
        /// デッキ情報を取得する
        /// </summary>
        public Deck GetDeckListFromNo( int no )
        {
            // Array.Find returns the first deck whose NO matches, or null when none does.
            var deck = Array.Find<Deck>( LIST, i => i.NO == no );

            if( deck == null )
                return null;

            return deck;
        }

        /// <summary>
        /// デッキに入っているかどうか取得する
        /// </summary>
        public bool IsDeckJoin( object data )
        {
            // Stops at the first deck that reports the object as joined; an empty list gives
            // false.
            foreach( var i in LIST )
            {
                if( i.IsDeckJoin(data) )return true;
            }
            return false;
        }

        /// <summary>
        /// Jsonをパースして自クラスに格納する
        /// </summary>
        /// <param name="json">Jsonパーサインスタンス</param>
        public override ResponseBase Parse(JsonReader json)
        {
            // LitJson builds and returns a new ResDeck rather than filling this instance.
            return JsonMapper.ToObject<ResDeck>(json);
        }

        #endregion
    }
}
