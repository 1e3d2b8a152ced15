/*
 * Recomputes action-point regeneration each time Update is called. The cap and interval come from
 * the global value table, adjusted by the account's VIP row. Each whole interval elapsed since
 * act_pts_time adds one point, up to the cap. act_pts_time is then moved forward while keeping the
 * leftover seconds, so partial progress toward the next point is kept.
 */
using System;
using System.Linq;
using UnityEngine;

using Coma.OutGame.Event;

namespace Coma.Data
{
    /// <summary>
    /// 行動pt容量関連のデータ保持
    /// </summary>
    public class PointChargerAction
    {
        public int pointCurrent
        {
            get { return Singleton<DataManager>.Instance.accountInfo.act_pts; }
        }
        public int pointMax { get; private set; }
        public int chargeInterval { get; private set; }
        public int remainTimeNext { get; private set; }
        public int remainTimeTotal { get; private set; }

        public PointChargerAction() { }

        /// <summary>
        /// フレーム更新系処理を同調する
        /// </summary>
        public void Update()
        {
            var account = Singleton<DataManager>.Instance.accountInfo;

            //行動pt容量関連の設定
            this.pointMax = (int)GlobalValueTable.Get(2).valueNum;
            // The table value is in minutes and is converted to seconds; the VIP reduction is
            // subtracted in seconds.
            this.chargeInterval = (int)GlobalValueTable.Get(3).valueNum * 60;
            VipTable vipTable = VipTable.Get(account.vip_lv);
            if(vipTable != null)
            {
                this.pointMax += vipTable.actionPointUP;    //行動pt容量に、vipテーブルのボーナスを加算
                this.chargeInterval -= vipTable.actionPointTimeDown;    //回復間隔から、vipテーブルのボーナスを減算
            }

            // At or above the cap nothing is credited, and remainTimeNext and remainTimeTotal keep
            // their last values.
            if (account.act_pts < this.pointMax)    //所持pt最大容量に到達した時点で、回復処理も終了
            {
                //回復時刻に達していたら、行動ptを回復させる
                int interval = (int)Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow.Subtract(account.act_pts_time).TotalSeconds;
                // With a 600-second interval and 1500 seconds elapsed, add is 2 and remain is 300.
                // act_pts_time becomes now minus 300, so the next point comes in 300 seconds.
                int add = interval / this.chargeInterval;
                int remain = interval % this.chargeInterval;
                if (add > 0)
                {
                    account.act_pts = Math.Min(account.act_pts + add, this.pointMax);
                    account.act_pts_time = Singleton<Coma.Network.NetworkManager>.Instance.ServerUtcNow.Subtract(new TimeSpan(0, 0, remain));
                    EventManager.Send(new UpdateAccountInfo());
                }

                this.remainTimeNext = this.chargeInterval - remain;
                // Seconds until full. With cap 10, 7 points, a 600-second interval and remain 300,
                // this is 3*600-300 = 1500.
                this.remainTimeTotal = ((this.pointMax - account.act_pts) * this.chargeInterval) - remain;
            }
        }
    }
}
