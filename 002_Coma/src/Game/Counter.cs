using UnityEngine;
using System;
using System.Collections.Generic;

namespace Coma.Game
{
    [Serializable]
    public class Counter
    {
        // MEMBER VARIABLES &_______________________________________________________________________________

        [SerializeField]
        private int value;

        /// <summary>
        /// Created only when the first keyed Up arrives; Reset drops it again.
        /// </summary>
        private List<object> ids = null;

        /// <summary>
        /// 카운터의 값을 반환한다.
        /// </summary>

        public int count
        {
            get { return value; }
        }

        // CONSTRUCTORS &___________________________________________________________________________________

        /// <summary>
        /// 단일 카운터.
        /// </summary>

        public Counter(bool toggle)
        {
            // true gives 1 and false gives 0, so the converted Counter reads back as the same
            // bool.
            value = toggle ? 1 : 0;
        }

        // PUBLIC METHODS &_________________________________________________________________________________

        /// <summary>
        /// 카운터를 초기화한다.
        /// </summary>

        public void Reset()
        {
            ids = null;
            value = 0;
        }

        /// <summary>
        /// 카운터의 값을 증가시킨다.
        /// </summary>

        public void Up()
        {
            value++;
        }

        /// <summary>
        /// 카운터의 값을 증가시킨다.
        /// </summary>

        public void Up(object id)
        {
            if (ids == null)
            {
                ids = new List<object>();
            }

            // The same id counts only once; repeated Up(id) calls leave the value unchanged.
            if (ids.AddUniquely(id))
            {
                value++;
            }
        }

        /// <summary>
        /// 카운터의 값을 감소시킨다.
        /// </summary>

        public void Down()
        {
            // Unkeyed, so it can take the value below zero, and the bool test then reads false.
            value--;
        }

        /// <summary>
        /// 카운터의 값을 감소시킨다.
        /// </summary>

        public void Down(object id)
        {
            // Only ids that were counted are subtracted, so keyed Down cannot push below the keyed
            // count.
            if (ids != null && ids.Remove(id))
            {
                value--;
            }
        }

        // OPERATOR OVERLOADS &______________________________________________________________________________

        /// <summary>
        /// 불리언 포인터 생성 연산자 재정의.
        /// </summary>

        public static implicit operator Counter(bool value)
        {
            return new Counter(value);
        }

        /// <summary>
        /// 불리언 포인터의 활성화 조건 재정의.
        /// </summary>

        public static implicit operator bool(Counter e)
        {
            // True only while the count is positive.
            return (e.value > 0);
        }
    }
}
