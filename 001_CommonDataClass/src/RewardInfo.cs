/*
 * Collects what rewards produced: level-up and charge flags, a character level count, and a map
 * from id to amount. Merge folds another RewardInfo into this one, so several results can be
 * combined into one.
 */
using System;
using System.Collections.Generic;

namespace CommonDataClass
{
    public sealed class RewardInfo
    {
        public bool                     _accountLevelUp = false ;
        public bool                     _charLevelUp = false ;
        public bool                     _fixedCharge_LimitTime = false ;
        public bool                     _fixedCharge_LifeTime = false ;
        public bool                     _cashMoneyUp = false ;
        public Int32                    _charLevelUpLevel = 0;
        public Dictionary<Int32, Int32> _list = new Dictionary<int, int>() ;

        /// <summary>
        /// Flags are ORed together, and _charLevelUpLevel is added. Counts are summed per key into
        /// a fresh dictionary, which then replaces _list, so the old dictionary object is left
        /// unchanged. Example: {5:2} merged with {5:3, 7:1} gives {5:5, 7:1}. Because ri._list is
        /// only read, merging an instance with itself doubles its counts. A null ri throws
        /// NullReferenceException on the first line.
        /// </summary>
        public void Merge( RewardInfo ri )
        {
            this._accountLevelUp |= ri._accountLevelUp ;
            this._charLevelUp |= ri._charLevelUp ;
            this._fixedCharge_LimitTime |= ri._fixedCharge_LimitTime ;
            this._fixedCharge_LifeTime |= ri._fixedCharge_LifeTime ;
            this._cashMoneyUp |= ri._cashMoneyUp ;
            this._charLevelUpLevel += ri._charLevelUpLevel ;

            Int32 value ;
            Dictionary<Int32, Int32> newList = new Dictionary<Int32, Int32>() ;
            foreach ( KeyValuePair<Int32, Int32> kvp in this._list )
            {
                if ( newList.TryGetValue( kvp.Key, out value ) == false )
                    newList.Add( kvp.Key, kvp.Value ) ;
                else
                    newList[kvp.Key] = newList[kvp.Key] + kvp.Value ;
            }

            foreach ( KeyValuePair<Int32, Int32> kvp in ri._list )
            {
                if ( newList.TryGetValue( kvp.Key, out value ) == false )
                    newList.Add( kvp.Key, kvp.Value ) ;
                else
                    newList[kvp.Key] = newList[kvp.Key] + kvp.Value ;
            }

            this._list = newList ;
         }
    }
}
