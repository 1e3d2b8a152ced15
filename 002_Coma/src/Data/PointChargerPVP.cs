/*
 * Recomputes PVP-point regeneration each time Update is called. It works the same way as the
 * action-point charger, but with its own table entries and no VIP adjustment. Whole elapsed
 * intervals are credited up to the cap, and pvp_pts_time moves forward while keeping the leftover
 * seconds.
 */
using System;
using System.Linq;
using UnityEngine;

using Coma.OutGame.Event;

namespace Coma.Data
{
    /// <summary>
    /// PVPpt容量関連のデータ保持
    /// </summary>
    public class PointChargerPVP
    {
        public int pointCurrent
        {
            get { return Singleton<DataManager>.Instance.accountInfo.pvp_pts; }
        }
        public int pointMax { get; private set; }
        public int chargeInterval { get; private set; }
        public int remainTimeNext { get; private set; }
        public int remainTimeTotal { get; private set; }

        public PointChargerPVP() { }

        /// <summary>
        /// フレーム更新系処理を同調する
        /// </summary>
        public void Update()
        {
            var account = Singleton<DataManager>.Instance.accountInfo;

            //PVPpt容量関連の設定
            this.pointMax = (int)GlobalValueTable.Get(44).valueNum;
            // The table value is in minutes and is converted to seconds.
            this.chargeInterval = (int)GlobalValueTable.Get(45).valueNum * 60;

            // At or above the cap the remaining-time fields keep their last values.
            if (account.pvp_pts < this.pointMax)    //所持pt最大容量に到達した時点で、回復処理も終了
            {
                //回復時刻に達していたら、PVPptを回復させる
                int interval = (int)Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow.Subtract(account.pvp_pts_time).TotalSeconds;
                // With a 300-second interval and 700 seconds elapsed, add is 2 and remain 100, so
                // pvp_pts_time becomes now minus 100.
                int add = interval / this.chargeInterval;
                int remain = interval % this.chargeInterval;
                if (add > 0)
                {
                    account.pvp_pts = Math.Min(account.pvp_pts + add, this.pointMax);
                    account.pvp_pts_time = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow.Subtract(new TimeSpan(0, 0, remain));
                    EventManager.Send(new UpdateAccountInfo());
                }

                this.remainTimeNext = this.chargeInterval - remain;
                // Seconds until full: the missing points times the interval, minus the progress
                // already made toward the next point.
                this.remainTimeTotal = ((this.pointMax - account.pvp_pts) * this.chargeInterval) - remain;
            }
        }
    }
}
